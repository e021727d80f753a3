/*
 * Wraps one FazendaDTO for editing, and declares EmpresaDTO and UnidadeDTO as id-and-name pairs
 * shaped like its IdEmpresa and IdUnidade fields.
 */
using System;

namespace Domain.dto
{
    public class EditaFazendaDTO
    {
        /// <summary>
        /// Null until assigned, because the wrapper has no constructor.
        /// </summary>
        public FazendaDTO Fazenda { get; set; }

        public class FazendaDTO
        {
            public int IdFazenda { get; set; }
            public int IdEmpresa { get; set; }
            public int IdUnidade { get; set; }
            public String Nome { get; set; }
            public Boolean IsAtiva { get; set; }
            public String InscricaoEstadual { get; set; }
        }

        public class EmpresaDTO
        {
            public int IdEmpresa { get; set; }
            public String Nome { get; set; }
        }

        public class UnidadeDTO
        {
            public int IdUnidade { get; set; }
            public String Nome { get; set; }
        }
    }
}
