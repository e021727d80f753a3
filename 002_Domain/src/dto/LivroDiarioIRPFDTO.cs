/*
 * Holds the data for one report: a flag, opening and closing term texts, a header with company
 * name and date range, and a list of per-day movement groups with their partidas and day totals.
 * The outer DTO's setters ignore unchanged values and otherwise store the value and call DTOBase's
 * OnPropertyChanged with the property name. The nested classes are plain holders with no
 * notification, and only Partida carries a data contract for serialization.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace Domain.dto
{
    public class LivroDiarioIRPFDTO : DTOBase
    {
        private bool incluirTermosDeAberturaEEncerramento;

        /// <summary>
        /// The setter returns early when the value is unchanged, so OnPropertyChanged fires only on
        /// a real toggle.
        /// </summary>
        public bool IncluirTermosDeAberturaEEncerramento
        {
            get { return incluirTermosDeAberturaEEncerramento; }
            set
            {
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
                // Ordinal comparison is exact and culture-independent, and two nulls compare
                // equal, so assigning null over null raises nothing.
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
                // This is a reference comparison, so editing fields on the current CabecalhoClass
                // instance raises no notification; only assigning a different instance does.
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

            private DateTime dataInicial;

            /// <summary>
            /// SpecifyKind relabels the kind without shifting the clock value: a local 10:00 stays
            /// 10:00 but now reports Kind Utc.
            /// </summary>
            public DateTime DataInicial
            {
                get { return dataInicial; }
                set { dataInicial = DateTime.SpecifyKind(value, DateTimeKind.Utc); }
            }

            private DateTime dataFinal;

            public DateTime DataFinal
            {
                get { return dataFinal; }
                // DataFinal gets the same relabeling, so both ends of the range always carry Kind
                // Utc.
                set { dataFinal = DateTime.SpecifyKind(value, DateTimeKind.Utc); }
            }
        }

        private List<MovimentoDoDia> movimentos;

        public List<MovimentoDoDia> Movimentos
        {
            get { return movimentos; }
            set
            {
                // Adding items to or removing them from the existing list raises nothing;
                // listeners are told only when a different list is assigned.
                if (movimentos == value)
                {
                    return;
                }

                movimentos = value;

                OnPropertyChanged("Movimentos");
            }
        }

        /// <summary>
        /// The day totals are stored as given and are not computed from Partidas here.
        /// </summary>
        public class MovimentoDoDia
        {
            public DateTime Data { get; set; }

            public List<Partida> Partidas { get; set; }

            public decimal ValorDebito { get; set; }

            public decimal ValorCredito { get; set; }
        }

        /// <summary>
        /// The empty namespace and single-letter member names set the serialized form, so renaming
        /// them changes the output.
        /// </summary>
        [DataContract(Namespace = "", Name="DC175")]
        public class Partida
        {
            /// <summary>
            /// Data and IdLancamentoBaixa are left out of the serialized form and come back as
            /// defaults after deserialization.
            /// </summary>
            [IgnoreDataMember]
            public DateTime Data { get; set; }

            [IgnoreDataMember]
            public int IdLancamentoBaixa { get; set; }

            [DataMember(Name="B")]
            public int CodigoReduzido { get; set; }

            [DataMember(Name = "C")]
            public string NomeDaConta { get; set; }

            [DataMember(Name = "D")]
            public string Historico { get; set; }

            /// <summary>
            /// On a nullable member, EmitDefaultValue=false omits only null. A zero amount is still
            /// written, so "no debit" and "debit of 0" stay distinct.
            /// </summary>
            [DataMember(Name = "E", EmitDefaultValue=false)]
            public decimal? ValorDebito { get; set; }

            [DataMember(Name = "F", EmitDefaultValue = false)]
            public decimal? ValorCredito { get; set; }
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
