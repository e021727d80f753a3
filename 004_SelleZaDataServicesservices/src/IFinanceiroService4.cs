/*
 * Exposes one WCF operation as an HTTP POST endpoint that takes and returns JSON.
 */
using System;
using System.Collections.Generic;
using System.ServiceModel;
using System.ServiceModel.Web;
using Domain.dto;

namespace SelleZaDataServices.services
{
    [ServiceContract]
    public interface IFinanceiroService4
    {
        /// <summary>
        /// Bare style makes the POST body the raw JSON array, e.g. [1, 2], with no wrapper named
        /// after the parameter; unlike the other contracts this operation has no sessionId.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "POST", UriTemplate = "/Relatorios/SaldosPorFornecedor/Lista", RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json, BodyStyle = WebMessageBodyStyle.Bare)]
        SaldosPorFornecedorDTO ListaSaldosPorFornecedor(List<int> idsEmpresas);
    }
}
