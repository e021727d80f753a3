/*
 * Maps a fixed-asset item BO to two targets. The lightweight proxy carries only identification,
 * category, farm, make, model, work unit, active flag and fuel use. The full entity carries every
 * acquisition, depreciation, accounting and vehicle-registration field, plus the timestamp.
 */
using Domain.bo;
using Domain.dto;
using Domain.entity;
using Domain.proxy;
using Domain.vo;

namespace Domain.adapter
{
    public class ItemDeImobilizadoAdapter : AdapterBase
    {
        /// <summary>
        /// Sets ten fields only. No timestamp, monetary value or depreciation setting reaches the
        /// proxy.
        /// </summary>
        public void Adapta (ItemDeImobilizadoBO bo, ItemDeImobilizadoProxy proxy)
        {
            proxy.Ativo = bo.Ativo;
            proxy.CodigoDeFrota = bo.CodigoDeFrota;
            proxy.Descricao = bo.Descricao;
            proxy.Id = bo.Id;
            proxy.IdCategoria = bo.IdCategoria;
            proxy.IdFazenda = bo.IdFazenda;
            proxy.Marca = bo.Marca;
            proxy.Modelo = bo.Modelo;
            proxy.UnidadeDeTrabalho = bo.UnidadeDeTrabalho;
            proxy.ConsomeCombustivel = bo.ConsomeCombustivel;
        }

        /// <summary>
        /// Every field is assigned explicitly. A field added to both BO and entity needs its own
        /// line here, or the entity keeps its previous value without any error.
        /// </summary>
        public void Adapta (ItemDeImobilizadoBO bo, ItemDeImobilizado entity)
        {
            entity.Adquirido = bo.Adquirido;
            entity.AnoDeFabricacao = bo.AnoDeFabricacao;
            entity.Ativo = bo.Ativo;
            entity.Capacidade = bo.Capacidade;
            entity.Chassi = bo.Chassi;
            entity.Codigo = bo.Codigo;
            entity.CodigoDeFrota = bo.CodigoDeFrota;
            entity.ConsomeCombustivel = bo.ConsomeCombustivel;
            entity.Cor = bo.Cor;
            entity.CpfCnpj = bo.CpfCnpj;
            entity.DataDeAquisicao = bo.DataDeAquisicao;
            entity.DataDaReforma = bo.DataDaReforma;
            entity.Descricao = bo.Descricao;
            // Depreciation frequency, residual-value rate and useful life sit alongside the
            // separate depreciation cost centre and ledger account. Changing one of these mappings
            // usually means checking the others.
            entity.FrequenciaDeDepreciacao = bo.FrequenciaDeDepreciacao;
            entity.Id = bo.Id;
            entity.IdCategoria = bo.IdCategoria;
            entity.IdCentroDeCustoDepreciacao = bo.IdCentroDeCustoDepreciacao;
            entity.IdContaContabil = bo.IdContaContabil;
            entity.IdContaContabilDepreciacao = bo.IdContaContabilDepreciacao;
            entity.IdEmpresa = bo.IdEmpresa;
            entity.IdFazenda = bo.IdFazenda;
            entity.IdItemPrincipal = bo.IdItemPrincipal;
            entity.IdUnidadeDeMedida = bo.IdUnidadeDeMedida;
            entity.IdUnidadeDeNegocio = bo.IdUnidadeDeNegocio;
            entity.Localizacao = bo.Localizacao;
            entity.Marca = bo.Marca;
            entity.Modelo = bo.Modelo;
            entity.NumeroDeSerie = bo.NumeroDeSerie;
            entity.Observacoes = bo.Observacoes;
            entity.Placa = bo.Placa;
            entity.Potencia = bo.Potencia;
            entity.Quantidade = bo.Quantidade;
            entity.Renavam = bo.Renavam;
            entity.TaxaDeValorResidual = bo.TaxaDeValorResidual;
            entity.TipoDeUso = bo.TipoDeUso;
            entity.UnidadeDeTrabalho = bo.UnidadeDeTrabalho;
            entity.ValorAtual = bo.ValorAtual;
            entity.ValorDeAquisicao = bo.ValorDeAquisicao;
            entity.ValorDeMercado = bo.ValorDeMercado;
            entity.VidaUtil = bo.VidaUtil;
            // The timestamp goes through the base class's Copia after all plain fields are set.
            this.Copia (bo.TimeStamp, entity.TimeStamp);
        }
    }
}
