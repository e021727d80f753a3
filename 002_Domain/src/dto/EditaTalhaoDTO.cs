/*
 * Holds the values for editing one talhao record: a nested TalhaoDTO with the record's ids, code,
 * name, area and clay content, plus a separate UnidadeDeArea string. Every property only stores
 * and returns its field, with no checks or conversion.
 */
namespace Domain.dto
{
    public class EditaTalhaoDTO
    {
        /// <summary>
        /// Plain holder: nothing here checks that the ids point to existing records or that
        /// AreaUtil is positive.
        /// </summary>
        public class TalhaoDTO
        {
            private int idTalhao;
            private int idFazenda;
            private int idAnoAgricola;
            private string codigo;
            private string nome;
            private decimal areaUtil;
            /// <summary>
            /// Nullable, so "no value" (null) stays distinct from a real value of 0.
            /// </summary>
            private int? teorDeArgila;

            public int IdTalhao
            {
                get { return this.idTalhao; }
                set { this.idTalhao = value; }
            }

            public int IdFazenda
            {
                get { return this.idFazenda; }
                set { this.idFazenda = value; }
            }

            public int IdAnoAgricola
            {
                get { return this.idAnoAgricola; }
                set { this.idAnoAgricola = value; }
            }

            public string Codigo
            {
                get { return this.codigo; }
                set { this.codigo = value; }
            }

            public string Nome
            {
                get { return this.nome; }
                set { this.nome = value; }
            }

            public decimal AreaUtil
            {
                get { return this.areaUtil; }
                set { this.areaUtil = value; }
            }

            public int? TeorDeArgila
            {
                get { return this.teorDeArgila; }
                set { this.teorDeArgila = value; }
            }
        }

        /// <summary>
        /// Null until a caller assigns a TalhaoDTO, so Talhao.Nome and similar accesses need that
        /// assignment first.
        /// </summary>
        private TalhaoDTO talhao;
        public TalhaoDTO Talhao
        {
            get { return this.talhao; }
            set { this.talhao = value; }
        }

        /// <summary>
        /// A free-form string kept next to Talhao; AreaUtil is never converted by it here.
        /// </summary>
        private string unidadeDeArea;
        public string UnidadeDeArea
        {
            get { return this.unidadeDeArea; }
            set { this.unidadeDeArea = value; }
        }
    }
}
