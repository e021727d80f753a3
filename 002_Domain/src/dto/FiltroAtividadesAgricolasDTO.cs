/*
 * Holds one FiltroDTO with the chosen user, year, safra, empresa and fazenda, next to option lists
 * of years, safras, empresas and fazendas to choose from. All members are auto-properties with no
 * logic. Ids are ints and the safra is matched by its Safra string, so the filter's values line up
 * with the option rows' key fields.
 */
using System.Collections.Generic;

namespace Domain.dto
{
    public class FiltroAtividadesAgricolasDTO
    {
        /// <summary>
        /// Selected values only; an int id that was never set stays 0, which this class does not
        /// tell apart from a real id of 0.
        /// </summary>
        public class FiltroDTO
        {
            public int IdUsuario
            {
                get;
                set;
            }

            public int IdAnoAgricola
            {
                get;
                set;
            }

            public string Safra
            {
                get;
                set;
            }

            public int IdEmpresa
            {
                get;
                set;
            }

            public int IdFazenda
            {
                get;
                set;
            }
        }

        public class AnoAgricolaDTO
        {
            public int IdAnoAgricola
            {
                get;
                set;
            }

            public string Nome
            {
                get;
                set;
            }
        }

        /// <summary>
        /// Keyed by the Safra string rather than an int, matching FiltroDTO.Safra.
        /// </summary>
        public class SafraDTO
        {
            public string Safra
            {
                get;
                set;
            }

            public string Nome
            {
                get;
                set;
            }
        }

        public class EmpresaDTO
        {
            public int IdEmpresa
            {
                get;
                set;
            }

            public string Nome
            {
                get;
                set;
            }
        }

        /// <summary>
        /// Each row carries IdEmpresa, so a caller can narrow Fazendas to the chosen IdEmpresa
        /// without another lookup.
        /// </summary>
        public class FazendaDTO
        {
            public int IdFazenda
            {
                get;
                set;
            }

            public string Nome
            {
                get;
                set;
            }

            public int IdEmpresa
            {
                get;
                set;
            }
        }

        /// <summary>
        /// The filter and the four lists start as null; callers assign them before reading.
        /// </summary>
        public FiltroDTO Filtro
        {
            get;
            set;
        }

        public List<AnoAgricolaDTO> Anos
        {
            get;
            set;
        }

        public List<SafraDTO> Safras
        {
            get;
            set;
        }

        public List<EmpresaDTO> Empresas
        {
            get;
            set;
        }

        public List<FazendaDTO> Fazendas
        {
            get;
            set;
        }
    }
}
