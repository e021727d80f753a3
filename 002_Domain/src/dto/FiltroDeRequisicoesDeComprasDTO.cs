/*
 * Holds status flags, optional date bounds, a CentrosDeCustos selectable list and
 * IdClassificacaoExtraContabil; SelectedSituacoes maps the flags to status labels.
 */
using System;
using System.Collections.Generic;
using Domain.selectable;

namespace Domain.dto
{
    public class FiltroDeRequisicoesDeComprasDTO
    {
        //Cenário
        public Boolean AguardandoAprovacao { get; set; }
        public Boolean Aprovadas { get; set; }
        public Boolean ParcialmenteAtendidas { get; set; }
        public Boolean CompletamenteAtendidas { get; set; }
        public Boolean Canceladas { get; set; }
        public DateTime? DataInicial
        {
            get { return dataInicial; }
            // Null stays null; a value is relabelled as UTC with its clock time unchanged, so
            // 08:30 local stays 08:30 marked UTC.
            set { dataInicial = (value != null) ? DateTime.SpecifyKind(value.Value, DateTimeKind.Utc) : (DateTime?)null; }
        }
        public DateTime? DataFinal
        {
            get { return dataFinal; }
            set { dataFinal = (value != null) ? DateTime.SpecifyKind(value.Value, DateTimeKind.Utc) : (DateTime?)null; }
        }
        public SelectableList CentrosDeCustos { get; set; }
        public Int32 IdClassificacaoExtraContabil { get; set; }

        private DateTime? dataInicial;
        private DateTime? dataFinal;

        /// <summary>
        /// Builds a new list on each call, adding one label per true flag in the fixed order of the
        /// checks below. With Aprovadas and Canceladas true it returns Aprovada, Cancelada; with no
        /// flag set it returns an empty list, not null.
        /// </summary>
        public List<String> SelectedSituacoes()
        {
            List<String> lista = new List<String>();

            if (AguardandoAprovacao)
            {
                lista.Add("Aguardando aprovação");
            }
            if (Aprovadas)
            {
                lista.Add("Aprovada");
            }
            if (ParcialmenteAtendidas)
            {
                lista.Add("Parcialmente atendida");
            }
            if (CompletamenteAtendidas)
            {
                lista.Add("Completamente atendida");
            }
            if (Canceladas)
            {
                lista.Add("Cancelada");
            }
            
            return lista;
        }
    }
}
