/*
 * Holds the filter choices for a list of material requisitions. It has an optional date range,
 * gated by FiltrarDataInicial and FiltrarDataFinal, and checkbox flags that the read-only
 * Situacoes and SituacoesDeEntrega properties turn into value lists on every read. Both dates are
 * relabelled as UTC when set. Copy and Clone duplicate every settable property, so a filter can be
 * edited on a copy and written back.
 */
using System;
using System.Collections.Generic;
using Domain.type;

namespace Domain.dto
{
    public class FiltroDeRequisicoesDeMateriaisDTO
    {
        public bool FiltrarDataInicial { get; set; }
        public bool FiltrarDataFinal { get; set; }
        /// <summary>
        /// These backing fields start as DateTime.MinValue with Kind Unspecified, because only the
        /// setters apply SpecifyKind.
        /// </summary>
        DateTime dataInicial;
        DateTime dataFinal;

        public DateTime DataInicial
        {
            get { return dataInicial; }
            set 
            {
                // SpecifyKind changes only the Kind and not the clock value, so a local 10:00 is
                // stored as 10:00 UTC.
                dataInicial = DateTime.SpecifyKind(value, DateTimeKind.Utc);
            }
        }

        public DateTime DataFinal
        {
            get { return dataFinal; }
            set 
            { 
                dataFinal = DateTime.SpecifyKind(value, DateTimeKind.Utc);
            }
        }
  
        public bool FiltrarAguardando { get; set; }
        public bool FiltrarAprovado { get; set; }
        public bool FiltrarEncerrado { get; set; }

        /// <summary>
        /// The list is built anew on each read, so adding to the returned list does not change the
        /// filter. It is empty when no status flag is set.
        /// </summary>
        public List<string> Situacoes
        {
            get
            {
                var situacoes = new List<string>();

                if (this.FiltrarAguardando) situacoes.Add("Aguardando aprovação");
                if (this.FiltrarAprovado) situacoes.Add("Aprovada");
                if (this.FiltrarEncerrado) situacoes.Add("Encerrada");

                return situacoes;
            }
        }

        public bool FiltrarComSaldo { get; set; }
        public bool FiltrarSemSaldo { get; set; }


        /// <summary>
        /// The mapping is inverted: FiltrarComSaldo contributes false and FiltrarSemSaldo
        /// contributes true. With both set the list is [false, true], and with neither it is empty.
        /// </summary>
        public List<Boolean> SituacoesDeEntrega
        {
            get
            {
                var situacoes = new List<Boolean>();

                if (this.FiltrarComSaldo) situacoes.Add(false);
                if (this.FiltrarSemSaldo) situacoes.Add(true);

                return situacoes;
            }
        }

        /// <summary>
        /// Situacoes and SituacoesDeEntrega are not copied because they are derived from the flags.
        /// Neither argument is checked for null.
        /// </summary>
        public static void Copy(FiltroDeRequisicoesDeMateriaisDTO origem, FiltroDeRequisicoesDeMateriaisDTO destino)
        {
            destino.DataFinal = origem.DataFinal;
            destino.DataInicial = origem.DataInicial;
            destino.FiltrarAguardando = origem.FiltrarAguardando;
            destino.FiltrarAprovado = origem.FiltrarAprovado;
            destino.FiltrarComSaldo = origem.FiltrarComSaldo;
            destino.FiltrarDataFinal = origem.FiltrarDataFinal;
            destino.FiltrarDataInicial = origem.FiltrarDataInicial;
            destino.FiltrarEncerrado = origem.FiltrarEncerrado;
            destino.FiltrarSemSaldo = origem.FiltrarSemSaldo;
        }

        public FiltroDeRequisicoesDeMateriaisDTO Clone()
        {
            var clone = new FiltroDeRequisicoesDeMateriaisDTO();
            FiltroDeRequisicoesDeMateriaisDTO.Copy(this, clone);
            return clone;
        }

    }
}
