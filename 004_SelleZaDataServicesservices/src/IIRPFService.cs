/*
 * Declares a WCF contract for IRPF bookkeeping: IRPF accounts with their active state, an import
 * of the management chart of accounts, initial balances, and reports such as the income statement,
 * ledgers, journal and trial balance, each driven by its own filter DTO. Every operation takes a
 * sessionId string first.
 */
using System;
using System.Collections.Generic;
using System.ServiceModel;
using Domain.bo;
using Domain.dto;

namespace SelleZaDataServices.services
{
    [ServiceContract]
    public interface IIRPFService
    {
        /// <summary>
        /// Returns a raw byte array rather than a DTO; the contract does not describe its content.
        /// </summary>
        [OperationContract]
        byte[] AlteraSituacaoDeContaIRPF(string sessionId, int idContaContabil, bool isAtiva);

        [OperationContract]
        ContaIRPFDTO SalvaContaIRPF(string sessionId, ContaIRPFDTO conta);

        [OperationContract]
        void ExcluiContaIRPF(string sessionId, int idConta);

        [OperationContract]
        List<ContaIRPFDTO> ListaContasIRPF(string sessionId);

        /// <summary>
        /// Takes no argument besides sessionId, so everything the import needs has to come from the
        /// service side.
        /// </summary>
        [OperationContract]
        void ImportaPlanoDeContasGerencial(string sessionId);

        [OperationContract]
        DemonstrativoDeResultadoIRPFBO GeraDemonstrativoDeResultadoParaIRPF(string sessionId, FiltroDoDemonstrativoDeResultadoIRPFDTO filtro);

        [OperationContract]
        RazaoIRPFBO ConsultaRazaoParaIRPF(string sessionId, FiltroDoRazaoIRPFDTO filtro);

        [OperationContract]
        LivroRazaoIRPFDTO ConsultaLivroRazaoParaIRPF(string sessionId, FiltroDoLivroRazaoIRPFDTO filtro);

        [OperationContract]
        LivroDiarioIRPFDTO ConsultaLivroDiarioParaIRPF(string sessionId, FiltroDoLivroDiarioIRPFDTO filtro);

        [OperationContract]
        SaldosIniciaisIRPFContainerDTO ListaSaldosIniciaisIRPF(string sessionId, int idEmpresa);

        /// <summary>
        /// Saves the same container type that ListaSaldosIniciaisIRPF returns for one company, so
        /// clients can read, edit and send it back whole.
        /// </summary>
        [OperationContract]
        void SalvaSaldosIniciaisIRPF(string sessionId, SaldosIniciaisIRPFContainerDTO container);

        [OperationContract]
        BalanceteDTO ConsultaBalancete(string sessionId, FiltroDoBalanceteIRPFDTO filtro);

        /// <summary>
        /// Only a start date is given; the contract sets no end date for the generated entries.
        /// </summary>
        [OperationContract]
        void GeraLancamentosRetroativos(string sessionId, DateTime dataInicial);
    }
}
