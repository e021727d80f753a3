/*
 * Declares a WCF contract for fuel fills (listed by date range and user, read, saved and deleted
 * by id) and a fuel consumption list over a date range.
 */
using System;
using System.Collections.Generic;
using System.ServiceModel;
using Domain.dto;
using Domain.entity;
using Domain.proxy;

namespace SelleZaDataServices.services
{
    [ServiceContract]
    public interface IFrotaService
    {
        /// <summary>
        /// IEnumerable results are serialized as a collection on the wire, so the client receives
        /// fully built data, not a lazy sequence.
        /// </summary>
        [OperationContract]
        IEnumerable<AbastecimentoDeCombustivelProxy> ListaAbastecimentosDeCombustivel(string sessionId, DateTime dataInicial, DateTime dataFinal, int idUsuario);

        [OperationContract]
        AbastecimentoDeCombustivel ConsultaAbastecimentoDeCombustivel(string sessionId, int idAbastecimento);

        [OperationContract]
        AbastecimentoDeCombustivel SalvaAbastecimentoDeCombustivel(string sessionId, AbastecimentoDeCombustivel abastecimento);

        [OperationContract]
        void ExcluiAbastecimentoDeCombustivel(string sessionId, int idAbastecimento);

        [OperationContract]
        IEnumerable<ConsumoDeCombustivelDTO> ListaConsumosDeCombustivel(string sessionId, DateTime dataInicial, DateTime dataFinal);
    }
}
