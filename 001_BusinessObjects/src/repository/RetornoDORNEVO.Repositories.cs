using System;
using System.Collections.Generic;
using System.Linq;
using Domain.bo;
using Domain.dto;
using Domain.entity;
using Domain.view;

namespace BusinessObjects.repository
{
    // Returns to the DORNEVO system: what was done here for its service orders. A service order
    // is billed as a faturável of origin "Ordem de serviço" whose IdOrigem is the order number;
    // supplier invoice items bought for an order carry the order's client (ItemIdClienteDaOS) and
    // the order number as purchase number (ItemNumeroDoPedido).

    public partial class NotaFiscalDeFornecedorRepository
    {
        /// <summary>
        /// The supplier invoices entered since the last return (parameter
        /// DORNEVO_ID_ULTIMA_NF_FORNECEDOR_RETORNADA) up to idDaUltimaNota, one row per invoice and
        /// service order, telling whether it brought parts and/or services.
        /// </summary>
        public List<RetornoFornecedorJMKDTO> ListaNotasParaRetornoDORNEVO(ParametrosDeIxverencaoJMKBO parametros, int idDaUltimaNota)
        {
            var idDaNotaRetornada = new ParametroDeSistemaRepository().ValorDeParametroAsInt("DORNEVO_ID_ULTIMA_NF_FORNECEDOR_RETORNADA");

            var itens = Db.GetTable<ViewItemDeNotaFiscalDeFornecedor>()
                .Where(i => i.NotaId > idDaNotaRetornada && i.NotaId <= idDaUltimaNota && i.ItemIdClienteDaOS != null && i.ItemNumeroDoPedido != null)
                .Select(i => new RetornoDORNEVO.ItemDeOS { IdCliente = i.ItemIdClienteDaOS.Value, NumeroDoPedido = i.ItemNumeroDoPedido, IdNota = i.NotaId, NumeroNotaFiscal = i.NotaNumeroNotaFiscal, Data = i.NotaDataDeEntrada, IdItem = i.ItemIdItem })
                .ToList();

            return RetornoDORNEVO.Agrupa(itens, parametros);
        }
    }

    public partial class PagamentoDeTitulosRepository
    {
        /// <summary>
        /// The payments made since the last return (parameter
        /// DORNEVO_ID_ULTIMO_PGTO_FORNECEDOR_RETORNADO) up to idUltimoPagamento of bills linked to
        /// supplier invoices bought for service orders.
        /// </summary>
        public List<RetornoFornecedorJMKDTO> ListaPagamentosParaRetornoDORNEVO(ParametrosDeIxverencaoJMKBO parametros, int idUltimoPagamento)
        {
            var idDoPagamentoRetornado = new ParametroDeSistemaRepository().ValorDeParametroAsInt("DORNEVO_ID_ULTIMO_PGTO_FORNECEDOR_RETORNADO");

            var pagamentos = Db.GetTable<PagamentoDeTitulo>().Where(p => p.Id > idDoPagamentoRetornado && p.Id <= idUltimoPagamento);

            return RetornoDORNEVO.Agrupa(itensPagos(pagamentos).ToList(), parametros);
        }

        /// <summary>
        /// All payments of the client's service orders with the given numbers.
        /// </summary>
        public List<RetornoFornecedorJMKDTO> ListaPagamentosParaRetornoDORNEVO(ParametrosDeIxverencaoJMKBO parametros, int idCliente, List<int> numerosDasOS)
        {
            var numeros = numerosDasOS.Select(n => n.ToString()).ToList();

            var itens = itensPagos(Db.GetTable<PagamentoDeTitulo>())
                .Where(i => i.IdCliente == idCliente && numeros.Contains(i.NumeroDoPedido))
                .ToList();

            return RetornoDORNEVO.Agrupa(itens, parametros);
        }

        /// <summary>
        /// The bills whose payment was cancelled (transactions "CONTAS A PAGAR" /
        /// "CANCELAMENTO DE BAIXA" after idUltimaTransacao) that are linked to supplier invoices
        /// bought for service orders.
        /// </summary>
        public List<RetornoFornecedorJMKDTO> ListaCancelamentosParaRetornoDORNEVO(ParametrosDeIxverencaoJMKBO parametros, int idUltimaTransacao)
        {
            var itens = from transacao in Db.GetTable<TransacaoRealizada>()
                        where transacao.Id > idUltimaTransacao && transacao.IdOrigem != null
                              && transacao.Tela == "CONTAS A PAGAR" && transacao.Transacao == "CANCELAMENTO DE BAIXA"
                        join ixverencao in Db.GetTable<IxverencaoDeNotaFiscalDeFornecedor>() on new { TipoDeIxverencao = "CONTA A PAGAR", IdObjeto = transacao.IdOrigem.Value } equals new { ixverencao.TipoDeIxverencao, ixverencao.IdObjeto }
                        join item in Db.GetTable<ViewItemDeNotaFiscalDeFornecedor>() on ixverencao.IdNotaFiscal equals item.NotaId
                        where item.ItemIdClienteDaOS != null && item.ItemNumeroDoPedido != null
                        select new RetornoDORNEVO.ItemDeOS { IdCliente = item.ItemIdClienteDaOS.Value, NumeroDoPedido = item.ItemNumeroDoPedido, IdNota = item.NotaId, NumeroNotaFiscal = item.NotaNumeroNotaFiscal, Data = transacao.DataEHora, IdItem = item.ItemIdItem };

            return RetornoDORNEVO.Agrupa(itens.ToList(), parametros);
        }

