/*
 * Plain container that groups DepreciacaoBO items with the GenericoVO and ContaContabilVO lists
 * for companies, categories, business units, ledger accounts and cost centres.
 */
using System.Collections.Generic;
using Domain.bo;
using Domain.vo;

namespace Domain.dto
{
    public class DepreciacoesDTO
    {
        public List<DepreciacaoBO> Itens { get; set; }
        public List<GenericoVO> Empresas { get; set; }
        public List<GenericoVO> Categorias { get; set; }
        public List<GenericoVO> UnidadesDeNegocio { get; set; }
        public List<ContaContabilVO> ContasContabeis { get; set; }
        public List<GenericoVO> CentrosDeCustos { get; set; }
    }
}
