/*
 * Converts between a supplier's unit mapping and the system unit of measure. One direction yields
 * a UnidadeDeMedidaBO from a mapping item; the other builds a mapping item that pairs a supplier's
 * own abbreviation with a system unit.
 */
namespace Domain.factory
{
    using Domain.bo;
    using Domain.dto;

    public class UnidadeDeMedidaFactory
    {
        /// <summary>
        /// Only the id and the system abbreviation are copied. The supplier's original abbreviation
        /// is dropped.
        /// </summary>
        public UnidadeDeMedidaBO CriaUnidade(UnidadesDeMedidaDeFornecedorDTO.Item unidadeDoFornecedor)
        {
            return new UnidadeDeMedidaBO
            {
                Id = unidadeDoFornecedor.IdUnidade,
                Abreviatura = unidadeDoFornecedor.Abreviatura
            };
        }

        /// <summary>
        /// abreviaturaOriginal keeps the supplier's own text, while Abreviatura takes the system
        /// unit's.
        /// </summary>
        public UnidadesDeMedidaDeFornecedorDTO.Item CriaUnidade(int idFornecedor, string abreviaturaOriginal, UnidadeDeMedidaBO unidade)
        {
            return new UnidadesDeMedidaDeFornecedorDTO.Item()
            {
                IdFornecedor = idFornecedor,
                IdUnidade = unidade.Id,
                AbreviaturaOriginal=abreviaturaOriginal,
                Abreviatura = unidade.Abreviatura
            };
        }
    }
}
