/*
 * Carries a realized cash-flow result as serializable data: a list of date intervals, detail rows
 * per account, and the per-account components of the final balance. The nested Intervalo marks its
 * dates as UTC through its setters and builds a short label whose format depends on the span
 * length. Detalhe and ComponenteDeSaldo are plain auto-property containers, and nothing in this
 * file raises change notifications.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace Domain.bo
{
    [DataContract(
        Name = "DC048",
        Namespace = ""
    )]
    public class FluxoDeCaixaRealizadoBO
    {
        #region Intervalo

        /// <summary>
        /// Interval kind names, each constant's value identical to its identifier.
        /// </summary>
        public const string
            IntervaloDiario = "IntervaloDiario",
            IntervaloSemanal = "IntervaloSemanal",
            IntervaloQuinzenal = "IntervaloQuinzenal",
            IntervaloMensal = "IntervaloMensal",
            IntervaloAnual = "IntervaloAnual";

        [DataContract(
            Name = "DC049",
            Namespace = ""
        )]
        public class Intervalo
        {
            private DateTime dataInicial;
            [DataMember(
                Name = "A"
            )]
            public DateTime DataInicial
            {
                get
                {
                    return dataInicial;
                }
                set
                {
                    dataInicial = DateTime.SpecifyKind(value, DateTimeKind.Utc);
                }
            }

            private DateTime dataFinal;
            [DataMember(
                Name = "B"
            )]
            public DateTime DataFinal
            {
                get
                {
                    return dataFinal;
                }
                set
                {
                    dataFinal = DateTime.SpecifyKind(value, DateTimeKind.Utc);
                }
            }

            public string Texto
            {
                get
                {
                    // Equals compares ticks, so a zero-length interval shows only its day and
                    // month.
                    if (dataFinal.Equals(dataInicial))
                        return dataInicial.ToString("dd/MM");
                    
                    // A span of 27 to 30 days shows month and year; TotalDays keeps fractions, so
                    // 30.5 days falls through, while the 1st to the 31st of a month is 30 days and
                    // prints the start's month.
                    if ((dataFinal - dataInicial).TotalDays >= 27 && (dataFinal - dataInicial).TotalDays <= 30)
                        return dataInicial.ToString("MM/yyyy");

                    // A span of 364 or 365 days shows the start's year alone.
                    if ((dataFinal - dataInicial).TotalDays >= 364 && (dataFinal - dataInicial).TotalDays <= 365)
                        return dataInicial.ToString("yyyy");

                    // Any other span, such as 7 days, prints both ends as day/month joined by " a
                    // ".
                    return string.Format("{0} a {1}", dataInicial.ToString("dd/MM"), dataFinal.ToString("dd/MM"));
                }
            }

            public Intervalo()
            {

            }

            /// <summary>
            /// This constructor stores the dates as passed, without the UTC relabeling that the
            /// setters apply.
            /// </summary>
            public Intervalo(DateTime dataInicial, DateTime dataFinal)
            {
                this.dataInicial = dataInicial;
                this.dataFinal = dataFinal;
            }

            public Intervalo Clone()
            {
                // The copy is built through the setters, so its dates are marked UTC even when
                // this instance came from the two-date constructor.
                return new Intervalo()
                {
                    DataInicial = this.DataInicial
                    ,
                    DataFinal = this.DataFinal
                };
            }
        }

        #endregion

        #region Detalhe

        [DataContract(
            Name = "DC050",
            Namespace = ""
        )]
        public class Detalhe
        {
            [DataMember(
                Name = "A"
            )]
            public int IdConta { set; get; }

            [DataMember(
                Name = "B"
            )]
            public int Grau { set; get; }

            [DataMember(
                Name = "C"
            )]
            public string NomeConta { set; get; }

            [DataMember(
                Name = "D"
            )]
            public decimal[] Valores { set; get; }

            [DataMember(
                Name = "E"
            )]
            public decimal ValorTotal { set; get; }
        }

        #endregion

        #region ComponenteDeSaldo

        [DataContract(
            Name = "DC051",
            Namespace = ""
        )]
        public class ComponenteDeSaldo
        {
            [DataMember(
                Name = "A"
            )]
            public int IdContaCorrente { set; get; }

            [DataMember(
                Name = "B"
            )]
            public string NomeDaContaCorrente { set; get; }

            [DataMember(
                Name = "C"
            )]
            public decimal Valor { set; get; }
        }
        #endregion

        /// <summary>
        /// The list properties have no initializer, so they are null on a new instance until
        /// assigned.
        /// </summary>
        [DataMember(
            Name = "A"
        )]
        public List<Intervalo> Intervalos { set; get; }

        [DataMember(
            Name = "B"
        )]
        public List<Detalhe> Detalhes { set; get; }

        [DataMember(
            Name = "C"
        )]
        public List<ComponenteDeSaldo> ComponentesDoSaldoFinal { set; get; }
    }
}
