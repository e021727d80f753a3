/*
 * Gathers a list of Item entries with six lists of GenericoVO in one container whose setters call
 * OnPropertyChanged only when a different list instance is assigned. The nested Item is a plain
 * data contract that does not derive from DTOBase. Its auto-properties notify nothing, its two
 * date setters relabel values as UTC, and every serialized member omits default values. Its
 * name-valued string properties are excluded from serialization, so they are null after
 * deserialization.
 */
namespace Domain.dto
{
    using System;
    using System.Collections.Generic;
    using System.Runtime.Serialization;
    using Domain.vo;

    public class LogContabilDTO : DTOBase
    {
        private List<Item> itens;
        private List<GenericoVO> classificacoes;
        private List<GenericoVO> nomesDeContas;
        private List<GenericoVO> empresas;
        private List<GenericoVO> centrosDeCustos;
        private List<GenericoVO> unidadesDeNegocios;
        private List<GenericoVO> origens;

        /// <summary>
        /// Item has no base class and no change notification, so nothing is told when its
        /// properties change.
        /// </summary>
        [DataContract(Name = "DC157", Namespace = "")]
        public class Item
        {
            /// <summary>
            /// Both fields default to DateTime.MinValue, which is what a reader keeps when
            /// EmitDefaultValue has left the member out.
            /// </summary>
            private DateTime dataCriacao;
            private DateTime dataReferencia;

            [DataMember(EmitDefaultValue = false, Name = "A")]
            public DateTime DataCriacao
            {
                get
                {
                    return dataCriacao;
                }

                set
                {
                    // There is no equality check: every assignment relabels the value as UTC
                    // without shifting it. For example, 08:30 Local is stored as 08:30 UTC.
                    dataCriacao = DateTime.SpecifyKind(value, DateTimeKind.Utc);
                }
            }

            [DataMember(EmitDefaultValue = false, Name = "B")]
            public DateTime DataReferencia
            {
                get
                {
                    return dataReferencia;
                }

                set
                {
                    dataReferencia = DateTime.SpecifyKind(value, DateTimeKind.Utc);
                }
            }

            /// <summary>
            /// EmitDefaultValue = false on every member means a 0 id, a 0 Valor or a null string is
            /// left out of the serialized form. The reader then sees the same default, so a 0
            /// cannot be told apart from an absent value.
            /// </summary>
            [DataMember(EmitDefaultValue = false, Name = "C")]
            public int IdLancamento { get; set; }

            [DataMember(EmitDefaultValue = false, Name = "D")]
            public int IdContaContabil { get; set; }

            /// <summary>
            /// The lowercase names a and b are distinct from uppercase A and B because data
            /// contract member names are case sensitive. Changing the case of either letter changes
            /// the serialized form.
            /// </summary>
            [DataMember(EmitDefaultValue = false, Name = "a")]
            public int OrigemKey { get; set; }

            [DataMember(EmitDefaultValue = false, Name = "b")]
            public int ClassificacaoKey { get; set; }

            [DataMember(EmitDefaultValue = false, Name = "E")]
            public int CodigoReduzido { get; set; }

            [DataMember(EmitDefaultValue = false, Name = "F")]
            public int IdEmpresa { get; set; }

            /// <summary>
            /// For these nullable ids only null is omitted, while 0 is a real value and is written.
            /// </summary>
            [DataMember(EmitDefaultValue = false, Name = "G")]
            public int? IdCentroDeCusto { get; set; }

            [DataMember(EmitDefaultValue = false, Name = "H")]
            public int? IdUnidadeDeNegocio { get; set; }

            [DataMember(EmitDefaultValue = false, Name = "I")]
            public string Natureza { get; set; }

            [DataMember(EmitDefaultValue = false, Name = "J")]
            public string Operacao { get; set; }

            [DataMember(EmitDefaultValue = false, Name = "K")]
            public string Historico { get; set; }

            [DataMember(EmitDefaultValue = false, Name = "L")]
            public decimal Valor { get; set; }

            [DataMember(EmitDefaultValue = false, Name = "M")]
            public int IdOrigem { get; set; }

            /// <summary>
            /// IgnoreDataMember keeps these strings out of serialization, so after deserialization
            /// they stay null until code on the receiving side sets them.
            /// </summary>
            [IgnoreDataMember]
            public string Classificacao { get; set; }

            [IgnoreDataMember]
            public string NomeDaConta { get; set; }

            [IgnoreDataMember]
            public string NomeDaEmpresa { get; set; }

            [IgnoreDataMember]
            public string NomeDoCentroDeCusto { get; set; }

            [IgnoreDataMember]
            public string NomeDaUnidadeDeNegocio { get; set; }

            [IgnoreDataMember]
            public string Origem { get; set; }
        }

        /// <summary>
        /// Because of the reference check, re-assigning the same list does nothing and in-place
        /// edits to the list are not reported. The same holds for the six GenericoVO list
        /// properties below.
        /// </summary>
        public List<Item> Itens
        {
            get
            {
                return itens;
            }

            set
            {
                if (ReferenceEquals(itens, value))
                {
                    return;
                }

                itens = value;
                OnPropertyChanged("Itens");
            }
        }

        public List<GenericoVO> Classificacoes
        {
            get
            {
                return classificacoes;
            }

            set
            {
                if (ReferenceEquals(classificacoes, value))
                {
                    return;
                }

                classificacoes = value;
                OnPropertyChanged("Classificacoes");
            }
        }

        public List<GenericoVO> NomesDeContas
        {
            get
            {
                return nomesDeContas;
            }

            set
            {
                if (ReferenceEquals(nomesDeContas, value))
                {
                    return;
                }

                nomesDeContas = value;
                OnPropertyChanged("NomesDeContas");
            }
        }

        public List<GenericoVO> Empresas
        {
            get
            {
                return empresas;
            }

            set
            {
                if (ReferenceEquals(empresas, value))
                {
                    return;
                }

                empresas = value;
                OnPropertyChanged("Empresas");
            }
        }

        public List<GenericoVO> CentrosDeCustos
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

        public List<GenericoVO> UnidadesDeNegocios
        {
            get
            {
                return unidadesDeNegocios;
            }

            set
            {
                if (ReferenceEquals(unidadesDeNegocios, value))
                {
                    return;
                }

                unidadesDeNegocios = value;
                OnPropertyChanged("UnidadesDeNegocios");
            }
        }

        public List<GenericoVO> Origens
        {
            get
            {
                return origens;
            }

            set
            {
                if (ReferenceEquals(origens, value))
                {
                    return;
                }

                origens = value;
                OnPropertyChanged("Origens");
            }
        }
    }
}
