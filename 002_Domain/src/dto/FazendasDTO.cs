/*
 * Holds a list of FazendaDTO rows, each with an id, company, unit and farm names, an Ativa text
 * and an InscricaoEstadual. The list is a BindingList, so adding or removing rows raises its
 * ListChanged event for bound views.
 */
using System.ComponentModel;

namespace Domain.dto
{
    public  class FazendasDTO
    {
        public class FazendaDTO
        {
            public int IdFazenda
            {
                get;
                set;
            }

            public string NomeDaEmpresa
            {
                get;
                set;
            }

            public string NomeDaUnidade
            {
                get;
                set;
            }

            public string NomeDaFazenda
            {
                get;
                set;
            }

            /// <summary>
            /// Ativa is text, not a bool, so callers compare strings.
            /// </summary>
            public string Ativa
            {
                get;
                set;
            }

            public string InscricaoEstadual
            {
                get;
                set;
            }
        }

        /// <summary>
        /// Null until assigned; a new BindingList must be set before rows are added.
        /// </summary>
        public BindingList<FazendaDTO> Fazendas
        {
            get;
            set;
        }
    }
}
