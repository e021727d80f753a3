/*
 * Builds a supplier payment report. It reads payment rows from a view for a date range and,
 * optionally, one company, and groups them by supplier under summary rows. It then attaches the
 * supplier invoice numbers linked to each payable. MontaRelatorio runs one filtered, ordered query
 * through the inherited Db context. It walks the result once, putting a group-summary DTO ahead of
 * each supplier's rows. A second query joins the same filtered payments to the ixverencao and
 * invoice tables to fill NumeroNotaFiscal.
 */
namespace BusinessObjects.builder 
{
    using Domain.dto;
    using System.Linq.Expressions;
    using System.Data.Linq;
    using System.Collections.Generic;
    using System;
    using System.Linq;
    using Domain;

    public class RelatorioDePagamentosAFornecedorBuilder : BuilderBase
    {
        /// <summary>
        /// Passing "Todas" as nomeEmpresa turns off the company filter. Both dates are inclusive
        /// bounds on the payment date. Only payments with a payable id are returned.
        /// </summary>
        public List<PagamentoAFornecedorDTO> MontaRelatorio(string nomeEmpresa, System.DateTime dataInicial, System.DateTime dataFinal)
        {
            // The ordering by supplier name, then id, then date keeps each supplier's rows
            // together, which the grouping loop below depends on.
            var query = from pagamento in Db.GetTable<Domain.view.ViewPagamentoAFornecedor>()
                        join contaAPagar in Db.ContasAPagar on pagamento.IdContaAPagar equals contaAPagar.Id into tmpContas 
                        from contaAPagar in tmpContas.DefaultIfEmpty()
                        where pagamento.Data >= dataInicial && pagamento.Data <= dataFinal
                        && ((nomeEmpresa == "Todas") || (pagamento.NomeDaEmpresa == nomeEmpresa))
                        && pagamento.IdContaAPagar != null
                        orderby pagamento.NomeDoFornecedor, pagamento.IdFornecedor, pagamento.Data
                        select new PagamentoAFornecedorDTO
                        {
                            // Caption keeps the bare supplier name, while NomeDoFornecedor gets
                            // the id appended. For name "X" and id 7, this gives Caption "X" and
                            // NomeDoFornecedor "X (7)".
                            Caption = pagamento.NomeDoFornecedor,
                            Data = pagamento.Data,
                            DataVencimento = pagamento.DataVencimento,
                            IdContaAPagar = pagamento.IdContaAPagar,
                            IdFornecedor = pagamento.IdFornecedor,
                            IsCollapsed = false,
                            IsGroupSummary = false,
                            IsSummary = false,
                            NomeDaContaCorrente = pagamento.NomeDaContaCorrente,
                            NomeDaEmpresa = pagamento.NomeDaEmpresa,
                            NomeDoFornecedor = pagamento.NomeDoFornecedor + " (" + pagamento.IdFornecedor + ")",
                            NumeroDoDocumento = pagamento.NumeroDoDocumento,
                            Origem = pagamento.Origem,
                            Situacao = pagamento.Situacao,
                            Valor = pagamento.Valor
                        };

            var result = query.ToList();

            // The output list interleaves summary rows and detail rows. For supplier A with
            // payments of 100 and 50, it becomes [summary A with Valor 150, row 100, row 50].
            List<PagamentoAFornecedorDTO> listaSoma = new List<PagamentoAFornecedorDTO>();
            var pagamentoSoma = new PagamentoAFornecedorDTO();
            foreach (var pagamento in result)
            {
                // A change of supplier id starts a new group, because the rows are sorted so that
                // each supplier's rows are contiguous.
                if (pagamento.IdFornecedor != pagamentoSoma.IdFornecedor)
                {
                    pagamentoSoma = new PagamentoAFornecedorDTO();
                    pagamentoSoma.IsGroupSummary = true;
                    pagamentoSoma.IsCollapsed = true;
                    pagamentoSoma.IdFornecedor = pagamento.IdFornecedor;
                    // The name copied here already has the id suffix, so the summary's Caption
                    // reads "X (7)" rather than "X".
                    pagamentoSoma.NomeDoFornecedor = pagamento.NomeDoFornecedor;
                    pagamentoSoma.Caption = pagamento.NomeDoFornecedor;
                    listaSoma.Add(pagamentoSoma);
                }
                // The summary row is already in the list, so adding to it here updates the total
                // that the caller sees.
                pagamentoSoma.Valor += pagamento.Valor;
                listaSoma.Add(pagamento);
            }

            // capturar os códigos de ixverenção
            var queryIxverention= from pagamento in query
                                  join ixverencao in Db.GetTable<Domain.entity.IxverencaoDeNotaFiscalDeFornecedor>() 
                                  on new { TipoDeIxverencao = "CONTA A PAGAR", IdObjeto = ( int ) pagamento.IdContaAPagar } equals 
                                  new { ixverencao.TipoDeIxverencao, ixverencao.IdObjeto } 
                                  join notaFiscal in Db.NotasFiscaisDeFornecedores on ixverencao.IdNotaFiscal equals notaFiscal.Id
                                  select new { ixverencao.IdObjeto, NumeroNotaFiscal = notaFiscal.NumeroNotaFiscal};

            // A lookup returns an empty sequence for a payable with no linked invoice, so the
            // indexing below does not throw for such keys.
            var resultIxverention = queryIxverention.ToLookup(i => i.IdObjeto);
            foreach (var r in listaSoma)
            {
                // Summary rows never get an IdContaAPagar set, so this skips them and gives
                // invoice numbers only to detail rows.
                if (r.IdContaAPagar != null)
                {
                    var ixverencoes = resultIxverention[(int)r.IdContaAPagar];
                    var resultadoTemp = (from ixverencao in ixverencoes
                                    select ixverencao.NumeroNotaFiscal.ToString()).ToArray();
                    // A payable with several linked invoices gets their numbers joined with
                    // commas.
                    r.NumeroNotaFiscal = RENRAVO.Infra.TypeExtension.MyString.FromArray(resultadoTemp, ",");
                }
            }

            return listaSoma;
        }
    }
}
