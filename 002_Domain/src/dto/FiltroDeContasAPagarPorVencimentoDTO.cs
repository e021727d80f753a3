/*
 * Holds date bounds, a flag and selectable lists, and Descriptions turns them into label/text
 * pairs. Assigning DataInicial or DataFinal also raises its Has flag, so the flags record that a
 * bound was set; Descriptions includes only bounds whose flag is true.
 */
using System;
using System.Collections.Generic;
using Domain.selectable;

namespace Domain.dto
{
    public class FiltroDeContasAPagarPorVencimentoDTO: FilterDTO
    {
        public DateTime DataInicial
        {
            get
            {
                return dataInicial;
            }
            set
            {
                // Any assignment, even of default(DateTime), marks the bound as present; to drop
                // it, set HasDataInicial back to false afterwards.
                HasDataInicial = true;
                dataInicial = value;
            }
        }

        public DateTime DataFinal
        {
            get
            {
                return dataFinal;
            }
            set
            {
                HasDataFinal = true;
                dataFinal = value;
            }
        }

        public bool HasDataInicial { get; set; }
        public bool HasDataFinal { get; set; }
        public bool WithPrevisoes { get; set; }
        public bool AnyUnidadeDeNegocio { get; set; }
        public SelectableList Empresas { get; set; }
        public SelectableList UnidadesDeNegocio { get; set; }
        private DateTime dataInicial;
        private DateTime dataFinal;

        public override Dictionary<string, string> Descriptions()
        {
            Dictionary<string, string> descr = new Dictionary<string, string>();

            if (HasDataInicial)
            {
                // In this custom format the "/" is replaced by the current culture's date
                // separator.
                descr.Add("Data inicial:", DataInicial.ToString("dd/MM/yyyy"));
            }

            if (HasDataFinal)
            {
                descr.Add("Data final:", DataFinal.ToString("dd/MM/yyyy"));
            }

            // This entry is always added, as either SIM or NÃO.
            if (WithPrevisoes)
            {
                descr.Add("Incluir previsões:", "SIM");
            }
            else
            {
                descr.Add("Incluir previsões:", "NÃO");
            }

            if (Empresas != null)
            {
                var totalSelected = Empresas.SelectedIds().Count;

                // With three companies all selected the text is TODAS; with two of three it is
                // their captions. An empty list also yields TODAS, since 0 equals 0.
                if (totalSelected == Empresas.Count)
                {
                    descr.Add("Empresas:", "TODAS");
                }
                else
                {
                    descr.Add("Empresas:", Empresas.SelectedCaptions("\n"));
                }
            }

            // AnyUnidadeDeNegocio overrides the list, which is then not described at all.
            if (AnyUnidadeDeNegocio)
            {
                descr.Add("Unidades de negócio:", "Qualquer unidade de negócio");
            }
            else if (UnidadesDeNegocio != null)
            {
                var totalSelected = UnidadesDeNegocio.SelectedIds().Count;

                if (totalSelected == UnidadesDeNegocio.Count)
                {
                    descr.Add("Unidades de negócio:", "TODAS");
                }
                else
                {
                    descr.Add("Unidades de negócio:", UnidadesDeNegocio.SelectedCaptions("\n"));
                }
            }

            return descr;
        }
    }
}
