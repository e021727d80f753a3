/*
 * Declares the WCF contract that reports the service version and opens and closes sessions for
 * users and client applications. Only the two closing operations take a sessionId; the other three
 * take none, so they can be called without one.
 */
using System;
using System.Collections.Generic;
using System.ServiceModel;
using System.Data.OleDb;
using Domain;
using Domain.bo;
using Domain.dto;
using BusinessObjects;

namespace SelleZaDataServices.services {
    [ServiceContract]
    public interface IAutenticacaoService {
        [OperationContract]
        String ConsultaVersaoDoServico();
        [OperationContract]
        Session Autentica(CredenciaisDeUsuario credenciais, Boolean forcarNovaSessao);
        [OperationContract]
        String AutenticaAplicacaoCliente(CredenciaisDeUsuario credenciais);
        [OperationContract]
        void EncerraSessao(String sessionId, List<PreferenciaDeUsuarioBO> preferenciasDoUsuario);
        [OperationContract]
        void EncerraSessaoDeAplicacaoCliente(String sessionId);
    }
}
