/*
 * Declares a WCF contract for grain handling: classification tables, romaneios and loads, drivers,
 * moisture determinations, storage costs and technical losses, reception cost tables, and reports
 * such as harvest progress and the reception panel. Each operation takes a sessionId string first.
 * Agricultural years are keyed by an int id alongside a safra string, and many operations come in
 * single and batch forms. IEnumerable arguments and results are sent as whole serialized
 * collections, so the service always receives every item of a batch in one message.
 */
using System;
using System.Collections.Generic;
using System.ServiceModel;
using Domain.bo;
using Domain.dto;
using Domain.entity;
using Domain.proxy;
using Domain.type;
using Domain.view;

namespace SelleZaDataServices.services
{
    /// <summary>
    /// Published under the interface name with WCF's default namespace; operation names come from
    /// method names, so renaming any method breaks generated clients.
    /// </summary>
    [ServiceContract]
    public interface IGraosService
    {
        [OperationContract]
        List<TabelaDeClassificacaoDeGraosProxy> ListaTabelasDeClassificacaoProxy(string sessionId);

        /// <summary>
        /// Same data as the proxy variant above but as full DTOs; clients pick by operation name,
        /// since both take only sessionId.
        /// </summary>
        [OperationContract]
        List<TabelaDeClassificacaoDeGraosDTO> ListaTabelasDeClassificacaoDTO(string sessionId);

        [OperationContract]
        TabelaDeClassificacaoDeGraosDTO ConsultaTabelaDeClassificacao(string sessionId, int idTabela);

        [OperationContract]
        IdentificadorDTO SalvaTabelaDeClassificacao(string sessionId, TabelaDeClassificacaoDeGraosDTO tabela);

        [OperationContract]
        void ExcluiTabelaDeClassificacao(string sessionId, int idTabela);

        [OperationContract]
        List<ViewSumarioDeRomaneios> ListaSumariosDosRomaneios(string sessionId);

        /// <summary>
        /// Both idAnoAgricola and the safra string are needed to select the data, the same pair
        /// used by ListaMovimentacaoDeGraos and MontaRelatorioDeEvolucaoDeColheita.
        /// </summary>
        [OperationContract]
        FretesDeSaidaDTO ListaFretesDeSaida(string sessionId, int idAnoAgricola, string safra);
        
        [OperationContract]
        Romaneio ConsultaRomaneio(string sessionId, int id);

        [OperationContract]
        RomaneioDeEntradaDTO ConsultaRomaneioDeEntrada(string sessionId, int idRomaneio);

        [OperationContract]
        IdentificadorDTO SalvaRomaneio(string sessionId, Romaneio romaneio);

        /// <summary>
        /// Returns an IdentificadorDTO, whereas the batch SalvaRomaneiosDeEntrada returns void, so
        /// a client that needs the ids of saved items must save them one at a time or query them
        /// afterwards.
        /// </summary>
        [OperationContract]
        IdentificadorDTO SalvaRomaneioDeEntrada(string sessionId, RomaneioDeEntradaDTO romaneio);

        [OperationContract]
        void SalvaRomaneiosDeEntrada(string sessionId, IEnumerable<RomaneioDeEntradaDTO> romaneios);

        [OperationContract]
        void ExcluiRomaneio(string sessionId, int idRomaneio);

        [OperationContract]
        List<string> ListaLocaisDeDestinoDosRomaneios(string sessionId);

        /// <summary>
        /// Takes a whole Romaneio as the search argument, so the full entity is serialized just to
        /// supply the document number and whatever else the service reads from it.
        /// </summary>
        [OperationContract]
        List<Romaneio> ListaRomaneiosComMesmoNumeroDeDocumento(string sessionId, Romaneio romaneio);

        [OperationContract]
        ArvoreDeCargas ConsultaArvoreDeCargas(string sessionId);
        
        [OperationContract]
        RomaneiosDTO ListaCargasPorAnoSafraProduto(string sessionId, int idAnoAgricola, string safra, int idCultura);

        /// <summary>
        /// Input and output share the RomaneioZalratiaDTO type, so the client sends a set of DTOs
        /// and receives a set of the same type back.
        /// </summary>
        [OperationContract]
        IEnumerable<RomaneioZalratiaDTO> ConsultaIdsDeRomaneiosZalratia(string sessionId, IEnumerable<RomaneioZalratiaDTO> romaneios);

