/*
 * Declares the WCF contract for planning master data: Fazenda, Talhao, Cultura, Variedade and
 * Lavoura records, AtividadeAgricola entries with their filter and preferences, and a list of
 * OperacaoAgricola. Every operation takes a sessionId first. For Fazenda, Talhao and Lavoura, a
 * Consulta returns a form DTO and the Salva takes and returns the type nested in it, while Cultura
 * and Variedade send the whole form DTO back. Activities follow a filter flow:
 * InicializaFiltroAtividadesAgricolas builds a FiltroDTO, which ConsultaFiltroAtividadesAgricolas,
 * ConsultaAtividadesAgricolas and SalvaAtividadesAgricolas then take.
 */
using System.Collections.Generic;
using System.ServiceModel;
using Domain.dto;
using Domain.entity;
using Domain.proxy;

namespace SelleZaDataServices.services {
    [ServiceContract]
    public interface IPlanejamentoAgricolaService {
        #region Fazenda

        [OperationContract]
        FazendasDTO ConsultaFazendasDTO(string sessionId);

        [OperationContract]
        void ExcluiFazenda(string sessionId, int idFazenda);

        /// <summary>
        /// Deactivation and activation are separate operations here, while lavouras are switched in
        /// bulk by AlteraSituacaoDeLavouras with a bool.
        /// </summary>
        [OperationContract]
        void DesativaFazenda(string sessionId, int idFazenda);

		[OperationContract]
		void AtivaFazenda(string sessionId, int idFazenda);

        [OperationContract]
        EditaFazendaDTO ConsultaEditaFazendaDTO(string sessionId, int idFazenda);

        /// <summary>
        /// WCF serializes the argument rather than sharing it, so service-side changes to
        /// fazendaDto reach the client only in the returned object.
        /// </summary>
        [OperationContract]
        EditaFazendaDTO.FazendaDTO SalvaFazendaDTO(string sessionId, EditaFazendaDTO.FazendaDTO fazendaDto);

        [OperationContract]
        FazendasDTO.FazendaDTO ConsultaFazendaDTO(string sessionId, int idFazenda);

        [OperationContract]
        List<Fazenda> ListaFazendas(string sessionId);

        /// <summary>
        /// ListaFazendas returns full Fazenda entities, while this operation returns FazendaProxy,
        /// so the two lists are different client types.
        /// </summary>
        [OperationContract]
        List<FazendaProxy> ListaFazendasAtivas(string sessionId);

        #endregion Fazenda

        #region Talhao

        [OperationContract]
        TalhoesDTO ListaTalhoesDaFazenda(string sessionId, int idFazenda, int idAnoAgricola, int idUsuario);

        /// <summary>
        /// ExcluiFazenda is void, but deletion here reports its outcome through a bool and an out
        /// errorMessage, both carried back in the WCF reply.
        /// </summary>
        [OperationContract]
        bool ExcluiTalhao(string sessionId, int idTalhao, out string errorMessage);

        [OperationContract]
        EditaTalhaoDTO ConsultaEditaTalhao(string sessionId, int idTalhao, int idFazenda, int idAnoAgricola);

        /// <summary>
        /// Returns the saved TalhaoDTO together with out isSuccess and errorMessage in one reply,
        /// the same shape as SalvaPreferenciasDeAtividades.
        /// </summary>
        [OperationContract]
        EditaTalhaoDTO.TalhaoDTO SalvaTalhao(
            string sessionId, EditaTalhaoDTO.TalhaoDTO talhaoDto, out bool isSuccess, out string errorMessage);

        [OperationContract]
        CopiaDeTalhoesDTO ConsultaCopiaDeTalhoes(string sessionId, int idFazenda);

        [OperationContract]
        void SalvaCopiaDeTalhoes(string sessionId, CopiaDeTalhoesDTO dto);

        [OperationContract]
        List<Talhao> ListaTalhoes(string sessionId);

        #endregion Talhao

        #region Cultura

        [OperationContract]
        CulturasDTO ConsultaCulturasDTO(string sessionId);

        [OperationContract]
        EditaCulturaDTO ConsultaEditaCulturaDTO(string sessionId, int idCultura);

        [OperationContract]
        bool ExcluiCulturaDTO(string sessionId, EditaCulturaDTO culturaDTO, out string errorMessage);

        /// <summary>
        /// tipoDeTransacao is a free string passed next to the DTO, and this contract does not fix
        /// its accepted values. SalvaVariedadeDTO takes the same parameter.
        /// </summary>
        [OperationContract]
        EditaCulturaDTO SalvaEditaCulturaDTO(string sessionId, EditaCulturaDTO culturaDTO, string tipoDeTransacao);

        /// <summary>
        /// Takes the whole EditaCulturaDTO and returns a bool, so the uniqueness check can use the
        /// same object that is later sent to SalvaEditaCulturaDTO. UnicoNomeVariedade mirrors this
        /// operation.
        /// </summary>
        [OperationContract]
        bool UnicoNomeCultura(string sessionId, EditaCulturaDTO culturaDTO);

        [OperationContract]
        List<Cultura> ListaCulturas(string sessionId);

        [OperationContract]
        List<Cultura> ListaCulturasDoAno(string sessionId, int idAnoAgricola);

        #endregion Cultura

        #region Variedade

        [OperationContract]
        VariedadesDTO ConsultaVariedadesDTO(string sessionId, int idCultura);

        [OperationContract]
        EditaVariedadeDTO ConsultaVariedadeDTO(string sessionId, int idVariedade);

        [OperationContract]
        bool ExcluiVariedadeDTO(string sessionId, EditaVariedadeDTO variedadeDTO, out string errorMessage);

