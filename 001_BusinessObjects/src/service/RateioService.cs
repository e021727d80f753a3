/*
 * Creates one LancamentoContabilBO for each origin of the RateioBO through
 * LancamentoContabilFactory and saves the whole list in one repository call. With no Origens, an
 * empty list is saved.
 */
using System.Collections.Generic;
using BusinessObjects.repository;
using Domain.bo;
using Domain.factory;

namespace BusinessObjects.service
{
    public class RateioService
    {
        public void ExecutaRateio(RateioBO rateio)
        {
            List<LancamentoContabilBO> listaLancamento = new List<LancamentoContabilBO>();
            // The year found or created for DataDeReferencia is stored on rateio before any Cria
            // call, each of which receives this rateio.
            rateio.IdAnoAgricola = new AnoAgricolaRepository().ConsultaOuCriaAno(rateio.DataDeReferencia).Id;
            var lancamentoContabilFactory = new LancamentoContabilFactory();

            foreach (RateioBO.Origem origem in rateio.Origens)
            {
                LancamentoContabilBO lancamento = lancamentoContabilFactory.Cria(rateio, origem);

                listaLancamento.Add(lancamento);
            }

            new LancamentoContabilRepository().Salva(listaLancamento);
        }
    }
}
