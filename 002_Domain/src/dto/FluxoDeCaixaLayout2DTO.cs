/*
 * Shapes a cash-flow report. Columns describe periods by a start and an optional end date, and
 * each Item is a row with an array of values and child rows keyed by int. Ingressos, Desembolsos
 * and Saldo hold separate summary rows.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Runtime.Serialization;
using RENRAVO.Infra.TypeExtension;

namespace Domain.dto
{   

    public class FluxoDeCaixaLayout2DTO
    {
        public BindingList<Item> Itens { get; set; }
        public List<Coluna> Colunas { get; set; }

        public int NumeroDeColunas { get; set; }
        public DateTime DataFinal { get; set; }

        public Item Ingressos { get; set; }
        public Item Desembolsos { get; set; }
        public Item Saldo { get; set; }


        public class Item
        {
            public int IdContaContabil { get; set; }
            public int Nivel { get; set; }
            public string Descricao { get; set; }

            public string DescricaoEdentada
            {
                // The count passed to Repeat is (Nivel - 1) * 8, so level 1 gets 0 and level 3
                // gets 16.
                get { return ((Nivel - 1)*8).Repeat(" ") + Descricao; }
            }
            public decimal[] Valores { get; set; }
            /// <summary>
            /// Left out of data-contract serialization, so child rows don't travel with a
            /// serialized item.
            /// </summary>
            [IgnoreDataMember]
            public Dictionary<int, Item> Itens { get; set; }
        }

        public class Coluna
        {
            public DateTime DataInicial { get; set; }
            public DateTime? DataFinal { get; set; }
            public string Descricao { get; set; }
        }
    }
}
