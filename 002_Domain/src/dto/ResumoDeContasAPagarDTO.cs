/*
 * Summarizes accounts payable by class. Each item gives the class id, name and entity together
 * with the forecast, title and combined totals. Itens is null until assigned.
 */
using System;
using System.Collections.Generic;
using Domain.type;
using Domain.entity;

namespace Domain.dto
{
    public class ResumoDeContasAPagarDTO
    {
        public class ItemDeResumoDTO
        {
            public Int32 IdClasse { get; set; }
            public String NomeDaClasse { get; set; }
            public Decimal Previsoes { get; set; }
            public Decimal Titulos { get; set; }
            public Decimal PrevisoesETitulos { get; set; }
            public ClasseDeContaAPagar Classe { get; set; }
        }

        public List<ItemDeResumoDTO> Itens { get; set; }
    }
}
