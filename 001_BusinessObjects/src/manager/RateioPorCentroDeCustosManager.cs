/*
 * Splits an amount from an origin cost center across destination cost centers and hands the result
 * to accounting. Salva builds one credit for the full value on the origin center, then one debit
 * per destination center sized by the chosen method. It moves any rounding remainder onto the last
 * debit and passes everything to LancamentoContabilManager.Contabiliza. The input object is
 * changed in place: its year id may be filled in, and its Partidas list is replaced.
 */
using System.Collections.Generic;
using System.Linq;
using BusinessObjects.dao;
using BusinessObjects.repository;
using Domain.dto;
using Domain.entity;
using System;

namespace BusinessObjects.manager
{
    public class RateioPorCentroDeCustosManager
    {
        public void Salva(ParametrosParaRateio rateio)
        {
            // A zero year id is resolved from the reference date, creating the year if needed. In
            // that case DataReferencia must have a value.
            if (rateio.IdAnoAgricola == 0)
            {
                rateio.IdAnoAgricola = new AnoAgricolaRepository().ConsultaOuCriaAno(rateio.DataReferencia.Value).Id;
            }

            rateio.Partidas = new List<PartidaContabil>();

            var partida = new PartidaContabil();
            var centroCustoDeOrigem = new CentroDeCustoDAO().Consulta(rateio.IdCentroDeCustoDeOrigem);

            partida.Id = 0;
            partida.IdCentroDeCusto = rateio.IdCentroDeCustoDeOrigem;
            partida.IdClienteFornecedor = 0;
            partida.IdContaContabil = rateio.ContaDeOrigem.Id;
            partida.IdUnidadeDeNegocio = centroCustoDeOrigem.IdUnidade;
            partida.Natureza = "CREDITO";
            partida.Quantidade = 0;
            partida.Valor = rateio.Valor;
            rateio.Partidas.Add(partida);

            var centrosDeCustos = new CentroDeCustoDAO().Lista(rateio.IdsCentrosDeCustosDeDestino);
            foreach (var centroDeCusto in centrosDeCustos)
            {
                // Under the percentage method, a center with no entry in Percentagens, or with a
                // zero percentage, gets no debit.
                if (rateio.Metodo == "Percentagem")
                {
                    if (!rateio.Percentagens.ContainsKey(centroDeCusto.Id)) continue;
                    centroDeCusto.PercentagemParaRateio = rateio.Percentagens[centroDeCusto.Id];

                    if (centroDeCusto.PercentagemParaRateio == 0) continue;
                }

                partida = new PartidaContabil();
                partida.Id = 0;
                partida.IdCentroDeCusto = centroDeCusto.Id;
                partida.IdClienteFornecedor = 0;
                partida.IdContaContabil = rateio.ContaDeOrigem.Id;
                partida.IdUnidadeDeNegocio = centroDeCusto.IdUnidade;
                partida.Natureza = "DEBITO";
                partida.Quantidade = 0;

                // Capacidade and Produção multiply the unit value by the center's figure, which
                // must then have a value. Any other method takes a percentage of the total: Valor
                // 1000 at 33.33 gives 333.30.
                switch (rateio.Metodo)
                {
                    case "Capacidade":
                        partida.Valor = Math.Round(rateio.ValorUnitario * centroDeCusto.Capacidade.Value, 2);
                        break;
                    case "Produção":
                        partida.Valor = Math.Round(rateio.ValorUnitario * centroDeCusto.QuantidadeProduzida.Value, 2);
                        break;
                    default:
                        partida.Valor = Math.Round(rateio.Valor * centroDeCusto.PercentagemParaRateio / 100, 2);
                        break;
                }

                rateio.Partidas.Add(partida);
            }
            {
                var debitosTotal = rateio.Partidas.Where(p => p.Natureza == "DEBITO").Select(p => p.Valor).Sum();
                var diferenca = rateio.Valor - debitosTotal;

                // The credit is added first, so whenever a debit exists, Last() below is a debit.
                if (!rateio.Partidas.Any(p => p.Natureza == "DEBITO"))
                    throw new Exception("Nenhum centro de custo de destino recebeu valor do rateio!");

                // Rounding can leave the debits short of the total or over it. Three centers at
                // 33.33% of 1000 sum to 999.90, so the last debit gets +0.10 and credits equal
                // debits.
                if (diferenca != 0)
                {
                    rateio.Partidas.Last().Valor += diferenca;
                }

                new LancamentoContabilManager().Contabiliza(rateio);
            }
        }
    }
}
