/*
 * Builds the payables summary for one company. MontaResumo loads every payable class ordered by
 * starting day and fills one row per class through carregaValores, which runs its own query for
 * each class. It then appends a Total row summed from those class rows.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Domain.dto;
using Domain.entity;
using BusinessObjects.dao;

namespace BusinessObjects.builder
{
    public partial class ResumoDeContasAPagarBuilder
    {
        /// <summary>
        /// One summary row per payable class (ordered by starting day) for the company, then a
        /// "Total" row, as the receivables summary does.
        /// </summary>
        public ResumoDeContasAPagarDTO MontaResumo(int idEmpresa)
        {
            ResumoDeContasAPagarDTO resumoDTO = new ResumoDeContasAPagarDTO();
            List<ClasseDeContaAPagar> classes = GenericDAO<ClasseDeContaAPagar>.GetAll().OrderBy(c => c.DiasInicial).ToList();

            resumoDTO.Itens = new List<ResumoDeContasAPagarDTO.ItemDeResumoDTO>();
            foreach (ClasseDeContaAPagar classe in classes)
            {
                var itemDTO = new ResumoDeContasAPagarDTO.ItemDeResumoDTO();
                itemDTO.Classe = classe;
                itemDTO.IdClasse = classe.Id;
                itemDTO.NomeDaClasse = classe.Nome;
                carregaValores(idEmpresa, itemDTO, classe);
                resumoDTO.Itens.Add(itemDTO);
            }

            var itemTotal = new ResumoDeContasAPagarDTO.ItemDeResumoDTO();
            // The Total row gets an empty class, and IdClasse keeps its default, so it matches no
            // stored class.
            itemTotal.Classe = new ClasseDeContaAPagar();
            itemTotal.NomeDaClasse = "Total";
            // The totals add up the class rows rather than querying again, so a payable outside
            // every class range is left out, and one inside two overlapping ranges is counted
            // twice.
            itemTotal.Previsoes = resumoDTO.Itens.Sum(c => c.Previsoes);
            itemTotal.Titulos = resumoDTO.Itens.Sum(c => c.Titulos);
            itemTotal.PrevisoesETitulos = resumoDTO.Itens.Sum(c => c.PrevisoesETitulos);
            resumoDTO.Itens.Add(itemTotal);

            return resumoDTO;
        }

        /// <summary>
        /// Sums the amount still to pay of the company's payables whose days to due date
        /// (negative when overdue) fall in the class's range, forecasts and titles apart.
        /// </summary>
        private void carregaValores(int idEmpresa, ResumoDeContasAPagarDTO.ItemDeResumoDTO itemDTO, ClasseDeContaAPagar classe)
        {
            var hoje = DateTime.Today;
            // Company and positive balance are filtered in the database; after ToList, the day
            // range is tested in memory. Example: due five days from today gives Days = 5, which a
            // 0 to 30 class includes; three days overdue gives -3.
            var contas = (from conta in db.GetTable<ContaAPagar>()
                          where conta.IdEmpresa == idEmpresa && conta.Valor - conta.ValorPago > 0
                          select new { conta.Tipo, conta.DataVencimento, Saldo = conta.Valor - conta.ValorPago })
                         .ToList()
                         .Where(c => (classe.DiasInicial == null || (c.DataVencimento.Date - hoje).Days >= classe.DiasInicial)
                                  && (classe.DiasFinal == null || (c.DataVencimento.Date - hoje).Days <= classe.DiasFinal))
                         .ToList();

            itemDTO.Previsoes = contas.Where(c => c.Tipo == "Previsao").Sum(c => c.Saldo);
            // Any Tipo other than "Previsao", null included, counts as a title.
            itemDTO.Titulos = contas.Where(c => c.Tipo != "Previsao").Sum(c => c.Saldo);
            itemDTO.PrevisoesETitulos = itemDTO.Previsoes + itemDTO.Titulos;
        }
    }
}
