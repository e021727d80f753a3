/*
 * Builds the detail rows of the payables-by-due-date report from the filtro field into
 * relatorio.Details. One query joins the payables to their company, their supplier and,
 * optionally, their business unit.
 */
using System.ComponentModel;
using System.Linq;
using Domain.dto;
using Domain.entity;

namespace BusinessObjects.builder
{
    public partial class ContasAPagarPorVencimentoBuilder
    {
        /// <summary>
        /// Context for this part's query, taken from WorkingUnit.GetDb when the builder is created.
        /// </summary>
        private readonly BusinessObjects.dataContext.AppDataContext db = BusinessObjects.dataContext.WorkingUnit.GetDb();

        /// <summary>
        /// One row per payable of the selected companies with an amount still to pay (value less
        /// amount paid), ordered by due date as montaSumariosDosGrupos requires. The dates apply
        /// only when their Has flags are set; forecasts only when WithPrevisoes is set; units only
        /// when AnyUnidadeDeNegocio is not set (a payable matches a selected unit or a unit under
        /// it).
        /// </summary>
        private void montaDetalhes()
        {
            // filtro.Empresas is read without a null check, and an empty selection matches no
            // payable. A null unit list becomes empty.
            var idsEmpresas = filtro.Empresas.SelectedIds();
            var idsUnidades = filtro.UnidadesDeNegocio == null ? new System.Collections.Generic.List<int>() : filtro.UnidadesDeNegocio.SelectedIds();
            // Times are dropped, so the bounds compare against midnight of each day.
            var dataInicial = filtro.DataInicial.Date;
            var dataFinal = filtro.DataFinal.Date;

            // The unit join is a left join, so a payable with no unit survives it but passes only
            // when AnyUnidadeDeNegocio is set. The unit test reaches one level up: with unit 3
            // selected, a payable in unit 7 whose IdUnidadeMae is 3 matches, but one in a unit
            // whose parent is 7 does not.
            var query = from conta in db.GetTable<ContaAPagar>()
                        join empresa in db.GetTable<Empresa>() on conta.IdEmpresa equals empresa.Id
                        join fornecedor in db.GetTable<ClienteFornecedorEntity>() on conta.IdFornecedor equals fornecedor.Id
                        join u in db.GetTable<UnidadeDeNegocio>() on conta.IdUnidadeDeNegocio equals (int?)u.Id into unidades
                        from unidade in unidades.DefaultIfEmpty()
                        where idsEmpresas.Contains(conta.IdEmpresa)
                           && conta.Valor - conta.ValorPago > 0
                           && (filtro.WithPrevisoes || conta.Tipo != "Previsao")
                           && (!filtro.HasDataInicial || conta.DataVencimento >= dataInicial)
                           && (!filtro.HasDataFinal || conta.DataVencimento <= dataFinal)
                           && (filtro.AnyUnidadeDeNegocio
                               || (unidade != null && (idsUnidades.Contains(unidade.Id) || (unidade.IdUnidadeMae != null && idsUnidades.Contains(unidade.IdUnidadeMae.Value)))))
                        orderby conta.DataVencimento, fornecedor.Nome
                        select new ContasAPagarPorVencimentoDetailDTO
                        {
                            // Valor carries the open balance, not the full value: a payable of 800
                            // with 300 paid shows 500.
                            Caption = fornecedor.Nome,
                            DataVencimento = conta.DataVencimento,
                            Id = conta.Id,
                            Tipo = conta.Tipo,
                            DataEmissao = conta.DataEmissao,
                            Observacoes = conta.Observacoes,
                            IdEmpresa = conta.IdEmpresa,
                            NomeDaEmpresa = empresa.Nome,
                            IdUnidadeDeNegocio = conta.IdUnidadeDeNegocio,
                            NomeDaUnidadeDeNegocio = unidade == null ? null : unidade.Nome,
                            IdFornecedor = conta.IdFornecedor,
                            NomeDoFornecedor = fornecedor.Nome,
                            NumeroDocumento = conta.NumeroDocumento,
                            NumeroParcela = conta.NumeroParcela,
                            Valor = conta.Valor - conta.ValorPago
                        };

            relatorio.Details = new BindingList<ContasAPagarPorVencimentoDetailDTO>(query.ToList());
        }
    }
}
