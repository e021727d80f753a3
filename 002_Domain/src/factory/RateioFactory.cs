/*
 * Builds an allocation (RateioBO) dated today. Each Detalhe becomes an origin holding its account
 * and the balance to allocate. Cost centres and then service contracts become destinations.
 */
using Domain.bo;
using static Domain.bo.RelatorioDeRateio;
using Domain.entity;
using Domain.proxy;
using System;
using System.Collections.Generic;

namespace Domain.factory
{
    public class RateioFactory
    {
        public RateioBO CriaRateio(int idAnoAgricola, int idEmpresa, int idCentroDeCustos, int? idUnidadeDeNegocio, 
            IEnumerable<CentroDeCusto> centrosDeCustosDestino, IEnumerable<ContratoDeServicosProxy> contratosDestino, IEnumerable<Detalhe> detalhes)
        {
            RateioBO rateio = new RateioBO();
            rateio.DataDeReferencia = DateTime.Today;
            rateio.IdAnoAgricola = idAnoAgricola;
            rateio.IdEmpresa = idEmpresa;
            rateio.IdCentroDeCustos = idCentroDeCustos;
            rateio.IdUnidadeDeNegocio = idUnidadeDeNegocio;

            rateio.Origens = new List<RateioBO.Origem>();
            // Origins are added in the order of detalhes, one per item.
            foreach (var detalhe in detalhes)
            {
                rateio.Origens.Add(criaOrigem(detalhe));
            }

            // Cost-centre destinations come first and contract destinations after them, all in the
            // same list and told apart only by TipoDeDestino.
            rateio.Destinos = new List<RateioBO.Destino>();
            foreach (var centroDeCusto in centrosDeCustosDestino)
            {
                rateio.Destinos.Add(criaDestino(centroDeCusto));
            }

            foreach (var contrato in contratosDestino)
            {
                rateio.Destinos.Add(criaDestino(contrato));
            }

            return rateio;
        }

        private RateioBO.Origem criaOrigem(Detalhe detalhe)
        {
            RateioBO.Origem origem = new RateioBO.Origem();
            origem.IdContaContabil = detalhe.IdConta;
            origem.ValorARatear = detalhe.SaldoARatear;
            return origem;
        }

        /// <summary>
        /// Marks a cost-centre destination with TipoDeDestino 1 and copies its id and unit.
        /// </summary>
        private RateioBO.Destino criaDestino(CentroDeCusto centroDeCustos)
        {
            RateioBO.Destino destino = new RateioBO.Destino();
            destino.IdDestino = centroDeCustos.Id;
            destino.IdUnidadeDeNegocio = centroDeCustos.IdUnidade;
            destino.TipoDeDestino = 1;
            return destino;
        }

        /// <summary>
        /// Marks a contract destination with TipoDeDestino 2, the value that separates it from cost
        /// centres in the shared list.
        /// </summary>
        private RateioBO.Destino criaDestino(ContratoDeServicosProxy contrato)
        {
            RateioBO.Destino destino = new RateioBO.Destino();
            destino.IdDestino = contrato.Id;
            destino.IdUnidadeDeNegocio = contrato.IdUnidadeDeNegocio;
            destino.TipoDeDestino = 2;
            return destino;
        }
    }
}
