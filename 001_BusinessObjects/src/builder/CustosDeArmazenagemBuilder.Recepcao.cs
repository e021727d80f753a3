using System;
using System.Collections.Generic;
using System.Linq;
using Domain.bo;
using Domain.dto;
using Domain.entity;
using Domain.view;

namespace BusinessObjects.builder
{
    public partial class CustosDeArmazenagemBuilder
    {
        /// <summary>
        /// Reception cost of the loads of the item received for storage in the locations: each
        /// load is charged the cost per tonne of the first band of the chosen table whose moisture
        /// is at or above the load's destination moisture (the highest band above the last one),
        /// times its net destination weight in tonnes. The costs are added to the fortnight slot
        /// of the load's entry date, found by the same key string carregaMovimentos uses.
        /// </summary>
        private void calculaCustosDeRecepcao(ParametrosCustosDeArmazenagemDTO parametros, Dictionary<int, CustoDeArmazenagemBO> custosDic)
        {
            var faixas = Db.GetTable<FaixaDeCustoDeRecepcaoEntity>()
                .Where(f => f.IdTabela == parametros.IdTabelaDeCustosDeRecepcao)
                .OrderBy(f => f.Umidade)
                .ToList();
            if (!faixas.Any())
            {
                return;
            }

            var cargas = (from romaneio in Db.GetTable<Romaneio>()
                          join desconto in Db.GetTable<ViewDescontoPorCarga>() on romaneio.Id equals desconto.IdCarga into descontos
                          from desconto in descontos.DefaultIfEmpty()
                          where romaneio.IdItemDeEstoque == parametros.IdItemDeEstoque
                             && romaneio.Finalidade == "ARMAZENAGEM"
                             && romaneio.IdLocalDestino != null
                             && parametros.IdsLocaisDeArmazenagem.Contains(romaneio.IdLocalDestino.Value)
                             && romaneio.DataDaEntrada <= parametros.QuinzenaFinal.DataFinal
                          select new
                          {
                              IdLocal = romaneio.IdLocalDestino.Value,
                              romaneio.DataDaEntrada,
                              Peso = romaneio.PesoLiquidoDestino,
                              Umidade = desconto == null ? 0m : desconto.UmidadeDestino
                          }).ToList();

            foreach (var carga in cargas)
            {
                var faixa = faixas.FirstOrDefault(f => f.Umidade >= carga.Umidade) ?? faixas.Last();
                int quinzena = carga.DataDaEntrada.Day <= 15 ? 1 : 2;
                int hash = (carga.IdLocal.ToString("000") + parametros.IdItemDeEstoque.ToString("00000") + carga.DataDaEntrada.Year.ToString("0000") + carga.DataDaEntrada.Month.ToString("00") + quinzena.ToString("0")).GetHashCode();
                if (custosDic.ContainsKey(hash))
                {
                    custosDic[hash].CustoRecepcao += Decimal.Round(carga.Peso / 1000m * faixa.CustoPorTonelada, 2);
                }
            }
        }
    }
}
