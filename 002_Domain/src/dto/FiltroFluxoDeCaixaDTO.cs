/*
 * Holds cash-flow filter choices: an interval text, selectable lists of companies, business units
 * and accounts, a flag for any business unit, and the name of a preferred filter.
 */
using Domain.interfaces;
using Domain.selectable;

namespace Domain.dto
{
    public class FiltroFluxoDeCaixaDTO: IFiltroDoFluxoDeCaixaProjetadoDTO
    {
        public string Intervalo
        {
            get; set;
        }

        public SelectableList Empresas
        {
            get; set;
        }

        public SelectableList UnidadesDeNegocio
        {
            get; set;
        }

        public SelectableList Contas
        {
            get; set;
        }

        public bool QualquerUnidadeDeNegocio
        {
            get; set;
        }

        public string NomeDoFiltroPreferido
        {
            get; set;
        }

        public FiltroFluxoDeCaixaDTO()
        {
            // Starts the preferred filter name as empty rather than null; the three lists stay
            // null until they are assigned.
            NomeDoFiltroPreferido = string.Empty;
        }
    }
}
