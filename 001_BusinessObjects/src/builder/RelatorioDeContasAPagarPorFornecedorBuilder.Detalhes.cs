/*
 * Loads the open payables behind the per-supplier report into its detail list. Each payable is
 * joined to its company and supplier, and only companies listed by EmpresaRepository as permitted
 * are kept. Rows are added to the report in the query's order.
 */
using System.Linq;
using Domain.dto;
using Domain.entity;
using BusinessObjects.dataContext;
using BusinessObjects.repository;

namespace BusinessObjects.builder
{
    public partial class RelatorioDeContasAPagarPorFornecedorBuilder
    {
        /// <summary>
        /// Payables of the permitted companies with an amount still to pay (value less amount
        /// paid): forecasts when previsao is set and titles when titulo is set. Ordered by
        /// supplier name and due date, as montaSumariosDosGrupos requires.
        /// </summary>
        private void montaDetalhes(ContasAPagarPorFornecedorDTO relatorio, bool previsao, bool titulo)
        {
            var db = WorkingUnit.GetDb();
            var idsEmpresas = new EmpresaRepository().ListaIdsDasEmpresasPermitidas();
            // With both flags off no payable passes, and with both on every type does. Any Tipo
            // other than exactly "Previsao" counts as a title.
            var query = from conta in db.GetTable<ContaAPagar>()
                        join empresa in db.GetTable<Empresa>() on conta.IdEmpresa equals empresa.Id
                        join fornecedor in db.GetTable<ClienteFornecedorEntity>() on conta.IdFornecedor equals fornecedor.Id
                        where idsEmpresas.Contains(conta.IdEmpresa)
                           && conta.Valor - conta.ValorPago > 0
                           && ((previsao && conta.Tipo == "Previsao") || (titulo && conta.Tipo != "Previsao"))
                        orderby fornecedor.Nome, conta.DataVencimento, conta.Id
                        select new ContasAPagarPorFornecedorDetailDTO
                        {
                            // Valor is the open balance: a payable of 1000 with 400 paid shows
                            // 600, while one with nothing left (0) or less is filtered out above.
                            // A null supplier name becomes an empty string.
                            Caption = conta.NumeroDocumento,
                            Id = conta.Id,
                            IdFornecedor = conta.IdFornecedor,
                            NomeDoFornecedor = fornecedor.Nome ?? string.Empty,
                            IdEmpresa = conta.IdEmpresa,
                            NomeDaEmpresa = empresa.Nome,
                            Tipo = conta.Tipo,
                            DataEmissao = conta.DataEmissao,
                            DataVencimento = conta.DataVencimento,
                            NumeroDocumento = conta.NumeroDocumento,
                            Valor = conta.Valor - conta.ValorPago
                        };
            // ToList runs the query once. conta.Id in the ordering keeps payables with the same
            // supplier and due date in a fixed order.
            foreach (var detail in query.ToList())
            {
                relatorio.Details.Add(detail);
            }
        }
    }
}
