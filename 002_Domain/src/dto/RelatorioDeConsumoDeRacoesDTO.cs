/*
 * Holds report data: per-group lists of dated quantity arrays, plus int-keyed dictionaries of
 * GenericoVO entries and Coluna entries. CalculaQuantidadeAcumulada walks every Grupo and, within
 * each, keeps a running total of the summed quantity arrays, writing the total so far into each
 * Item. The outer setters call OnPropertyChanged only when a different instance is assigned. The
 * nested Grupo, Item and Coluna are plain data contracts with no notification.
 */
namespace Domain.dto
{
    using System.Collections.Generic;
    using System.Linq;
    using System.Runtime.Serialization;
    using Domain.vo;

    public class RelatorioDeConsumoDeRacoesDTO : DTOBase
    {
        private Dictionary<int, GenericoVO> centrosDeCustos;
        private Dictionary<int, Coluna> colunas;
        private List<Grupo> grupos;

        public Dictionary<int, GenericoVO> CentrosDeCustos
        {
            get
            {
                return centrosDeCustos;
            }

            set
            {
                if (ReferenceEquals(centrosDeCustos, value))
                {
                    return;
                }

                centrosDeCustos = value;
                OnPropertyChanged("CentrosDeCustos");
            }
        }

        public Dictionary<int, Coluna> Colunas
        {
            get
            {
                return colunas;
            }

            set
            {
                if (ReferenceEquals(colunas, value))
                {
                    return;
                }

                colunas = value;
                OnPropertyChanged("Colunas");
            }
        }

        public List<Grupo> Grupos
        {
            get
            {
                return grupos;
            }

            set
            {
                if (ReferenceEquals(grupos, value))
                {
                    return;
                }

                grupos = value;
                OnPropertyChanged("Grupos");
            }
        }

        /// <summary>
        /// Grupos must be set before this is called, because a null list throws. Each group's total
        /// restarts at 0, so sums never carry over from one group into the next.
        /// </summary>
        public void CalculaQuantidadeAcumulada()
        {
            foreach (Grupo grupo in Grupos)
            {
                grupo.CalculaQuantidadeAcumulada();
            }
        }

        [DataContract(Name = "DC161", Namespace = "")]
        public class Grupo
        {
            [DataMember(EmitDefaultValue = false, Name = "A")]
            public int IdCentroDeCusto { get; set; }

            [DataMember(EmitDefaultValue = false, Name = "B")]
            public List<Item> Itens { get; set; }

            /// <summary>
            /// The running total follows list order. For items with Quantidade [2,3], [0] and
            /// [5,1], QuantidadeAcumulada becomes 5, 5 and 11. If the accumulation must follow
            /// DataDeReferencia, sort Itens before calling. A null Itens or Quantidade throws, and
            /// Enumerable.Sum over int raises OverflowException past int.MaxValue.
            /// </summary>
            public void CalculaQuantidadeAcumulada()
            {
                int quantidadeAcumulada = 0;

                foreach (Item item in Itens)
                {
                    quantidadeAcumulada += item.Quantidade.Sum();
                    item.QuantidadeAcumulada = quantidadeAcumulada;
                }
            }
        }

        [DataContract(Name = "DC162", Namespace = "")]
        public class Item
        {
            [DataMember(EmitDefaultValue = false, Name = "A")]
            public System.DateTime DataDeReferencia { get; set; }

            [DataMember(EmitDefaultValue = false, Name = "B")]
            public int[] Quantidade { get; set; }

            /// <summary>
            /// This value is serialized with the other members, so a reader only sees it if it was
            /// computed before serialization. A result of 0 is omitted and reads back as 0.
            /// </summary>
            [DataMember(EmitDefaultValue = false, Name = "C")]
            public int QuantidadeAcumulada { get; set; }
        }

        [DataContract(Name = "DC163", Namespace = "")]
        public class Coluna
        {
            public Coluna()
            {
            }

            public Coluna(int idItemDeEstoque, string nomeDoItemDeEstoque, int posicao)
            {
                IdItemDeEstoque = idItemDeEstoque;
                NomeDoItemDeEstoque = nomeDoItemDeEstoque;
                Posicao = posicao;
            }

            [DataMember(EmitDefaultValue = false, Name = "A")]
            public int IdItemDeEstoque { get; set; }

            [DataMember(EmitDefaultValue = false, Name = "B")]
            public string NomeDoItemDeEstoque { get; set; }

            [DataMember(EmitDefaultValue = false, Name = "C")]
            public int Posicao { get; set; }
        }
    }
}
