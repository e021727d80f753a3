using System;
using System.Linq;
using Domain.dto;
using Domain.entity;
using BusinessObjects.dataContext;

namespace BusinessObjects.builder
{
    public partial class ResumoDeContasAReceberBuilder
    {
        /// <summary>
        /// Sums the principal still to receive of the company's receivables whose days to due
        /// date (negative when overdue) fall in the class's range (an open bound when the class
        /// leaves it empty), forecasts and titles apart.
        /// </summary>
        private void carregaValores(int idEmpresa, ResumoDeContasAReceberDTO.ItemDeResumoDTO itemDTO, ClasseDeContaAReceber classe)
        {
            var hoje = DateTime.Today;
            var contas = (from conta in WorkingUnit.GetDb().GetTable<ContaAReceber>()
                          where conta.IdEmpresa == idEmpresa && conta.ValorPrincipal - conta.ValorPrincipalRecebido > 0
                          select new { conta.Tipo, conta.DataVencimento, Saldo = conta.ValorPrincipal - conta.ValorPrincipalRecebido })
                         .ToList()
                         .Where(c => (classe.DiasInicial == null || (c.DataVencimento.Date - hoje).Days >= classe.DiasInicial)
                                  && (classe.DiasFinal == null || (c.DataVencimento.Date - hoje).Days <= classe.DiasFinal))
                         .ToList();

            itemDTO.Previsoes = contas.Where(c => c.Tipo == "Previsao").Sum(c => c.Saldo);
            itemDTO.Titulos = contas.Where(c => c.Tipo != "Previsao").Sum(c => c.Saldo);
            itemDTO.PrevisoesETitulos = itemDTO.Previsoes + itemDTO.Titulos;
        }
    }
}
