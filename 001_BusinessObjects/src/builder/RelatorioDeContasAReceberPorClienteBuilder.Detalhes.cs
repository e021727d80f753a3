/*
 * Loads the open receivables behind the per-client report into its detail list. Each receivable is
 * joined to its company and client, and only companies that EmpresaRepository lists as permitted
 * are kept. Rows are added to the report in the query's order.
 */
using System.Linq;
using Domain.dto;
using Domain.entity;
using BusinessObjects.dataContext;
using BusinessObjects.repository;

namespace BusinessObjects.builder
{
    public partial class RelatorioDeContasAReceberPorClienteBuilder
    {
        /// <summary>
        /// Receivables of the permitted companies with principal still to receive: forecasts when
        /// previsao is set and titles when titulo is set. Ordered by client name and due date, as
        /// montaSumariosDosGrupos requires.
        /// </summary>
        private void montaDetalhes(ContasAReceberPorClienteDTO relatorio, bool previsao, bool titulo)
        {
            var db = WorkingUnit.GetDb();
            var idsEmpresas = new EmpresaRepository().ListaIdsDasEmpresasPermitidas();
            // Both flags off return nothing, and both on return every type. Only a Tipo of exactly
            // "Previsao" is a forecast; anything else is a title.
            var query = from conta in db.GetTable<ContaAReceber>()
                        join empresa in db.GetTable<Empresa>() on conta.IdEmpresa equals empresa.Id
                        join cliente in db.GetTable<ClienteFornecedorEntity>() on conta.IdCliente equals cliente.Id
                        where idsEmpresas.Contains(conta.IdEmpresa)
                           && conta.ValorPrincipal - conta.ValorPrincipalRecebido > 0
                           && ((previsao && conta.Tipo == "Previsao") || (titulo && conta.Tipo != "Previsao"))
                        orderby cliente.Nome, conta.DataVencimento, conta.Id
                        select new ContasAReceberPorClienteDetailDTO
                        {
                            // Valor is the principal still open: 2500 with 1000 received shows
                            // 1500. One fully received (0) is filtered out above. A null client
                            // name becomes an empty string.
                            Caption = conta.NumeroDocumento,
                            Id = conta.Id,
                            IdCliente = conta.IdCliente,
                            NomeDoCliente = cliente.Nome ?? string.Empty,
                            IdEmpresa = conta.IdEmpresa,
                            NomeDaEmpresa = empresa.Nome,
                            Tipo = conta.Tipo,
                            DataEmissao = conta.DataEmissao,
                            DataVencimento = conta.DataVencimento,
                            NumeroDocumento = conta.NumeroDocumento,
                            Valor = conta.ValorPrincipal - conta.ValorPrincipalRecebido
                        };
            // The query runs once here. Receivables of the same client and due date stay in a
            // fixed order by conta.Id.
            foreach (var detail in query.ToList())
            {
                relatorio.Details.Add(detail);
            }
        }
    }
}
