/*
 * Holds the data for editing one tax scenario: a CenarioDTO with IdFazenda, IdCultura, IdLavoura
 * and a ReceitaBruta amount, alongside lists of FazendaDTO and CulturaDTO. Each FazendaDTO carries
 * its own LavouraDTO list, so fazendas form a tree over lavouras while culturas stay a flat list.
 * Every class is a plain getter/setter holder with no validation or logic. The lists stay null
 * until a caller assigns them.
 */
using System.Collections.Generic;

namespace Domain.dto
{
    public class EditaCenarioDeImpostoDTO
    {
        /// <summary>
        /// The scenario being edited; it is null until assigned, because no constructor creates it.
        /// </summary>
        private CenarioDTO cenario;
        public CenarioDTO Cenario { get { return cenario; } set { cenario = value; } }

        private List<FazendaDTO> fazendas;
        public List<FazendaDTO> Fazendas { get { return fazendas; } set { fazendas = value; } }

        private List<CulturaDTO> culturas;
        public List<CulturaDTO> Culturas { get { return culturas; } set { culturas = value; } }

        public class CenarioDTO
        {
            private int idFazenda;
            public int IdFazenda { get { return idFazenda; } set { idFazenda = value; } }

            private int idCultura;
            public int IdCultura { get { return idCultura; } set { idCultura = value; } }

            private int idLavoura;
            public int IdLavoura { get { return idLavoura; } set { idLavoura = value; } }

            /// <summary>
            /// Plain decimal with no range check, so zero and negative amounts are kept exactly as
            /// given.
            /// </summary>
            private decimal receitaBruta;
            public decimal ReceitaBruta { get { return receitaBruta; } set { receitaBruta = value; } }
        }

        public class FazendaDTO
        {
            private int idFazenda;
            public int IdFazenda { get { return idFazenda; } set { idFazenda = value; } }

            private string nome;
            public string Nome { get { return nome; } set { nome = value; } }

            private decimal receitaBruta;
            public decimal ReceitaBruta { get { return receitaBruta; } set { receitaBruta = value; } }

            /// <summary>
            /// Nested per fazenda; no code here checks that each LavouraDTO.IdFazenda equals the
            /// IdFazenda of the fazenda that holds it.
            /// </summary>
            private List<LavouraDTO> lavouras;
            public List<LavouraDTO> Lavouras { get { return lavouras; } set { lavouras = value; } }
        }

        public class CulturaDTO
        {
            private int idCultura;
            public int IdCultura { get { return idCultura; } set { idCultura = value; } }

            private string nome;
            public string Nome { get { return nome; } set { nome = value; } }
        }

        public class LavouraDTO
        {
            private int idLavoura;
            public int IdLavoura { get { return idLavoura; } set { idLavoura = value; } }

            private int idFazenda;
            public int IdFazenda { get { return idFazenda; } set { idFazenda = value; } }

            private int idCultura;
            public int IdCultura { get { return idCultura; } set { idCultura = value; } }

            private decimal receita;
            public decimal Receita { get { return receita; } set { receita = value; } }
        }
    }
}
