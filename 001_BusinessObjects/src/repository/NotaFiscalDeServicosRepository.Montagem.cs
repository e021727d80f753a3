/*
 * Turns caller-supplied queries of service invoices, and of their revenue lines, into list rows
 * and Receita objects with display names joined in. Each method runs its query once and returns a
 * list. All joins are left joins, so a missing related row gives null names or 0 instead of
 * dropping the record.
 */
using System.Collections.Generic;
using System.Linq;
using Domain.entity;
using Domain.proxy;

namespace BusinessObjects.repository
{
    public partial class NotaFiscalDeServicosRepository
    {
        /// <summary>
        /// List rows of the service invoices, in the order of the query, with the RPS batch and,
        /// once billed, the invoice (fatura) that holds them.
        /// </summary>
        private List<NotaFiscalDeServicosProxy> montaProxies(IQueryable<NotaFiscalDeServicos> notas)
        {
            // Only billing items whose TipoDeOrigem is "NOTA FISCAL DE SERVIÇOS" take part, and
            // they are filtered before the join so items from other origins never match by id. A
            // note that is not yet billed gets IdFatura null. A note found in more than one
            // billing item appears once per item.
            var query = from nota in notas
                        join lote in Db.GetTable<LoteDeRPS>() on nota.IdLoteDeRPS equals (int?)lote.Id into lotes
                        from lote in lotes.DefaultIfEmpty()
                        join itemDeFatura in Db.GetTable<ItemDeFaturaEntity>().Where(i => i.TipoDeOrigem == "NOTA FISCAL DE SERVIÇOS") on nota.Id equals itemDeFatura.IdOrigem into itensDeFatura
                        from itemDeFatura in itensDeFatura.DefaultIfEmpty()
                        select new NotaFiscalDeServicosProxy
                        {
                            // Without an RPS batch, NumeroDoLoteDeRPS and SituacaoDoLoteDeRPS are
                            // 0 rather than null. The client caption is the name stored on the
                            // note itself, not one joined from a client table.
                            Id = nota.Id,
                            IdEmpresa = nota.IdEmpresa,
                            DataDeEmissao = nota.DataDeEmissao,
                            DataDeReferencia = nota.DataDeReferencia,
                            NumeroDaNota = nota.NumeroDaNota,
                            CaptionDoCliente = nota.NomeDoCliente,
                            ValorTotalBruto = nota.ValorTotalBruto,
                            ValorTotalLiquido = nota.ValorTotalLiquido,
                            IdFatura = itemDeFatura == null ? (int?)null : itemDeFatura.IdFatura,
                            NumeroDoRPS = nota.NumeroDoRPS,
                            NumeroDoLoteDeRPS = lote == null ? 0 : lote.NumeroDoLote,
                            CodigoDeVerificacao = nota.CodigoDeVerificacao,
                            DataDoCancelamento = nota.DataDoCancelamento,
                            SituacaoDoLoteDeRPS = lote == null ? 0 : lote.Situacao
                        };

            // An empty source query gives an empty list.
            return query.ToList();
        }

        /// <summary>
        /// Revenue lines of the invoices with their account, business unit and service contract,
        /// in insertion order.
        /// </summary>
        private List<NotaFiscalDeServicos.Receita> MontaReceitas(IQueryable<ReceitaDeNotaFiscalDeServicosEntity> receitas)
        {
            // Account and business unit are joined without a cast, so their key types already
            // match, while the contract id needs the (int?) cast. Rows are ordered by Id.
            var query = from receita in receitas
                        join conta in Db.GetTable<ContaContabil>() on receita.IdContaContabil equals conta.Id into contas
                        from conta in contas.DefaultIfEmpty()
                        join unidade in Db.GetTable<UnidadeDeNegocio>() on receita.IdUnidadeDeNegocio equals unidade.Id into unidades
                        from unidade in unidades.DefaultIfEmpty()
                        join contrato in Db.ContratosDeServicos on receita.IdContrato equals (int?)contrato.Id into contratos
                        from contrato in contratos.DefaultIfEmpty()
                        orderby receita.Id
                        select new NotaFiscalDeServicos.Receita
                        {
                            // A missing account gives CodigoReduzidoDaContaContabil 0 and a null
                            // account name. A missing business unit or contract gives a null name.
                            Id = receita.Id,
                            IdNota = receita.IdNota,
                            IdContaContabil = receita.IdContaContabil,
                            IdUnidadeDeNegocio = receita.IdUnidadeDeNegocio,
                            IdContrato = receita.IdContrato,
                            Valor = receita.Valor,
                            CodigoReduzidoDaContaContabil = conta == null ? 0 : conta.CodigoReduzido,
                            NomeDaContaContabil = conta == null ? null : conta.Nome,
                            NomeDaUnidadeDeNegocio = unidade == null ? null : unidade.Nome,
                            NumeroDoContrato = contrato == null ? null : contrato.NumeroContrato
                        };

            // The list keeps the Id order set by the query.
            return query.ToList();
        }
    }
}
