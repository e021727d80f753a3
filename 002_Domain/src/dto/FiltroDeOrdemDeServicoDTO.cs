/*
 * Holds list filters, status flags and date bounds; the date setters relabel values as UTC without
 * shifting them, and HasDataInicial and HasDataFinal must be set separately.
 */
using System;
using Domain.selectable;

namespace Domain.dto
{
    public class FiltroDeOrdemDeServicoDTO
    {
        public int IdAnoAgricola { get; set; }
        public String Safra { get; set; }
        /// <summary>
        /// SpecifyKind keeps the clock value: 10:00 local is stored as 10:00 UTC. Before any
        /// assignment the getter returns DateTime.MinValue.
        /// </summary>
        public DateTime DataInicial { get { return dataInicial; } set { dataInicial = DateTime.SpecifyKind(value, DateTimeKind.Utc); } }
        public DateTime DataFinal { get { return dataFinal; } set { dataFinal = DateTime.SpecifyKind(value, DateTimeKind.Utc); } }
        public Boolean HasDataInicial { get; set; }
        public Boolean HasDataFinal { get; set; }
        public Boolean EmAbertas { get; set; }
        public Boolean Encerradas { get; set; }
        public Boolean Canceladas { get; set; }
        public SelectableList Fazendas { get; set; }
        public SelectableList Operadores { get; set; }
        public SelectableList Operacoes { get; set; }
        public SelectableList Culturas { get; set; }

        private DateTime dataInicial;
        private DateTime dataFinal;
    }
}
