/*
 * Copies the crop-field edit DTO onto an existing Lavoura entity, renaming some fields along the
 * way. Ordem becomes OrdemDePlantio, Coeficiente becomes CoeficienteDeAjuste, and Sementes and
 * SementesTotal become the unit and total seed quantities. Id and timestamp are not touched, so
 * the entity keeps its identity.
 */
using Domain.bo;
using Domain.dto;
using Domain.entity;
using Domain.proxy;
using Domain.vo;

namespace Domain.adapter
{
    public class LavouraAdapter : AdapterBase
    {
        public void Adapta (EditaLavouraDTO.LavouraDTO dto, Lavoura entity)
        {
            entity.IdAnoAgricola = dto.IdAnoAgricola;
            entity.Safra = dto.Safra;
            entity.DataDePlantioInicial = dto.DataDePlantioInicial;
            entity.DataDePlantioFinal = dto.DataDePlantioFinal;
            entity.DataMedia = dto.DataMedia;
            entity.IdFazenda = dto.IdFazenda;
            entity.IdTalhao = dto.IdTalhao;
            entity.Area = dto.Area;
            entity.OrdemDePlantio = dto.Ordem;
            entity.TipoDeCultura = dto.TipoDeCultura;
            entity.IdCultura = dto.IdCultura;
            // A variety id of zero or below is stored as null, meaning no variety. For example, 0
            // gives null and 7 gives 7.
            entity.IdVariedade = dto.IdVariedade > 0 ? entity.IdVariedade = dto.IdVariedade : (int?) null;
            entity.Populacao = dto.Populacao;
            entity.Pms = dto.Pms;
            entity.Germinacao = dto.Germinacao;
            entity.CoeficienteDeAjuste = dto.Coeficiente;
            entity.Produtividade = dto.Produtividade;
            entity.QuantidadeUnitariaDeSementes = dto.Sementes;
            entity.QuantidadeTotalDeSementes = dto.SementesTotal;
            entity.IdEmpresa = dto.IdEmpresa;
            entity.Situacao = dto.Situacao;
            entity.PercentagemColhida = dto.PercentagemColhida;
        }
    }
}
