using System.Collections.Generic;
using System.ComponentModel;
using System.Runtime.Serialization;

namespace Domain.dto
{
    /// <summary>
    /// Stock report: a storage location plus one Detail row per stock item. Only
    /// IdLocalDeArmazenagem raises PropertyChanged; Details is a public field, so replacing or
    /// filling it notifies nobody. A Detail's data contract carries only its ids and amounts under
    /// the short names "A" to "E". Name, group and unit are ignored by the serializer and come back
    /// as defaults after deserialisation.
    /// </summary>
    public class RelatorioDeEstoqueDTO : INotifyPropertyChanged
    {
        private int? idLocalDeArmazenagem;

        /// <summary>
        /// Id do Local de Armazenagem do estoque
        /// </summary>
        public int? IdLocalDeArmazenagem
        {
            get
            {
                return idLocalDeArmazenagem;
            }

            set
            {
                if (this.idLocalDeArmazenagem == value)
                {
                    return;
                }

                this.idLocalDeArmazenagem = value;
                this.OnPropertyChanged("IdLocalDeArmazenagem");
            }
        }

        /// <summary>
        /// Detalhes do relatório (Itens de Estoque)
        /// </summary>
        public List<Detail> Details = new List<Detail>();

        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Virtual so subclasses can add behaviour. The handler is copied first so a subscriber
        /// leaving between the null check and the call cannot cause a NullReferenceException.
        /// </summary>
        public virtual void OnPropertyChanged(string propertyName)
        {
           var handler = this.PropertyChanged;
           if (handler != null)
           {
               handler(this, new PropertyChangedEventArgs(propertyName));
           }
        }

        /// <summary>
        /// Detail (Item de Estoque)
        /// </summary>
        [DataContract(Name = "DC099")]
        public class Detail
        {
            /// <summary>
            /// Id do Item de Estoque
            /// </summary>
            [DataMember(Name = "A")]
            public int IdItemDeEstoque { get; set; }

            /// <summary>
            /// Quantidade do Item de Estoque
            /// </summary>
            [DataMember(Name = "B")]
            public decimal Quantidade { get; set; }

            /// <summary>
            /// Valor do Item de Estoque
            /// </summary>
            [DataMember(Name = "C")]
            public decimal Valor { get; set; }

            /// <summary>
            /// Custo Médio do Item de Estoque
            /// </summary>
            [DataMember(Name = "D")]
            public decimal CustoMedio { get; set; }

            /// <summary>
            /// Quantidade a receber do Item de Estoque
            /// </summary>
            [DataMember(Name = "E")]
            public decimal QuantidadeAReceber { get; set; }

            /// <summary>
            /// Nome do Item de Estoque
            /// </summary>
            [IgnoreDataMember]
            public string NomeDoItemDeEstoque { get; set; }

            /// <summary>
            /// Id do grupo de estoque do item
            /// </summary>
            [IgnoreDataMember]
            public int IdGrupoDeEstoque { get; set; }

            /// <summary>
            /// Nome do Grupo de Estoque do Item de Estoque
            /// </summary>
            [IgnoreDataMember]
            public string NomeDoGrupoDeEstoque { get; set; }

            /// <summary>
            /// Unidade de Medida
            /// </summary>
            [IgnoreDataMember]
            public string Unidade { get; set; }
        }
    }
}
