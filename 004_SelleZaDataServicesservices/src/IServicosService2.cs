/*
 * Declares a second WCF service contract, again with a session identifier string as every
 * operation's first argument. Its operations cover NotaDeDebito, FolhaDeServicos, Obrigacao and
 * its scheduling and notification, Faturavel queues and edits, ReciboDeServicos, and billing
 * requirements. Several bulk operations take lists of ids and return IdentificadorDTO lists rather
 * than whole objects. Arguments and results are serialized copies, and the interface holds no
 * state of its own.
 */
using System;
using System.Collections.Generic;
using System.ServiceModel;
using Domain.entity;
using Domain.dto;
using Domain.bo;
using Domain.vo;
using Domain.proxy;

namespace SelleZaDataServices.services {
    /// <summary>
    /// As a separate ServiceContract, these operations need their own endpoint and a client proxy
    /// generated from this interface; a proxy for IServicosService cannot call them.
    /// </summary>
    [ServiceContract]
    public interface IServicosService2 {
        // Notas de Débito.
        [OperationContract]
        List<ResumoDeNotasDeDebitosDTO> ListaResumoDeNotasDeDebitos(String sessionId);
        [OperationContract]
        List<NotaDeDebito> ListaNotasDeDebitoDaEmpresaNoMes(String sessionId, int idEmpresa, int ano, int mes);
        [OperationContract]
        List<NotaDeDebito> ListaNotasDeDebitoIdentificadas(String sessionId, int[] idsNotas);
        [OperationContract]
        List<NotaDeDebito> ListaNotasDeDebitoAFaturar(String sessionId, int idEmpresa);
        [OperationContract]
        List<NotaDeDebito> ListaNotasDeDebitoVinculadasAFaturas(String sessionId, List<int> idsFaturas);
        [OperationContract]
        NotaDeDebito ConsultaNotaDeDebito(String sessionId, int idNota);
        [OperationContract]
        NotaDeDebito SalvaNota(String sessionId, NotaDeDebito nota);
        [OperationContract]
        List<String> ListaDescricoesDeNotasDeDebitos(String sessionId);
        [OperationContract]
        void ExcluiNotaDeDebito(String sessionId, NotaDeDebito nota);

        // Folhas de serviços.
        [OperationContract]
        List<ResumoDeFolhaDeServicosDTO> ListaResumoDeFolhaDeServicos(String sessionId);
        [OperationContract]
        List<FolhaDeServicos> ListaFolhaDeServicosDaEmpresaNoMes(String sessionId, int idEmpresa, int ano, int mes);
        [OperationContract]
        FolhaDeServicos ConsultaFolhaDeServicos(String sessionId, int idFolha);
        [OperationContract]
        FolhaDeServicos SalvaFolhaDeServicos(String sessionId, FolhaDeServicos folha);
        [OperationContract]
        void ExcluiFolhaDeServicos(String sessionId, FolhaDeServicos folha);
        [OperationContract]
        List<String> ListaProfissionais(String sessionId);
        [OperationContract]
        void AutorizaFaturamentoDeFolhaDeServicos(String sessionId, int idFolha);
        [OperationContract]
        void DesautorizaFaturamentoDeFolhaDeServicos(String sessionId, int idFolha);

        // Obrigações acessórias de prestadores de serviços.
        [OperationContract]
        List<Obrigacao> ListaObrigacoes(String sessionId);
        [OperationContract]
        List<String> ListaTiposDeObrigacoes(String sessionId);
        [OperationContract]
        Obrigacao ConsultaObrigacao(String sessionId, int idObrigacao);
        [OperationContract]
        Obrigacao SalvaObrigacao(String sessionId, Obrigacao obrigacao);
        [OperationContract]
        void ExcluiObrigacao(String sessionId, Obrigacao obrigacao);
        [OperationContract]
        List<ClienteObrigacao> ListaAtribuicoes(String sessionId);
        [OperationContract]
        void SalvaAtribuicoes(String sessionId, List<int> idsClienteObrigacoes, int? idUsuario);
        [OperationContract]
        ClienteObrigacao ConsultaClienteObrigacao(String sessionId, int idClienteObrigacao);
        [OperationContract]
        ClienteObrigacao SalvaClienteObrigacao(String sessionId, ClienteObrigacao clienteObrigacao);
        [OperationContract]
        List<ObrigacaoAgendadaProxy> ListaObrigacoesAgendadas(String sessionId, DateTime dataInicial, DateTime dataFinal, int? idUsuario);
        [OperationContract]
        List<ResumoDeObrigacoesAgendadasDTO> ListaResumosDeObrigacoesAgendadas(String sessionId);
        [OperationContract]
        ObrigacaoAgendada ConsultaObrigacaoAgendada(String sessionId, int idClienteObrigacao);
        [OperationContract]
        IdentificadorDTO SalvaObrigacaoAgendada(String sessionId, ObrigacaoAgendada obrigacaoAgendada);
        [OperationContract]
        void ExcluiObrigacoesAgendadas(String sessionId, List<int> idsObrigacoesAgendadas);
        [OperationContract]
        void CriaObrigacoesAgendadas(String sessionId, DateTime dataInicial, DateTime dataFinal, List<int> idsClientes);
        [OperationContract]
        List<NotificacaoDeObrigacaoBO> ListaNotificacoesDeObrigacoes(String sessionId, DateTime dataInicial, DateTime dataFinal);
        [OperationContract]
        List<LogNotificacao> ListaLogsDeNotificacao(String sessionId);
        [OperationContract]
        ParametrosDeNotificacaoDeObrigacoesDTO ConsultaParametrosDeNotificacaoDeObrigacoes(String sessionId, string tipo);
        [OperationContract]
        void SalvaParametrosDeNotificacaoDeObrigacoes(String sessionId, ParametrosDeNotificacaoDeObrigacoesDTO parametros);