        [OperationContract]
        List<MotoristaDTO> ListaMotoristas(string sessionId);

        [OperationContract]
        IEnumerable<ViewMovimentacaoDeGraos> ListaMovimentacaoDeGraos(string sessionId, int idAnoAgricola, string safra);

        [OperationContract]
        List<ViewDescontoPorCarga> ListaDescontosPorCarga(string sessionId, int idProduto, int idAnoAgricola);

        [OperationContract]
        EvolucaoDeColheitaDTO MontaRelatorioDeEvolucaoDeColheita(string sessionId, int idAnoAgricola, string safra);

        /// <summary>
        /// Item and storage-location ids arrive as IEnumerable&lt;int&gt; and are serialized as
        /// arrays, so an empty sequence is a valid argument.
        /// </summary>
        [OperationContract]
        PainelDaRecepcaoDeGraos MontaPainelDaRecepcaoDeGraos(string sessionId, DateTime dataInicial, DateTime dataFinal, IEnumerable<int> idsItensDeEstoque, IEnumerable<int> idsLocaisDeArmazenagem);

        [OperationContract]
        List<DeterminacaoDeUmidadeBO> ListaDeterminacoesDeUmidade(string sessionId, DateTime dataInicial, DateTime dataFinal);

        [OperationContract]
        List<DeterminacaoDeUmidadeBO> ListaDeterminacoesDeUmidadeSemVinculo(string sessionId, string nomeDoProduto);

        [OperationContract]
        DeterminacaoDeUmidadeBO ConsultaDeterminacaoDeUmidade(string sessionId, int idDeterminacao);

        [OperationContract]
        IdentificadorDTO SalvaDeterminacaoDeUmidade(string sessionId, DeterminacaoDeUmidadeBO determinacao);

        /// <summary>
        /// Unlike the single SalvaDeterminacaoDeUmidade, which returns only an IdentificadorDTO,
        /// the batch form returns full DeterminacaoDeUmidadeBO objects.
        /// </summary>
        [OperationContract]
        IEnumerable<DeterminacaoDeUmidadeBO> SalvaDeterminacoesDeUmidade(string sessionId, IEnumerable<DeterminacaoDeUmidadeBO> determinacoes);

        [OperationContract]
        void ExcluiDeterminacaodeUmidade(string sessionId, int idDeterminacao);

        [OperationContract]
        CustosDeArmazenagemTree CarregaArvoreDeCustosDeArmazenagem(string sessionId);

        /// <summary>
        /// Quinzena values bound the period from both ends, so the type must be serializable to
        /// travel as an argument.
        /// </summary>
        [OperationContract]
        List<CustoDeArmazenagemBO> ListaCustosDeArmazenagem(string sessionId, int idLocalDeArmazenagem, int idItemDeEstoque, Quinzena quinzenaInicial, Quinzena quinzenaFinal);

        [OperationContract]
        void CalculaCustosDeArmazenagem(string sessionId, ParametrosCustosDeArmazenagemDTO parametros);

        [OperationContract]
        void ExcluiCustosDeArmazenagem(string sessionId, IEnumerable<int> idsCustos);

        /// <summary>
        /// Besides the cost ids, takes the year, debit account and cost-centre ids that
        /// ExcluiQuebrasTecnicas does not need, since that operation takes only the same idsCustos
        /// list.
        /// </summary>
        [OperationContract]
        void SalvaQuebrasTecnicas(string sessionId, IEnumerable<int> idsCustos, int idAnoAgricola, int idContaDebito, int idCentroDeCustos);

        [OperationContract]
        void ExcluiQuebrasTecnicas(string sessionId, IEnumerable<int> idsCustos);

        [OperationContract]
        List<TabelaDeCustosDeRecepcaoProxy> ListaTabelasDeCustosDeRecepcao(string sessionId);

        [OperationContract]
        TabelaDeCustosDeRecepcaoBO ConsultaTabelaDeCustosDeRecepcao(string sessionId, int idTabela);

        [OperationContract]
        IdentificadorDTO SalvaTabelaDeCustosDeRecepcao(string sessionId, TabelaDeCustosDeRecepcaoBO tabela);

        [OperationContract]
        void ExcluiTabelaDeCustosDeRecepcao(string sessionId, int idTabela);
    }
}
