/*
 * Describes a grid as Colunas entries, each with an Index, and Itens rows whose Coeficientes and
 * Areas lists hold nullable decimals.
 */
using System;
using System.Collections.Generic;

namespace Domain.dto
{
    public class InsumosDoOrcamentoDTO
    {
        public class ColunaDTO
        {
            public int Index { get; set; }
            public int IdItemDeEstoque { get; set; }
            public int IdTalhao { get; set; }
            public String Descricao { get; set; }
        }

        public class LinhaDTO
        {
            public bool IsSelected { get; set; }
            public int IdItemDeEstoque { get; set; }
            public string NomeDoItemDeEstoque { get; set; }
            public String Unidade { get; set; }
            public int IdGrupoDeEstoque { get; set; }
            /// <summary>
            /// Nothing in these classes keeps Coeficientes, Areas and Colunas the same length or
            /// links list positions to ColunaDTO.Index; producers and consumers must agree on it.
            /// </summary>
            public List<decimal?> Coeficientes { get; set; }
            public List<decimal?> Areas { get; set; }
        }
        public List<ColunaDTO> Colunas { get; set; }
        public List<LinhaDTO> Itens { get; set; }
    }
}