        // Faturáveis.
        [OperationContract]
        FilaDeFaturamentoDTO ConsultaFilaDeFaturamento(String sessionId, FiltroDeFaturaveisDTO filtro);
        [OperationContract]
        string ConsultaObservacoesDeFaturavel(String sessionId, int idFaturavel);
        [OperationContract]
        void SalvaObservacoesDeFaturavel(String sessionId, int idFaturavel, string observacoes);
        [OperationContract]
        List<Faturavel> ListaFaturaveisIdentificados(String sessionId, IEnumerable<int> idsFaturaveis);
        [OperationContract]
        List<Faturavel> SalvaFaturaveis(String sessionId, List<Faturavel> faturaveis);
        [OperationContract]
        void ExcluiFaturaveis(String sessionId, List<int> ids);
        [OperationContract]
        void CompensaFaturavel(String sessionId, int idFaturavel);
        [OperationContract]
        List<IdentificadorDTO> AlteraSituacaoDeFaturaveis(String sessionId, string situacao,
            List<int> idsFaturaveis);
        [OperationContract]
        List<IdentificadorDTO> AlteraSacadoDeFaturaveis(String sessionId, int idSacado,
            List<int> idsFaturaveis);
        [OperationContract]
        List<IdentificadorDTO> AlteraDataDeVencimentoDeFaturaveis(String sessionId, DateTime dataDeVencimento,
            List<int> idsFaturaveis);
        [OperationContract]
        void AlteraValoresDeFaturavel(String sessionId, ValoresDeFaturavelDTO valores);
        [OperationContract]
        VerificacaoDeFaturavelDTO VerificaFaturavel(String sessionId, int idFaturavel);
        [OperationContract]
        List<GenericoVO> ListaClientesRelacionadosAFaturaveis(String sessionId);
        [OperationContract]
        List<Faturavel> SalvaSegmentosDeFaturavel(String sessionId, SegmentosDeFaturavelDTO segmentos);
        [OperationContract]
        Faturavel UneSegmentosDeFaturavel(String sessionId, List<int> idsFaturaveis);
        [OperationContract]
        void SalvaAjusteDeValorDeFaturavel(String sessionId, AjusteDeValorDeFaturavelDTO ajuste);
        [OperationContract]
        BalancoDeFaturamentoAntecipado ConsultaBalancoDeFaturamentoAntecipado(String sessionId,
            BalancoDeFaturamentoAntecipado.Filtro filtro);

        // Recibos de serviços.
        [OperationContract]
        List<ResumoDeRecibosDeServicosDTO> ListaResumoDeRecibosDeServicos(String sessionId);
        [OperationContract]
        List<ReciboDeServicosProxy> ListaRecibosDeServicosDaEmpresaNoMes(String sessionId, int idEmpresa, int ano, int mes);
        [OperationContract]
        ReciboDeServicos ConsultaReciboDeServicos(string sessionId, int idRecibo);
        [OperationContract]
        ReciboDeServicos SalvaReciboDeServicos(string sessionId, ReciboDeServicos recibo);
        [OperationContract]
        void ExcluiReciboDeServicos(String sessionId, int idRecibo);
        [OperationContract]
        List<ReciboDeServicos> ListaRecibosDeServicosVinculadosAFaturas(String sessionId, List<int> idsFaturas);
        [OperationContract]
        void GeraRecibosAPartirDeFaturaveis(String sessionId, IEnumerable<int> idsFaturaveis);

        // Serviços faturados.
        [OperationContract]
        List<ServicoFaturadoDTO> ListaServicosFaturados(String sessionId,
            DateTime? dataInicialDeFaturamento, DateTime? dataFinalDeFaturamento, DateTime? dataInicialDeVencimento,
            DateTime? dataFinalDeVencimento);
        [OperationContract]
        RequisitosParaFaturamentoDTO ConsultaRequisitosParaFaturamento(String sessionId, int idCliente);
        [OperationContract]
        void SalvaRequisitosParaFaturamento(String sessionId, RequisitosParaFaturamentoDTO requisitos);
    }
}
