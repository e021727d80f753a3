/*
 * Maps a processing business object to its proxy and entity, and each of its output products to a
 * product entity. In the business object the raw-material fields carry their own names; the proxy
 * receives them under generic item names. Only the two entity overloads touch TimeStamp.
 */
namespace Domain.adapter
{
    using Domain.bo;
    using Domain.entity;
    using Domain.proxy;
    public class BeneficiamentoAdapter : AdapterBase
    {
        /// <summary>
        /// The raw material is presented as the proxy's item, location, lot and quantity, together
        /// with its display names and unit abbreviation.
        /// </summary>
        public void Adapta(BeneficiamentoBO bo, BeneficiamentoProxy proxy)
        {
            proxy.Data = bo.Data;
            proxy.Id = bo.Id;
            proxy.IdItemDeEstoque = bo.IdMateriaPrima;
            proxy.IdLocalDeArmazenagem = bo.IdLocalDeArmazenagemDaMateriaPrima;
            proxy.NumeroDoLote = bo.NumeroDoLoteDeMateriaPrima;
            proxy.Quantidade = bo.QuantidadeDeMateriaPrima;
            proxy.NomeDoItemDeEstoque = bo.NomeDaMateriaPrima;
            proxy.NomeDoLocalDeArmazenagem = bo.NomeDoLocalDeArmazenagemDaMateriaPrima;
            proxy.AbreviaturaDaUnidadeDeMedida = bo.AbreviaturaDaUnidadeDeMedidaDaMateriaPrima;
        }

        /// <summary>
        /// The entity receives only ids, lot, quantity and date, not the display names.
        /// </summary>
        public void Adapta(BeneficiamentoBO bo, Beneficiamento entity)
        {
            entity.Data = bo.Data;
            entity.Id = bo.Id;
            entity.IdLocalDeArmazenagemDaMateriaPrima = bo.IdLocalDeArmazenagemDaMateriaPrima;
            entity.IdMateriaPrima = bo.IdMateriaPrima;
            entity.NumeroDoLoteDeMateriaPrima = bo.NumeroDoLoteDeMateriaPrima;
            entity.QuantidadeDeMateriaPrima = bo.QuantidadeDeMateriaPrima;
            this.Copia(bo.TimeStamp, entity.TimeStamp);
        }

        /// <summary>
        /// The parent id comes from the idBeneficiamento parameter, not from the product, so the
        /// caller decides which processing record the product belongs to.
        /// </summary>
        public void Adapta(int idBeneficiamento, BeneficiamentoBO.Produto bo, ProdutoDeBeneficiamento entity)
        {
            entity.Id = bo.Id;
            entity.IdBeneficiamento = idBeneficiamento;
            entity.IdItemDeEstoque = bo.IdItemDeEstoque;
            entity.IdLocalDeArmazenagem = bo.IdLocalDeArmazenagem;
            entity.NumeroDoLote = bo.NumeroDoLote;
            entity.Quantidade = bo.Quantidade;
            entity.QuantidadeEmUnidadesBasicas = bo.QuantidadeEmUnidadesBasicas;
            entity.Rendimento = bo.Rendimento;
            this.Copia(bo.TimeStamp, entity.TimeStamp);
        }
    }
}
