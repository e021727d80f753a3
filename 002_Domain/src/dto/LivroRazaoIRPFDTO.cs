/*
 * Holds the data for a per-account report: a flag, opening and closing term texts, a header with
 * company name, account name and a UTC-labelled date range, and a list of Razao entries that each
 * pair a Conta with its partidas. The outer setters skip unchanged values and otherwise store the
 * value and call DTOBase's OnPropertyChanged. Conta and Partida carry data contracts with
 * single-letter member names. Razao treats the first partida in its list as the opening balance.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;

namespace Domain.dto
{
    public class LivroRazaoIRPFDTO : DTOBase
    {
        private bool incluirTermosDeAberturaEEncerramento;

        public bool IncluirTermosDeAberturaEEncerramento
        {
            get { return incluirTermosDeAberturaEEncerramento; }
            set
            {
                // An early return on an equal value means a notification is raised only when the
                // flag actually flips.
                if (incluirTermosDeAberturaEEncerramento == value)
                    return;

                incluirTermosDeAberturaEEncerramento = value;

                OnPropertyChanged("IncluirTermosDeAberturaEEncerramento");
            }
        }

        private string termoDeAbertura;

        public string TermoDeAbertura
        {
            get { return termoDeAbertura; }
            set
            {
                // Ordinal comparison is exact and culture-independent, and null equals null, so no
                // notification is raised in those cases.
                if (string.Equals(termoDeAbertura, value, StringComparison.Ordinal))
                    return;

                termoDeAbertura = value;

                OnPropertyChanged("TermoDeAbertura");
            }
        }

        private CabecalhoClass cabecalho;

        public CabecalhoClass Cabecalho
        {
            get { return cabecalho; }
            set
            {
                // This is a reference check: changing fields of the current header raises nothing;
                // only a new instance does.
                if (cabecalho == value)
                {
                    return;
                }

                cabecalho = value;

                OnPropertyChanged("Cabecalho");
            }
        }

        public class CabecalhoClass
        {
            public string NomeDaEmpresa { get; set; }

            public string NomeDaConta { get; set; }

            private DateTime dataInicial;

            public DateTime DataInicial
            {
                get { return dataInicial; }
                // SpecifyKind keeps the clock value and only marks it Utc, for example a local
                // 10:00 stays 10:00. DataFinal below does the same.
                set { dataInicial = DateTime.SpecifyKind(value, DateTimeKind.Utc); }
            }

            private DateTime dataFinal;

            public DateTime DataFinal
            {
                get { return dataFinal; }
                set { dataFinal = DateTime.SpecifyKind(value, DateTimeKind.Utc); }
            }
        }

        private List<Razao> razoes;

        public List<Razao> Razoes
        {
            get { return razoes; }
            set
            {
                // Mutating the existing list raises no notification; a different list must be
                // assigned.
                if (razoes == value)
                {
                    return;
                }

                razoes = value;

                OnPropertyChanged("Razoes");
            }
        }

        /// <summary>
        /// The contract name and the letters A to D set the serialized form, and Natureza is
        /// excluded.
        /// </summary>
        [DataContract(Namespace = "", Name="DC173")]
        public class Conta
        {
            [DataMember(Name="A")]
            public int Id { get; set; }

            [DataMember(Name = "B")]
            public int CodigoReduzido { get; set; }

            [DataMember(Name = "C")]
            public string Classificacao { get; set; }

            [DataMember(Name = "D")]
            public string Nome { get; set; }

            /// <summary>
            /// Because it is ignored, Natureza is null after deserialization.
            /// </summary>
            [IgnoreDataMember]
            public string Natureza { get; set; }
        }

        public class Razao
        {
            public Conta Conta { get; set; }

            public List<Partida> Partidas { get; set; }

            /// <summary>
            /// This returns Partidas.First(), so the opening-balance partida must be first in the
            /// list. An empty list throws InvalidOperationException, and a null list throws
            /// ArgumentNullException.
            /// </summary>
            public Partida SaldoInicial
            {
                get { return Partidas.First(); }
            }
        }

        /// <summary>
        /// Every member here is serialized, including Data and IdLancamentoBaixa, which the other
        /// report's Partida omits.
        /// </summary>
        [DataContract(Namespace = "", Name="DC174")]
        public class Partida
        {
            [DataMember(Name="A")]
            public int IdConta { get; set; }

            /// <summary>
            /// With EmitDefaultValue=false, a null Data is left out of the output, while a set date
            /// is written.
            /// </summary>
            [DataMember(Name = "B", EmitDefaultValue = false)]
            public DateTime? Data { get; set; }

            [DataMember(Name = "C")]
            public int IdLancamento { get; set; }

            [DataMember(Name = "D")]
            public int IdLancamentoBaixa { get; set; }

            [DataMember(Name = "E")]
            public int IdPartida { get; set; }

            [DataMember(Name = "F")]
            public string Historico { get; set; }

            /// <summary>
            /// Null amounts are omitted and zeros are written, so absent and zero values survive a
            /// round trip distinctly.
            /// </summary>
            [DataMember(Name = "G", EmitDefaultValue = false)]
            public decimal? ValorDebito { get; set; }

            [DataMember(Name = "H", EmitDefaultValue = false)]
            public decimal? ValorCredito { get; set; }

            /// <summary>
            /// ValorSaldo is stored as supplied; nothing in this class derives it from the debit
            /// and credit values.
            /// </summary>
            [DataMember(Name = "I", EmitDefaultValue = false)]
            public decimal? ValorSaldo { get; set; }
        }

        private string termoDeEncerramento;

        public string TermoDeEncerramento
        {
            get { return termoDeEncerramento; }
            set
            {
                if (string.Equals(termoDeEncerramento, value, StringComparison.Ordinal))
                    return;

                termoDeEncerramento = value;

                OnPropertyChanged("TermoDeEncerramento");
            }
        }
    }
}