        private IQueryable<RetornoDORNEVO.ItemDeOS> itensPagos(IQueryable<PagamentoDeTitulo> pagamentos)
        {
            return from pagamento in pagamentos
                   join ixverencao in Db.GetTable<IxverencaoDeNotaFiscalDeFornecedor>() on new { TipoDeIxverencao = "CONTA A PAGAR", IdObjeto = pagamento.IdContaAPagar } equals new { ixverencao.TipoDeIxverencao, ixverencao.IdObjeto }
                   join item in Db.GetTable<ViewItemDeNotaFiscalDeFornecedor>() on ixverencao.IdNotaFiscal equals item.NotaId
                   where item.ItemIdClienteDaOS != null && item.ItemNumeroDoPedido != null
                   select new RetornoDORNEVO.ItemDeOS { IdCliente = item.ItemIdClienteDaOS.Value, NumeroDoPedido = item.ItemNumeroDoPedido, IdNota = item.NotaId, NumeroNotaFiscal = item.NotaNumeroNotaFiscal, Data = pagamento.DataPagamento, IdItem = item.ItemIdItem };
        }
    }

    public partial class NotaFiscalDeServicosRepository
    {
        /// <summary>
        /// The service invoices numbered after the last return (parameter
        /// DORNEVO_NUMERO_ULTIMA_NF_SERVICOS_RETORNADA) up to numeroDaUltimaNota, not cancelled,
        /// that billed service orders, one row per invoice and order.
        /// </summary>
        public List<RetornoClienteJMKDTO> ListaNotasParaRetornoDORNEVO(ParametrosDeIxverencaoJMKBO parametros, int numeroDaUltimaNota)
        {
            var numeroDaNotaRetornada = new ParametroDeSistemaRepository().ValorDeParametroAsInt("DORNEVO_NUMERO_ULTIMA_NF_SERVICOS_RETORNADA");

            var query = from nota in Db.NotasFiscaisDeServicos
                        where nota.NumeroDaNota > numeroDaNotaRetornada && nota.NumeroDaNota <= numeroDaUltimaNota && nota.DataDoCancelamento == null
                        join item in Db.GetTable<ItemDeNotaFiscalDeServicosEntity>() on nota.Id equals item.IdNota
                        join faturavel in Db.GetTable<FaturavelEntity>() on (int?)item.Id equals faturavel.IdItemDeNotaFiscal
                        where faturavel.Origem == "Ordem de serviço"
                        select new RetornoClienteJMKDTO
                        {
                            IdEmpresa = nota.IdEmpresa,
                            IdCliente = faturavel.IdCliente,
                            NumeroDaOS = faturavel.IdOrigem,
                            NumeroNotaFiscal = nota.NumeroDaNota.ToString(),
                            DataDeEmissao = nota.DataDeEmissao,
                            NumeroDoRPS = nota.NumeroDoRPS,
                            CodigoDeVerificacao = nota.CodigoDeVerificacao
                        };

            return query.Distinct().ToList();
        }
    }

    public partial class RecebimentoDeTituloRepository
    {
        /// <summary>
        /// The receipts since the last return (parameter
        /// DORNEVO_ID_ULTIMO_RECEBIMENTO_CLIENTE_RETORNADO) up to idUltimoRecebimento of
        /// receivables of invoices (faturas) that billed service invoices of service orders, one
        /// row per receipt, service invoice and order.
        /// </summary>
        public List<RetornoClienteJMKDTO> ListaRecebimentosParaRetornoDORNEVO(ParametrosDeIxverencaoJMKBO parametros, int idUltimoRecebimento)
        {
            var idDoRecebimentoRetornado = new ParametroDeSistemaRepository().ValorDeParametroAsInt("DORNEVO_ID_ULTIMO_RECEBIMENTO_CLIENTE_RETORNADO");

            var query = from recebimento in Db.GetTable<RecebimentoDeTitulo>()
                        where recebimento.Id > idDoRecebimentoRetornado && recebimento.Id <= idUltimoRecebimento
                        join conta in Db.GetTable<ContaAReceber>() on recebimento.IdContaAReceber equals conta.Id
                        join itemDeFatura in Db.GetTable<ItemDeFaturaEntity>() on conta.IdFatura equals (int?)itemDeFatura.IdFatura
                        where itemDeFatura.TipoDeOrigem == "NOTA FISCAL DE SERVIÇOS"
                        join nota in Db.NotasFiscaisDeServicos on itemDeFatura.IdOrigem equals nota.Id
                        join item in Db.GetTable<ItemDeNotaFiscalDeServicosEntity>() on nota.Id equals item.IdNota
                        join faturavel in Db.GetTable<FaturavelEntity>() on (int?)item.Id equals faturavel.IdItemDeNotaFiscal
                        where faturavel.Origem == "Ordem de serviço"
                        select new RetornoClienteJMKDTO
                        {
                            IdEmpresa = nota.IdEmpresa,
                            IdCliente = faturavel.IdCliente,
                            NumeroDaOS = faturavel.IdOrigem,
                            NumeroNotaFiscal = nota.NumeroDaNota.ToString(),
                            DataDeEmissao = nota.DataDeEmissao,
                            NumeroDoRPS = nota.NumeroDoRPS,
                            CodigoDeVerificacao = nota.CodigoDeVerificacao,
                            DataRecebimento = recebimento.DataRecebimento
                        };

            return query.Distinct().ToList();
        }
    }

