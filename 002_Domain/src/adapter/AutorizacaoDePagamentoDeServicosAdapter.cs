/*
 * Copies a service payment authorization BO field by field into its entity: company, supplier,
 * business unit, billing form, instalment count, service type, notes and authorized value. It then
 * passes both timestamps to the base class's Copia.
 */
using Domain.bo;
using Domain.dto;
using Domain.entity;
using Domain.proxy;
using Domain.vo;

namespace Domain.adapter
{
    public class AutorizacaoDePagamentoDeServicosAdapter : AdapterBase
    {
        public void Adapta (AutorizacaoDePagamentoDeServicosBO bo, AutorizacaoDePagamentoDeServicos entity)
        {
            entity.Data = bo.Data;
            entity.FormaDeCobranca = bo.FormaDeCobranca;
            entity.Id = bo.Id;
            entity.IdEmpresa = bo.IdEmpresa;
            entity.IdFornecedor = bo.IdFornecedor;
            entity.IdUnidadeDeNegocio = bo.IdUnidadeDeNegocio;
            entity.NumeroDeParcelas = bo.NumeroDeParcelas;
            entity.Observacoes = bo.Observacoes;
            entity.TipoDeServico = bo.TipoDeServico;
            entity.ValorAutorizado = bo.ValorAutorizado;
            this.Copia (bo.TimeStamp, entity.TimeStamp);
        }
    }
}
