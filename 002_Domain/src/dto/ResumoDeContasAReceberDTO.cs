/*
 * Carries a receivables summary grouped by class, each item giving the class id, name and entity
 * with forecast, title and combined amounts, none computed here.
 */
using System.Collections.Generic;
using Domain.entity;
 
namespace Domain.dto {
    public class ResumoDeContasAReceberDTO {
        public List<ItemDeResumoDTO> Itens { get; set; }

        public class ItemDeResumoDTO {
            public int IdClasse { get; set; }
            public string NomeDaClasse { get; set; }
            public decimal Previsoes { get; set; }
            public decimal Titulos { get; set; }
            public decimal PrevisoesETitulos { get; set; }
            public ClasseDeContaAReceber Classe { get; set; }
        }
    }
}
