/*
 * Carries an agricultural budget sheet for one version as a flat list of rows, together with the
 * area and production unit names it is expressed in. Each row is either a group line or an account
 * line: a row whose IdConta is 0 counts as a group. The GRUPO_* constants hold the group key
 * strings.
 */
using System.Collections.Generic;
using Domain.type;

namespace Domain.dto
{
    public class PlanilhaDeOrcamentoAgricolaDTO
    {
        public const string GRUPO_RECEITA_BRUTA = "GRUPO_RECEITA_BRUTA";
        public const string GRUPO_IMPOSTOS = "GRUPO_IMPOSTOS";
        public const string GRUPO_RECEITA_LIQUIDA = "GRUPO_RECEITA_LIQUIDA";
        public const string GRUPO_CUSTOS_VARIAVEIS = "GRUPO_CUSTOS_VARIAVEIS";
        public const string GRUPO_MARGEM_CONTRIBUICAO = "GRUPO_MARGEM_CONTRINBUICAO";
        public const string GRUPO_CUSTOS_FIXOS = "GRUPO_CUSTOS_FIXOS";
        public const string GRUPO_RESULTADO_OPERACIONAL = "GRUPO_RESULTADO_OPERACIONAL";

        public int IdVersao { get; set; }
        public string UnidadeDeArea { get; set; }
        public string UnidadeDeProducao { get; set; }

        public List<ItemDTO> Itens { get; set; }

        public class ItemDTO
        {
            private int idConta;

            public string Grupo { get; set; }
            public int IdConta
            {
                get { return idConta; }
                set { idConta = value; }
            }
            public string TipoDeCustoVariavel { get; set; }
            public string Descricao { get; set; }
            public decimal Valor { get; set; }
            public decimal ValorPorUnidade { get; set; }
            public decimal ValorProduzido { get; set; }
            public decimal PercSobreReceita { get; set; }

            /// <summary>
            /// This is true for the default IdConta of 0, so any row built without an account is
            /// treated as a group line.
            /// </summary>
            public bool IsGrupo
            {
                get
                {
                    return this.idConta == 0;
                }
            }
        }
    }
}
