/*
 * Lists and stores the measurement units a supplier uses, each mapped to one internal
 * UnidadeDeMedida. The private query joins supplier unit rows to the units, so callers see both
 * the supplier's own abbreviation and the internal one. ListaUnidades filters that query by
 * supplier, and SalvaUnidade adds new rows.
 */
using System.Linq;
using Domain.bo;
using Domain.dto;
using Domain.entity;
using Domain.adapter;
using Domain.interfaces;

namespace BusinessObjects.repository
{
    public class UnidadeDeMedidaDeFornecedorRepository : RepositoryBase
    {
        private IQueryable<UnidadesDeMedidaDeFornecedorDTO.Item> queryUnidadesDeMedidaDeFornecedorDTOItem
        {
            get
            {
                // Inner join: a supplier unit whose IdUnidade matches no UnidadeDeMedida is left
                // out of every listing.
                return from unidadeDoFornecedor in Db.GetTable<UnidadeDeMedidaDeFornecedorEntity>()
                       join unidade in Db.GetTable<UnidadeDeMedida>() on unidadeDoFornecedor.IdUnidade equals unidade.Id
                       select new UnidadesDeMedidaDeFornecedorDTO.Item
                       {
                           AbreviaturaOriginal = unidadeDoFornecedor.Abreviatura,
                           Abreviatura = unidade.Abreviatura,
                           IdUnidade = unidadeDoFornecedor.IdUnidade,
                           IdFornecedor = unidadeDoFornecedor.IdFornecedor
                       };
            }
        }

		public UnidadesDeMedidaDeFornecedorDTO ListaUnidades(int idFornecedor)
		{
			// A supplier with no units still gets a DTO, with an empty Itens list.
			return new UnidadesDeMedidaDeFornecedorDTO
			{
				IdFornecedor = idFornecedor,
                Itens = queryUnidadesDeMedidaDeFornecedorDTOItem.Where(u => u.IdFornecedor == idFornecedor).ToList()                        
			};
		}

        /// <summary>
        /// Always inserts and submits at once; it never updates an existing mapping.
        /// </summary>
        public void SalvaUnidade(UnidadesDeMedidaDeFornecedorDTO.Item unidade)
        {
            UnidadeDeMedidaDeFornecedorEntity novaUnidadeDeFornecedor = new UnidadeDeMedidaDeFornecedorEntity();
            new UnidadeDeMedidaDeFornecedorAdapter().Adapta(unidade, novaUnidadeDeFornecedor);

            Db.GetTable<UnidadeDeMedidaDeFornecedorEntity>().InsertOnSubmit(novaUnidadeDeFornecedor);

            Db.SubmitChanges();
        }
    }
}
