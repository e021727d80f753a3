/*
 * Starts a technical-loss entry dated today, with an empty item list, tied to the given
 * agricultural year. A null year gives IdAnoAgricola 0.
 */
namespace Domain.factory
{
    using Domain.bo;
    using Domain.dto;
    using System;
    using System.Runtime.CompilerServices;

    public class QuebraTecnicaFactory
    {

        public LancamentoDeQuebrasTecnicasDTO CriaLancamento(AnoAgricolaBO anoAgricola)
        {
            return new LancamentoDeQuebrasTecnicasDTO() {
                Itens = new System.Collections.Generic.List<LancamentoDeQuebrasTecnicasDTO.Item>(),
                Data = DateTime.Today,
                IdAnoAgricola = (anoAgricola == null) ? 0 : anoAgricola.Id
            }; 
        }
    }
}
