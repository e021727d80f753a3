/*
 * Builds a receivables summary for one company: one row per receivable class, ordered by
 * DiasInicial, each filled by carregaValores, followed by a closing "Total" row. The total sums
 * each column over the class rows.
 */
using System.Collections.Generic;
using System.Linq;
using Domain.dto;
using BusinessObjects.dao;
using Domain.entity;

namespace BusinessObjects.builder
{
    public partial class ResumoDeContasAReceberBuilder
    {
        public ResumoDeContasAReceberDTO MontaResumo(int idEmpresa)
        {
            ResumoDeContasAReceberDTO resumoDTO = new ResumoDeContasAReceberDTO();
            // Every class is loaded whatever idEmpresa is; the company filter reaches only
            // carregaValores.
            List<ClasseDeContaAReceber> classesDeContaAReceber = GenericDAO<ClasseDeContaAReceber>.GetAll().OrderBy(c=>c.DiasInicial).ToList();

            resumoDTO.Itens = new List<ResumoDeContasAReceberDTO.ItemDeResumoDTO>();
            foreach (ClasseDeContaAReceber classe in classesDeContaAReceber)
            {
                ResumoDeContasAReceberDTO.ItemDeResumoDTO itemDTO = new ResumoDeContasAReceberDTO.ItemDeResumoDTO();
                itemDTO.Classe = classe;
                itemDTO.IdClasse = classe.Id;
                itemDTO.NomeDaClasse = classe.Nome;
                
                this.carregaValores(idEmpresa, itemDTO, classe);

                resumoDTO.Itens.Add(itemDTO);
            }

            ResumoDeContasAReceberDTO.ItemDeResumoDTO itemTotal = new ResumoDeContasAReceberDTO.ItemDeResumoDTO();
            // Classe is an empty instance rather than null, and IdClasse keeps its default.
            itemTotal.Classe = new ClasseDeContaAReceber();
            itemTotal.NomeDaClasse = "Total";
            // The sums run before the total row is added, so it never counts itself; with no
            // classes the list holds only a zero Total row.
            itemTotal.Previsoes = resumoDTO.Itens.Sum(c => c.Previsoes);
            itemTotal.Titulos = resumoDTO.Itens.Sum(c => c.Titulos);            
            itemTotal.PrevisoesETitulos = resumoDTO.Itens.Sum(c => c.PrevisoesETitulos);            
            resumoDTO.Itens.Add(itemTotal);

            return resumoDTO;
        }
    }
}
