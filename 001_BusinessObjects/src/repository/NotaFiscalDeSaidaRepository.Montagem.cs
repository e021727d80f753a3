/*
 * Builds the queries and loaders for outgoing invoices: a deferred listing query, an item
 * projection that can be applied to any subset of items, and loaders that each run one query for
 * headers, items or instalments and return lists. The loaders are independent, and the caller
 * attaches items and instalments to headers by IdNota. A receivable belongs to an invoice only
 * through Origem "NF Saída" with IdOrigem equal to the invoice id, and a billing item only through
 * TipoDeOrigem "NF DE SAÍDA". These two different strings must match what the writing code stores.
 * excluiDuplicatas is the only method here that writes.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Domain.bo;
using Domain.entity;
using Domain.proxy;
using Domain.vo;

namespace BusinessObjects.repository
{
    public partial class NotaFiscalDeSaidaRepository
    {
        /// <summary>
        /// One row per outgoing invoice with its company, client, state registration, type, the
        /// receivables it generated (total and received), the invoice (fatura) that billed it and
        /// the date its delivery was confirmed, by issue date and number. The confirmed net value
        /// is filled by the caller.
        /// </summary>
        private IQueryable<NotaFiscalDeSaidaProxy> QueryNotasProxy
        {
            get
            {
                // Company and client are inner joins, so an invoice missing either row is left
                // out. The state registration is a left join and gives a null number when absent.
                return from nota in Db.GetTable<NotaFiscalDeSaidaEntity>()
                       join empresa in Db.Empresas on nota.IdEmpresa equals empresa.Id
                       join cliente in Db.GetTable<ClienteFornecedorEntity>() on nota.IdCliente equals cliente.Id
                       join inscricao in Db.GetTable<InscricaoEstadualEntity>() on nota.IdInscricaoEstadual equals (int?)inscricao.Id into inscricoes
                       from inscricao in inscricoes.DefaultIfEmpty()
                       orderby nota.DataDeEmissao, nota.NumeroNotaFiscal
                       select new NotaFiscalDeSaidaProxy
                       {
                           // A Sum over an empty set of nullable decimals gives null, so ?? 0
                           // makes an invoice with no receivables show 0. Example: receivables of
                           // 300 and 200, with only the first received, give
                           // ValorTotalDasDuplicatas 500 and ValorRecebido 300. The (int?) and
                           // (DateTime?) casts make FirstOrDefault return null, not 0 or the
                           // minimum date, when no billing item or confirmation exists.
                           Id = nota.Id,
                           IdEmpresa = nota.IdEmpresa,
                           NomeDaEmpresa = empresa.Nome,
                           NumeroNotaFiscal = nota.NumeroNotaFiscal,
                           SerieNotaFiscal = nota.SerieNotaFiscal,
                           InscricaoEstadual = inscricao == null ? null : inscricao.Numero,
                           DataDeEmissao = nota.DataDeEmissao,
                           DataDeSaida = nota.DataDeSaida,
                           NaturezaDaOperacao = nota.NaturezaDaOperacao,
                           NomeDoCliente = cliente.Nome,
                           CnpjCpfDoCliente = cliente.Juridica ? cliente.Cnpj : cliente.Cpf,
                           ValorTotalDosProdutos = nota.ValorTotalDosProdutos,
                           ValorAcrescimosEDescontos = nota.ValorAcrescimosEDescontos,
                           ValorLiquido = nota.ValorLiquido,
                           ValorTotalDasDuplicatas = Db.GetTable<ContaAReceber>().Where(c => c.Origem == "NF Saída" && c.IdOrigem == nota.Id).Sum(c => (decimal?)c.ValorPrincipal) ?? 0,
                           ValorRecebido = Db.GetTable<ContaAReceber>().Where(c => c.Origem == "NF Saída" && c.IdOrigem == nota.Id).Sum(c => (decimal?)c.ValorPrincipalRecebido) ?? 0,
                           IdFatura = Db.GetTable<ItemDeFaturaEntity>().Where(i => i.TipoDeOrigem == "NF DE SAÍDA" && i.IdOrigem == nota.Id).Select(i => (int?)i.IdFatura).FirstOrDefault(),
                           DataDaConfirmacaoDeEntrega = Db.GetTable<ConfirmacaoDeEntregaEntity>().Where(c => c.IdNota == nota.Id).Select(c => (DateTime?)c.DataDaEntrega).FirstOrDefault()
                       };
            }
        }

        /// <summary>
        /// Invoice items with their item, unit, location, revenue account, business unit, the
        /// stock account of the item's group, what the delivery confirmation recorded for them and
        /// the company and issue date of their invoice.
        /// </summary>
        private IQueryable<NotaFiscalDeSaida.Item> queryItensBO(IQueryable<ItemDeNotaFiscalDeSaidaEntity> itens)
        {
            // Filtering happens on the entity query passed in, before the joins, so the same
            // projection serves all items or any subset. The invoice is an inner join and every
            // other join is a left join. The group is reached through the stock item, so an item
            // without one has no stock account either. The confirmed item is matched on the pair
            // of confirmation id and item id. Anonymous-type keys must agree in property names and
            // types, hence the explicit names on the left, and with no confirmation the left key
            // uses 0 as its id.
            return from item in itens
                   join nota in Db.GetTable<NotaFiscalDeSaidaEntity>() on item.IdNota equals nota.Id
                   join itemDeEstoque in Db.GetTable<ItemDeEstoque>() on item.IdItem equals (int?)itemDeEstoque.Id into itensDeEstoque
                   from itemDeEstoque in itensDeEstoque.DefaultIfEmpty()
                   join grupo in Db.GetTable<GrupoDeEstoque>() on itemDeEstoque.IdGrupo equals grupo.Id into grupos
                   from grupo in grupos.DefaultIfEmpty()
                   join unidadeDeMedida in Db.GetTable<UnidadeDeMedida>() on item.IdUnidadeDeMedida equals (int?)unidadeDeMedida.Id into unidadesDeMedida
                   from unidadeDeMedida in unidadesDeMedida.DefaultIfEmpty()
                   join local in Db.LocaisDeArmazenagem on item.IdLocalDeArmazenagem equals (int?)local.Id into locais
                   from local in locais.DefaultIfEmpty()
                   join conta in Db.GetTable<ContaContabil>() on item.IdContaDeReceita equals (int?)conta.Id into contas
                   from conta in contas.DefaultIfEmpty()
                   join unidade in Db.GetTable<UnidadeDeNegocio>() on item.IdUnidadeDeNegocio equals (int?)unidade.Id into unidades
                   from unidade in unidades.DefaultIfEmpty()
                   join confirmacao in Db.GetTable<ConfirmacaoDeEntregaEntity>() on item.IdNota equals confirmacao.IdNota into confirmacoes
                   from confirmacao in confirmacoes.DefaultIfEmpty()
                   join itemConfirmado in Db.GetTable<ItemDeConfirmacaoDeEntregaEntity>() on new { IdConfirmacao = confirmacao == null ? 0 : confirmacao.Id, IdItemDeNota = item.Id } equals new { itemConfirmado.IdConfirmacao, itemConfirmado.IdItemDeNota } into itensConfirmados
                   from itemConfirmado in itensConfirmados.DefaultIfEmpty()
                   select new NotaFiscalDeSaida.Item
                   {
                       // Without a stock item, ControlarEstoquePorLote is false,
                       // IdUnidadeDeMedidaParaArmazenagem is 0, and code, name and culture are
                       // null. The three confirmed values stay null when the item has no confirmed
                       // row, so an unconfirmed item can be told apart from one confirmed with
                       // quantity 0. IdEmpresa and DataDeEmissao come from the invoice.
                       Id = item.Id,
                       TimeStamp = item.TimeStamp,
                       IdNota = item.IdNota,
                       Especificacoes = item.Especificacoes,
                       CodigoDoItem = itemDeEstoque == null ? null : itemDeEstoque.Codigo,
                       IdItem = item.IdItem,
                       ControlarEstoquePorLote = itemDeEstoque != null && itemDeEstoque.ControlarEstoquePorLote,
                       NumeroDoLote = item.NumeroDoLote,
                       IdUnidadeDeMedida = item.IdUnidadeDeMedida,
                       IdLocalDeArmazenagem = item.IdLocalDeArmazenagem,
                       IdContaDeEstoque = grupo == null ? (int?)null : grupo.IdContaContabil,
                       IdContaDeReceita = item.IdContaDeReceita,
                       IdUnidadeDeNegocio = item.IdUnidadeDeNegocio,
                       IdCultura = itemDeEstoque == null ? null : itemDeEstoque.IdCultura,
                       IdContratoDeVendaDeGraos = item.IdContratoDeVendaDeGraos,
                       Quantidade = item.Quantidade,
                       ValorUnitario = item.ValorUnitario,
                       ValorTotal = item.ValorTotal,
                       ValorDesconto = item.ValorDesconto,
                       ValorIcms = item.ValorIcms,
                       ValorIcmsSt = item.ValorIcmsSt,
                       ValorIpi = item.ValorIpi,
                       ValorPis = item.ValorPis,
                       ValorPisSt = item.ValorPisSt,
                       ValorCofins = item.ValorCofins,
                       ValorCofinsSt = item.ValorCofinsSt,
                       ValorFrete = item.ValorFrete,
                       ValorSeguro = item.ValorSeguro,
                       ValorOutrasDespesas = item.ValorOutrasDespesas,
                       ValorAcrescimosEDescontos = item.ValorAcrescimosEDescontos,
                       ValorLiquido = item.ValorLiquido,
                       QuantidadeConfirmada = itemConfirmado == null ? null : itemConfirmado.Quantidade,
                       ValorUnitarioConfirmado = itemConfirmado == null ? null : itemConfirmado.ValorUnitario,
                       ValorLiquidoConfirmado = itemConfirmado == null ? null : itemConfirmado.ValorTotal,
                       CfopSaida = item.CfopSaida,
                       AbreviaturaDaUnidadeDeMedida = unidadeDeMedida == null ? null : unidadeDeMedida.Abreviatura,
                       IdUnidadeDeMedidaParaArmazenagem = itemDeEstoque == null ? 0 : itemDeEstoque.IdUnidade,
                       NomeDoLocalDeArmazenagem = local == null ? null : local.Nome,
                       NomeDoItemDeEstoque = itemDeEstoque == null ? null : itemDeEstoque.Nome,
                       NomeDaContaDeReceita = conta == null ? null : conta.Nome,
                       NomeDaUnidadeDeNegocio = unidade == null ? null : unidade.Nome,
                       IdEmpresa = nota.IdEmpresa,
                       DataDeEmissao = nota.DataDeEmissao
                   };
        }

        /// <summary>
        /// The item projection over every item of every invoice, still unexecuted, so callers can
        /// filter it further.
        /// </summary>
        private IQueryable<NotaFiscalDeSaida.Item> QueryItensBO
        {
            // The full item table goes through the same projection used by montaItens, so both
            // return identically shaped items.
            get { return queryItensBO(Db.GetTable<ItemDeNotaFiscalDeSaidaEntity>()); }
        }

        /// <summary>
        /// Runs the item projection once for the items the caller selected and returns them as a
        /// list.
        /// </summary>
        private List<NotaFiscalDeSaida.Item> montaItens(IQueryable<ItemDeNotaFiscalDeSaidaEntity> itens)
        {
            return queryItensBO(itens).ToList();
        }

        /// <summary>
        /// Invoice headers with the names and documents of company and client, the agricultural
        /// year, state registration, type, weighing, receivables, billing invoice and delivery
        /// confirmation, in the order of the query. Items, instalments and volumes are attached
        /// apart.
        /// </summary>
        private List<NotaFiscalDeSaida> montaNotas(IQueryable<NotaFiscalDeSaidaEntity> notas)
        {
            // Company and client are inner joins; agricultural year, state registration, weighing
            // and scale are left joins. The scale is reached through the weighing, so an invoice
            // without a weighing has no scale prefix either.
            var query = from nota in notas
                        join empresa in Db.Empresas on nota.IdEmpresa equals empresa.Id
                        join cliente in Db.GetTable<ClienteFornecedorEntity>() on nota.IdCliente equals cliente.Id
                        join ano in Db.GetTable<AnoAgricola>() on nota.IdAnoAgricola equals (int?)ano.Id into anos
                        from ano in anos.DefaultIfEmpty()
                        join inscricao in Db.GetTable<InscricaoEstadualEntity>() on nota.IdInscricaoEstadual equals (int?)inscricao.Id into inscricoes
                        from inscricao in inscricoes.DefaultIfEmpty()
                        join pesagem in Db.GetTable<PesagemEntity>() on nota.IdPesagem equals (int?)pesagem.Id into pesagens
                        from pesagem in pesagens.DefaultIfEmpty()
                        join balanca in Db.GetTable<BalancaEntity>() on pesagem.IdBalanca equals balanca.Id into balancas
                        from balanca in balancas.DefaultIfEmpty()
                        select new
                        {
                            // The whole entity is selected and the business object is built after
                            // loading, so the formatting and the type lookup run in memory rather
                            // than in the SQL. The receivable sums and the IdFatura and
                            // confirmation-date subqueries follow the same rules as in
                            // QueryNotasProxy.
                            nota,
                            NomeDaEmpresa = empresa.Nome,
                            CnpjCpfDaEmpresa = empresa.CnpjCpf,
                            NomeDoCliente = cliente.Nome,
                            IdContaContabilDoCliente = cliente.IdContaCliente,
                            CnpjCpfDoCliente = cliente.Juridica ? cliente.Cnpj : cliente.Cpf,
                            NomeDoAnoAgricola = ano == null ? null : ano.AnoFormatado,
                            NumeroDaInscricao = inscricao == null ? null : inscricao.Numero,
                            NomeDaInscricao = inscricao == null ? null : inscricao.Nome,
                            PrefixoDaBalanca = balanca == null ? null : balanca.Prefixo,
                            NumeroDoTicket = pesagem == null ? (int?)null : pesagem.NumeroDoTicket,
                            DataEHoraDaPesagem = pesagem == null ? null : pesagem.DataEHoraDaEmissaoDoTicket,
                            PrimeiraPlaca = pesagem == null ? null : pesagem.PrimeiraPlaca,
                            ValorTotalDasDuplicatas = Db.GetTable<ContaAReceber>().Where(c => c.Origem == "NF Saída" && c.IdOrigem == nota.Id).Sum(c => (decimal?)c.ValorPrincipal) ?? 0,
                            ValorRecebido = Db.GetTable<ContaAReceber>().Where(c => c.Origem == "NF Saída" && c.IdOrigem == nota.Id).Sum(c => (decimal?)c.ValorPrincipalRecebido) ?? 0,
                            IdFatura = Db.GetTable<ItemDeFaturaEntity>().Where(i => i.TipoDeOrigem == "NF DE SAÍDA" && i.IdOrigem == nota.Id).Select(i => (int?)i.IdFatura).FirstOrDefault(),
                            DataDaConfirmacaoDeEntrega = Db.GetTable<ConfirmacaoDeEntregaEntity>().Where(c => c.IdNota == nota.Id).Select(c => (DateTime?)c.DataDaEntrega).FirstOrDefault()
                        };

            // ToList runs the SQL once; the mapping after it works only on the loaded rows.
            // NumeroENomeDaInscricaoEstadual joins number and name with " - ", so number 10 and
            // name A give "10 - A", and it is null when there is no registration. Tipo is resolved
            // from IdTipo by TipoDeNotaFiscalDeSaida.Tipo.
            return query.ToList().Select(h => new NotaFiscalDeSaida
            {
                Id = h.nota.Id,
                TimeStamp = h.nota.TimeStamp,
                DataDeEmissao = h.nota.DataDeEmissao,
                DataDeSaida = h.nota.DataDeSaida,
                NumeroNotaFiscal = h.nota.NumeroNotaFiscal,
                SerieNotaFiscal = h.nota.SerieNotaFiscal,
                IdEmpresa = h.nota.IdEmpresa,
                IdInscricaoEstadual = h.nota.IdInscricaoEstadual,
                IdCliente = h.nota.IdCliente,
                ValorTotalDosProdutos = h.nota.ValorTotalDosProdutos,
                ValorAcrescimosEDescontos = h.nota.ValorAcrescimosEDescontos,
                ValorLiquido = h.nota.ValorLiquido,
                ChaveDeAcesso = h.nota.ChaveDeAcesso,
                NaturezaDaOperacao = h.nota.NaturezaDaOperacao,
                NomeDaEmpresa = h.NomeDaEmpresa,
                NomeDoCliente = h.NomeDoCliente,
                IdContaContabilDoCliente = h.IdContaContabilDoCliente,
                CnpjCpfDaEmpresa = h.CnpjCpfDaEmpresa,
                CnpjCpfDoCliente = h.CnpjCpfDoCliente,
                Observacoes = h.nota.Observacoes,
                ValorTotalDasDuplicatas = h.ValorTotalDasDuplicatas,
                ValorRecebido = h.ValorRecebido,
                IdAnoAgricola = h.nota.IdAnoAgricola,
                NomeDoAnoAgricola = h.NomeDoAnoAgricola,
                IdFatura = h.IdFatura,
                DataDaConfirmacaoDeEntrega = h.DataDaConfirmacaoDeEntrega,
                NumeroENomeDaInscricaoEstadual = h.NumeroDaInscricao == null ? null : String.Format("{0} - {1}", h.NumeroDaInscricao, h.NomeDaInscricao),
                IdPesagem = h.nota.IdPesagem,
                PrefixoDaBalanca = h.PrefixoDaBalanca,
                NumeroDoTicketDePesagem = h.NumeroDoTicket,
                DataEHoraDaPesagem = h.DataEHoraDaPesagem,
                PrimeiraPlacaDoVeiculo = h.PrimeiraPlaca,
                Tipo = TipoDeNotaFiscalDeSaida.Tipo(h.nota.IdTipo)
            }).ToList();
        }

        /// <summary>
        /// The receivables an invoice generated (origin "NF Saída"), as its instalments.
        /// </summary>
        private List<NotaFiscalDeSaida.Duplicata> montaDuplicatas(IQueryable<ContaAReceber> contas)
        {
            // No origin filter is applied here. The caller's query decides which receivables
            // become instalments, and each one's IdOrigem is read as the id of its invoice.
            var query = from conta in contas
                        select new NotaFiscalDeSaida.Duplicata
                        {
                            IdNota = conta.IdOrigem.Value,
                            IdContaAReceber = conta.Id,
                            NumeroParcela = conta.NumeroParcela,
                            DataVencimento = conta.DataVencimento,
                            Valor = conta.ValorPrincipal,
                            ValorRecebido = conta.ValorPrincipalRecebido,
                            IdUnidadeDeNegocio = conta.IdUnidadeDeNegocio
                        };

            // Executes the query; an empty source gives an empty list.
            return query.ToList();
        }

        /// <summary>
        /// Deletes the receivables of the invoice.
        /// </summary>
        private void excluiDuplicatas(int idNota)
        {
            // The rows are loaded first because DeleteAllOnSubmit takes entity instances. An
            // invoice without receivables yields an empty list and nothing is deleted.
            var contas = Db.GetTable<ContaAReceber>().Where(c => c.Origem == "NF Saída" && c.IdOrigem == idNota).ToList();

            Db.GetTable<ContaAReceber>().DeleteAllOnSubmit(contas);
            // Submits at once, so any other change pending on the same context is written in the
            // same call.
            Db.SubmitChanges();
        }
    }
}
