/*
 * Copies a stock item business object field by field into its entity. This covers the code and
 * GTIN, the group, unit, type and crop links, lot control, the weighing flags and the freight
 * discount reference price. Both row versions are then passed to the base-class Copia. Nothing is
 * converted; each value is assigned as it stands.
 */
using Domain.entity;
using Domain.bo;

namespace Domain.adapter
{
    public class ItemDeEstoqueAdapter : AdapterBase
    {
        public void Adapta(ItemDeEstoqueBO bo, ItemDeEstoque entity)
        {
            entity.Aplicacao = bo.Aplicacao;
            entity.Ativo = bo.Ativo;
            entity.Codigo = bo.Codigo;
            entity.DeduzirDescontos = bo.DeduzirDescontos;
            entity.ExigeRequisicao = bo.ExigeRequisicao;
            entity.GTIN = bo.GTIN;
            entity.Id = bo.Id;
            entity.IdCultura = bo.IdCultura;
            entity.IdGrupo = bo.IdGrupo;
            entity.IdUnidade = bo.IdUnidade;
            entity.Nome = bo.Nome;
            entity.ReferenciaAlternativa = bo.ReferenciaAlternativa;
            entity.IdTipo = bo.IdTipo;
            entity.ControlarEstoquePorLote = bo.ControlarEstoquePorLote;
            entity.PesagemHabilitada = bo.PesagemHabilitada;
            entity.PesagemObrigatoria = bo.PesagemObrigatoria;
            entity.PrecoReferenciaDescontoFrete = bo.PrecoReferenciaDescontoFrete;
            Copia(bo.TimeStamp, entity.TimeStamp);
        }
    }
}