        [OperationContract]
        EditaVariedadeDTO SalvaVariedadeDTO(string sessionId, EditaVariedadeDTO variedadeDTO, string tipoDeTransacao);

        [OperationContract]
        bool UnicoNomeVariedade(string sessionId, EditaVariedadeDTO variedadeDTO);

        #endregion Variedade

        #region Lavoura

        #region Lavouras

        [OperationContract]
        List<LavouraDTO> ListaLavourasDTO(string sessionId, int idAnoAgricola, string safra);

        [OperationContract]
        Lavoura ConsultaLavoura(string sessionId, int idLavoura);

        [OperationContract]
        void ExcluiLavoura(string sessionId, int idLavoura);

        [OperationContract]
        PreferenciasDeLavourasDTO ConsultaPreferenciasDeLavoura(string sessionId);

        /// <summary>
        /// Returns only a bool with no errorMessage, unlike SalvaAtividadesAgricolas and the
        /// bool-returning deletions.
        /// </summary>
        [OperationContract]
        bool SalvaPreferenciasLavoura(string sessionId, PreferenciasDeLavourasDTO.PreferenciaDTO preferencia);

        [OperationContract]
        EditaLavouraDTO ConsultaEditaLavoura(string sessionId, int idLavoura, int idAnoAgricola, string safra);

        [OperationContract]
        EditaLavouraDTO.LavouraDTO SalvaLavoura(string sessionId, EditaLavouraDTO.LavouraDTO lavouraDto);

        /// <summary>
        /// Takes the same EditaLavouraDTO.LavouraDTO that SalvaLavoura accepts, so the object being
        /// edited can be checked and then saved without conversion.
        /// </summary>
        [OperationContract]
        bool AreaValida(string sessionId, EditaLavouraDTO.LavouraDTO lavouraDTO);

        [OperationContract]
        List<Lavoura> ListaLavouras(string sessionId);

        #endregion Lavouras

        [OperationContract]
        LavourasDoAnoSafraECulturaDTO ListaLavourasDoAnoSafraECultura(
            string sessionId, int idAnoAgricola, string safra, int idCultura);

        /// <summary>
        /// Takes two int arrays, and WCF serialization keeps a null array distinct from an empty
        /// one when they reach the service.
        /// </summary>
        [OperationContract]
        List<LavouraProxy> ListaLavourasProxy(string sessionId, int[] idsAnosAgricolas, int[] idsFazendas);

        [OperationContract]
        List<LavouraProxy> ListaLavourasProxyParaPesagem(string sessionId);

        [OperationContract]
        List<LavouraProxy> ListaLavourasAtivasPorAnoSafraECultura(
            string sessionId, int idAnoAgricola, string safra, int idCultura);

        [OperationContract]
        List<LavouraProxy> ListaLavourasDoAnoEmpresaECulturas(
            string sessionId, int idAnoAgricola, int idEmpresa, int[] idsCulturas);

        [OperationContract]
        LavouraProxy ConsultaLavouraProxy(string sessionId, int idLavoura);

        [OperationContract]
        void SalvaPercentagemColhida(string sessionId, IEnumerable<int> idsLavouras, decimal percentagemMedia);

        /// <summary>
        /// ConsultaArvorePorCulturaFazenda has the same signature, so callers choose the tree
        /// ordering by which operation they call, not by an argument.
        /// </summary>
        [OperationContract]
        Tree ConsultaArvorePorFazendaCultura(string sessionId, int idAnoAgricola);

        [OperationContract]
        Tree ConsultaArvorePorCulturaFazenda(string sessionId, int idAnoAgricola);

        [OperationContract]
        void AlteraSituacaoDeLavouras(string sessionId, IEnumerable<int> idsLavouras, bool ativa);

        #endregion Lavoura

        #region AtividadeAgricola

        [OperationContract]
        AtividadesAgricolasDTO ConsultaAtividadesAgricolas(string sessionId, FiltroAtividadesAgricolasDTO.FiltroDTO filtroDto);

        [OperationContract]
        PreferenciasDeAtividadesAgricolasDTO ConsultaPreferenciasDeAtividades(string sessionId, int idUsuario);

        [OperationContract]
        PreferenciasDeAtividadesAgricolasDTO.PreferenciaDTO SalvaPreferenciasDeAtividades(
            string sessionId, PreferenciasDeAtividadesAgricolasDTO.PreferenciaDTO preferenciaDto, out bool isSuccess, out string errorMessage);
        
        [OperationContract]
        FiltroAtividadesAgricolasDTO.FiltroDTO InicializaFiltroAtividadesAgricolas(string sessionId, int idUsuario, int idEmpresa);
        
        [OperationContract]
        FiltroAtividadesAgricolasDTO ConsultaFiltroAtividadesAgricolas(string sessionId, FiltroAtividadesAgricolasDTO.FiltroDTO filtroDto);

        /// <summary>
        /// Besides the filter, takes the ItemDTO rows nested in AtividadesAgricolasDTO, the type
        /// ConsultaAtividadesAgricolas returns, so edited rows go back in that form.
        /// </summary>
        [OperationContract]
        bool SalvaAtividadesAgricolas(string sessionId, FiltroAtividadesAgricolasDTO.FiltroDTO filtroDto, List<AtividadesAgricolasDTO.ItemDTO> itens, out string errorMessage);        

        #endregion AtividadeAgricola

        #region EstagioFenologico

        /// <summary>
        /// Returns OperacaoAgricola entities as an IEnumerable, which WCF enumerates while
        /// serializing the reply.
        /// </summary>
        [OperationContract]
        IEnumerable<OperacaoAgricola> ListaOperacoesAgricolas(string sessionId);
        
        #endregion EstagioFenologico
    }
}