    public partial class RecebimentoDeTituloRepository
    {
        /// <summary>
        /// The receivables whose receipt was cancelled (transactions "CONTAS A RECEBER" /
        /// "CANCELAMENTO DE BAIXA" after idUltimaTransacao) of invoices that billed service
        /// invoices of service orders; DataRecebimento is the time of the cancellation.
        /// </summary>
        public List<RetornoClienteJMKDTO> ListaCancelamentosParaRetornoDORNEVO(ParametrosDeIxverencaoJMKBO parametros, int idUltimaTransacao)
        {
            var query = from transacao in Db.GetTable<TransacaoRealizada>()
                        where transacao.Id > idUltimaTransacao && transacao.IdOrigem != null
                              && transacao.Tela == "CONTAS A RECEBER" && transacao.Transacao == "CANCELAMENTO DE BAIXA"
                        join conta in Db.GetTable<ContaAReceber>() on transacao.IdOrigem equals (int?)conta.Id
                        join itemDeFatura in Db.GetTable<ItemDeFaturaEntity>() on conta.IdFatura equals (int?)itemDeFatura.IdFatura
                        where itemDeFatura.TipoDeOrigem == "NOTA FISCAL DE SERVIÇOS"
                        join nota in Db.NotasFiscaisDeServicos on itemDeFatura.IdOrigem equals nota.Id
                        join item in Db.GetTable<ItemDeNotaFiscalDeServicosEntity>() on nota.Id equals item.IdNota
                        join faturavel in Db.GetTable<FaturavelEntity>() on (int?)item.Id equals faturavel.IdItemDeNotaFiscal
                        where faturavel.Origem == "Ordem de serviço"
                        select new RetornoClienteJMKDTO
                        {
                            IdEmpresa = nota.IdEmpresa,
                            IdCliente = faturavel.IdCliente,
                            NumeroDaOS = faturavel.IdOrigem,
                            NumeroNotaFiscal = nota.NumeroDaNota.ToString(),
                            DataDeEmissao = nota.DataDeEmissao,
                            NumeroDoRPS = nota.NumeroDoRPS,
                            CodigoDeVerificacao = nota.CodigoDeVerificacao,
                            DataRecebimento = transacao.DataEHora
                        };

            return query.Distinct().ToList();
        }
    }

    /// <summary>
    /// Shared grouping of supplier invoice items bought for service orders into return rows.
    /// </summary>
    internal static class RetornoDORNEVO
    {
        internal class ItemDeOS
        {
            public int IdCliente { get; set; }
            public string NumeroDoPedido { get; set; }
            public int IdNota { get; set; }
            public int NumeroNotaFiscal { get; set; }
            public DateTime Data { get; set; }
            public int? IdItem { get; set; }
        }

        /// <summary>
        /// One row per client, order, invoice and date; the order number must be numeric. Parts
        /// and services are told apart by the stock items set in the parameters.
        /// </summary>
        internal static List<RetornoFornecedorJMKDTO> Agrupa(IEnumerable<ItemDeOS> itens, ParametrosDeIxverencaoJMKBO parametros)
        {
            var retorno = new List<RetornoFornecedorJMKDTO>();

            foreach (var grupo in itens.GroupBy(i => new { i.IdCliente, NumeroDoPedido = i.NumeroDoPedido.Trim(), i.IdNota, i.NumeroNotaFiscal, i.Data }))
            {
                int numeroDaOS;
                if (!int.TryParse(grupo.Key.NumeroDoPedido, out numeroDaOS))
                    continue;

                retorno.Add(new RetornoFornecedorJMKDTO
                {
                    IdCliente = grupo.Key.IdCliente,
                    NumeroDaOS = numeroDaOS,
                    NumeroNotaFiscal = grupo.Key.NumeroNotaFiscal.ToString(),
                    DataPagamento = grupo.Key.Data,
                    IsPecas = grupo.Any(i => i.IdItem != null && i.IdItem == parametros.IdItemDeEstoquePecas),
                    IsServicos = grupo.Any(i => i.IdItem != null && i.IdItem == parametros.IdItemDeEstoqueServicos)
                });
            }

            return retorno;
        }
    }
}
