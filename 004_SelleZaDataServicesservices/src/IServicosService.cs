/*
 * Declares a WCF service contract whose operations each take a session identifier string first.
 * The operations are grouped by section comments into Notas, LDRPS, Serviços, Descrições para
 * Notas de Débito, Contratos, exports and municipal tax tables. Data moves as serialized copies in
 * both directions, so results the service changes must be read from return values. The interface
 * keeps no state and imposes no order of calls.
 */
using System;
using System.Collections.Generic;
using System.ServiceModel;
using Domain.entity;
using Domain.dto;
using Domain.bo;
using Domain.view;
using Domain.proxy;

namespace SelleZaDataServices.services {
    /// <summary>
    /// The section comments below only group the source; WCF exposes the operations as one flat set
    /// under this contract.
    /// </summary>
    [ServiceContract]
    public interface IServicosService {
        // Notas.
        [OperationContract]
        List<ResumoDeNotasFiscaisDeServicosDTO> ListaResumoDeNotasFiscaisDeServicos(String sessionId);
        [OperationContract]
        List<NotaFiscalDeServicosProxy> ListaNotasDaEmpresaNoMes(String sessionId, int idEmpresa, int ano, int mes);
        [OperationContract]
        List<NotaFiscalDeServicos> ListaNotasIdentificadas(String sessionId, int[] idsNotas);
        [OperationContract]
        List<NotaFiscalDeServicos> ListaNotasVinculadasAFaturas(String sessionId, int[] idsFaturas);
        [OperationContract]
        NotaFiscalDeServicos SalvaRPS(String sessionId, NotaFiscalDeServicos nota);
        [OperationContract]
        void VerificaCondicoesParaCancelamentoDeNota(String sessionId, NotaFiscalDeServicos nota);
        [OperationContract]
        NotaFiscalDeServicos ConsultaNota(String sessionId, int idNota);
        [OperationContract]
        NotaFiscalDeServicos CancelaNota(String sessionId, NotaFiscalDeServicos nota);
        [OperationContract]
        void RegistraEnvioDeNFesPorEmail(String sessionId, List<SolicitacaoDeEnvioDeNFePorEmailDTO> solicitacoes, int idEmpresa);
        [OperationContract]
        void AlteraDataDeReferenciaDeNotaFiscalDeServicos(String sessionId, IEnumerable<int> idsNotas, DateTime? dataDeReferencia);

        // LDRPS.
        [OperationContract]
        int ConsultaNumeroDoUltimoLote(String sessionId, int idEmpresa);
        [OperationContract]
        LoteDeRPS RegistraEnvioDeLoteDeRPS(String sessionId, LoteDeRPS lote);
        [OperationContract]
        List<LoteDeRPS> ListaLotesDeRPSDoPeriodo(String sessionId, DateTime dataInicial, DateTime dataFinal);
        [OperationContract]
        LoteDeRPS ConsultaLoteDeRPS(String sessionId, int idLote);
        [OperationContract]
        LoteDeRPS AtualizaLoteDeRPS(String sessionId, LoteDeRPS lote);

        // Serviços.
        [OperationContract]
        List<ViewServicoAFaturar> ListaServicosAFaturar(String sessionId, int? idCliente);        
        [OperationContract]
        List<Servico> ListaServicos(String sessionId);
        [OperationContract]
        Servico ConsultaServico(String sessionId, int idServico);
        [OperationContract]
        Servico SalvaServico(String sessionId, Servico servico);
        [OperationContract]
        void ExcluiServico(String sessionId, Servico servico);

        // Descrições para Notas de Débito.
        [OperationContract]
        List<DescricaoParaNotaDeDebito> ListaDescricoesParaNotasDeDebito(String sessionId);
        [OperationContract]
        DescricaoParaNotaDeDebito ConsultaDescricaoParaNotaDeDebito(String sessionId, int idTipoDeDespesa);
        [OperationContract]
        DescricaoParaNotaDeDebito SalvaDescricaoParaNotaDeDebito(String sessionId, DescricaoParaNotaDeDebito tipoDeDespesa);
        [OperationContract]
        void ExcluiDescricaoParaNotaDeDebito(String sessionId, DescricaoParaNotaDeDebito tipoDeDespesa);

        // Contratos.
        [OperationContract]
        List<ContratoDeServicos> ListaContratos(String sessionId, bool incluirContratosAtivos, bool incluirContratosInativos);
        [OperationContract]
        List<ContratoDeServicosDTO> ListaContratosDeServicos(String sessionId, bool incluirContratosAtivos, bool incluirContratosInativos);
        [OperationContract]
        List<ContratoDeServicosProxy> ListaContratosAtivos(String sessionId);
        [OperationContract]
        List<FaturamentoPorContratoDTO> ListaFaturamentoPorContrato(String sessionId, DateTime dataInicial, DateTime dataFinal);
        [OperationContract]
        ContratoDeServicos ConsultaContrato(String sessionId, int idContrato);
        [OperationContract]
        ContratoDeServicos SalvaContrato(String sessionId, ContratoDeServicos contrato);
        [OperationContract]
        void ExcluiContrato(String sessionId, ContratoDeServicos contrato);
        [OperationContract]
        List<ContratoDeServicos.Item> ListaItensDeContratosComRemuneracaoVariavel(String sessionId, int idCliente);
        [OperationContract]
        List<String> ListaIndicesDeReajustesDeContratos(String sessionId);
        [OperationContract]
        List<String> ListaSituacoesDeProjetos(String sessionId);

        // Exportação de Notas.
        [OperationContract]
        ExportacaoDeNotasFiscaisDeServicos ExportaNotasFiscaisDeServicos(string sessionId, ExportacaoDeNotasFiscaisDeServicos exportacao);        
        [OperationContract]
        IEnumerable<ExportacaoDeNotasFiscaisDeServicos> ListaExportacoesDeNotasFiscaisDeServicos(String sessionId, int idEmpresa);
        [OperationContract]
        ExportacaoDeNotasFiscaisDeServicos SalvaExportacaoDeNotasFiscaisDeServicos(string sessionId, ExportacaoDeNotasFiscaisDeServicos exportacao);
        [OperationContract]
        void ExcluiExportacaoDeNotasFiscaisDeServicos(String sessionId, List<ExportacaoDeNotasFiscaisDeServicos> exportacoes);

        // Lista de Regimes e Naturezas de Tributação Municipal, e Serviços de ISS.
        [OperationContract]
        List<RegimeTributacaoMunicipal> ListaRegimesDeTributacaoMunicipal(String sessionId);
        [OperationContract]
        RegimeTributacaoMunicipal ConsultaRegimeTributacaoMunicipal(string sessionId, int idRegimeTributacaoMunicipal);
        [OperationContract]
        List<NaturezaTributacaoMunicipal> ListaNaturezasTributacaoMunicipal(string sessionId);
        [OperationContract]
        NaturezaTributacaoMunicipal ConsultaNaturezaTributacaoMunicipal(string sessionId, int idNaturezaTributacaoMunicipal);
        [OperationContract]
        List<ServicoISS> ListaServicosISS(String sessionId);
    }
}
