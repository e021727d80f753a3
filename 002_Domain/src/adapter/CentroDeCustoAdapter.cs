/*
 * Fills cost-centre records from three sources: a CentroDeCustoBO for persistence, a livestock
 * location, and a crop field (Lavoura) with its season, farm, plot, crop and variety. The location
 * and crop overloads only set the fields they can derive. Id, origin and timestamp are left for
 * the caller to fill.
 */
using Domain.bo;
using Domain.dto;
using Domain.entity;
using Domain.proxy;
using Domain.vo;

namespace Domain.adapter
{
    public class CentroDeCustoAdapter : AdapterBase
    {
        public void Adapta (CentroDeCustoBO bo, CentroDeCusto entity)
        {
            entity.Ativo = bo.Ativo;
            entity.Capacidade = bo.Capacidade;
            entity.Id = bo.Id;
            entity.IdItemDeEstoque = bo.IdItemDeEstoque;
            entity.IdOrigem = bo.IdOrigem;
            entity.IdUnidade = bo.IdUnidade;
            entity.IdUnidadeDeMedida = bo.IdUnidadeDeMedida;
            entity.Nome = bo.Nome;
            entity.Origem = bo.Origem;
            entity.Periodo = bo.Periodo;
            entity.QuantidadeProduzida = bo.QuantidadeProduzida;
            entity.Tipo = bo.Tipo;
            this.Copia (bo.TimeStamp, entity.TimeStamp);
        }

        public void Adapta (LocalDePecuariaBO local, CentroDeCustoBO centroDeCusto)
        {
            centroDeCusto.Ativo = local.Ativo;
            // Capacity is explicitly cast to decimal, so the conversion follows C#'s rules for the
            // location's capacity type.
            centroDeCusto.Capacidade = (decimal) local.Capacidade;
            centroDeCusto.IdItemDeEstoque = local.IdItemDeEstoque;
            centroDeCusto.IdUnidadeDeMedida = local.IdUnidadeDeMedidaDaCapacidade;
            centroDeCusto.IdUnidade = local.IdUnidadeDeNegocio;
            centroDeCusto.Nome = local.Nome;
        }

        public void Adapta (Lavoura lavoura, CentroDeCusto centroDeCusto, int idUnidadeDeMedida, 
            AnoAgricolaBO anoAgricola, Fazenda fazenda, Talhao talhao, Cultura cultura, Variedade variedade, 
            string unidadeDeArea)
        {
            // A crop cost centre is always typed "Produtivo". Its active flag comes from the
            // crop's Situacao and its capacity is the crop area.
            centroDeCusto.Ativo = lavoura.Situacao;
            centroDeCusto.IdUnidadeDeMedida = idUnidadeDeMedida;
            centroDeCusto.Capacidade = lavoura.Area;
            centroDeCusto.IdUnidade = fazenda.IdUnidadeDeNegocio;
            centroDeCusto.Tipo = "Produtivo";
            // A null variety leaves just the crop name. For example, crop "Soja" with variety "X"
            // gives "Soja X", and with no variety gives "Soja".
            var culturaEVariedade = variedade == null ? cultura.Nome : string.Format ("{0} {1}", cultura.Nome, variedade.Nome);
            // "#,##0.##" gives group separators and at most two decimals, with separators
            // following the current culture. For example, 1234.5 with unit "ha" gives "1,234.5 ha"
            // under an English culture.
            var area = string.Format ("{0} {1}", lavoura.Area.ToString ("#,##0.##"), unidadeDeArea);
            // The name joins season, plot code and name, crop/variety and area with " - ", for
            // example "<ano> - <talhão> - Soja X - 1,234.5 ha".
            centroDeCusto.Nome = string.Format ("{0} - {1} - {2} - {3}", anoAgricola.AnoFormatado,
                talhao.CodigoENome, culturaEVariedade, area);
        }
    }
}
