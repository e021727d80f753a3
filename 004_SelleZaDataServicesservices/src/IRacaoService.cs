/*
 * Declares a WCF service contract in which each method is one remote operation, and every
 * operation takes a session identifier string as its first argument. Arguments and results cross
 * the wire as serialized copies. Changes the service makes to an object passed in reach the caller
 * only through a returned object. The operations form families around FormulaDeRacao, Granja,
 * PedidoDeRacao, BateladaDeRacao, OrdemDeCarregamentoDeRacao, InventarioDeRacoesEmGranja and
 * ConsumoDeRacaoBO, plus period reports returning DTOs. The interface holds no state and enforces
 * no order of calls.
 */
using System;
using System.Collections.Generic;
using System.ServiceModel;
using Domain.entity;
using Domain.view;
using Domain.dto;
using Domain.bo;

namespace SelleZaDataServices.services {
    /// <summary>
    /// With ServiceContract, the operation names and parameter names become element names in the
    /// messages clients exchange, so renaming a method or a parameter breaks proxies generated from
    /// the old contract until they are regenerated.
    /// </summary>
    [ServiceContract]
    public interface IRacaoService {
        [OperationContract]
        IEnumerable<FormulaDeRacao> ListaFormulas(String sessionId, bool ativas, bool inativas);
        [OperationContract]
        FormulaDeRacao ConsultaFormula(String sessionId, int idFormulaDeRacao);
        [OperationContract]
        int NumeroDaUltimaVersaoDeFormulaDoProduto(String sessionId, int idProduto);
        [OperationContract]
        FormulaDeRacao ConsultaFormulaVigente(String sessionId, int idProduto);
        [OperationContract]
        FormulaDeRacao AtivaFormula(String sessionId, FormulaDeRacao formulaDeRacao);
        [OperationContract]
        FormulaDeRacao DesativaFormula(String sessionId, FormulaDeRacao formulaDeRacao);
        [OperationContract]
        FormulaDeRacao SalvaFormula(String sessionId, FormulaDeRacao formulaDeRacao);
        [OperationContract]
        void ExcluiFormula(String sessionId, FormulaDeRacao formulaDeRacao);
        [OperationContract]
        IEnumerable<Granja> ListaGranjas(String sessionId, bool ativas, bool inativas);
        [OperationContract]
        Granja ConsultaGranja(String sessionId, int idGranja);
        [OperationContract]
        Granja SalvaGranja(String sessionId, Granja granja);
        [OperationContract]
        void ExcluiGranja(String sessionId, Granja granja);
        [OperationContract]
        List<CentroDeCustoDTO> ListaCentrosDeCustosAtivosRelacionadosAGranjas(String sessionId);
        [OperationContract]
        List<LocalDeArmazenagemBO> ListaLocaisDeArmazenagemRelacionadosAGranjas(String sessionId);
        [OperationContract]
        IEnumerable<ViewPedidoDeRacao> ListaPedidosDoPeriodo(String sessionId, int idUsuario, DateTime dataInicial, DateTime dataFinal);
        [OperationContract]
        IEnumerable<ItemDePedidoDeRacao> ListaItensDoPedido(String sessionId, int idPedidoDeRacao);
        [OperationContract]
        IEnumerable<ItemDePedidoDeRacao> ListaItensDePedidosEmAberto(String sessionId);
        [OperationContract]
        PedidoDeRacao ConsultaPedido(String sessionId, int idPedidoDeRacao);
        [OperationContract]
        PedidoDeRacao SalvaPedido(String sessionId, PedidoDeRacao pedidoDeRacao, string tipoDeTransacao);
        [OperationContract]
        void ExcluiPedido(String sessionId, PedidoDeRacao pedidoDeRacao);
        [OperationContract]
        PedidosAEmbarcarDTO ListaPedidosComSaldoAEmbarcar(String sessionId);
        [OperationContract]
        List<ItemDeEstoqueBO> ListaRacoes(String sessionId);
        [OperationContract]
        List<ItemDeEstoqueBO> ListaIngredientesDeRacoes(String sessionId);
        [OperationContract]
        IEnumerable<BateladaDeRacao> ListaBateladasDaData(String sessionId, DateTime data);
        [OperationContract]
        BateladaDeRacao SalvaBatelada(String sessionId, BateladaDeRacao bateladaDeRacao);
        [OperationContract]
        List<BateladaDeRacao> SalvaBateladas(String sessionId, List<BateladaDeRacao> bateladas);
        [OperationContract]
        void ExcluiBatelada(String sessionId, BateladaDeRacao bateladaDeRacao);
        [OperationContract]
        void RegistraProducao(String sessionId, List<BateladaDeRacao> bateladas, int idUsuario);
        [OperationContract]
        BateladaDeRacao EstornaProducao(String sessionId, BateladaDeRacao bateladaDeRacao, int idUsuario);
        [OperationContract]
        IEnumerable<IngredienteDeBatelada> ListaIngredientesDeBatelada(String sessionId, int idBatelada);
        [OperationContract]
        IEnumerable<IngredienteDeBatelada> SalvaIngredientesDeBatelada(String sessionId, List<IngredienteDeBatelada> ingredientes);
        [OperationContract]
        IEnumerable<OrdemDeCarregamentoDeRacao> ListaOrdensDeCarregamento(String sessionId, bool aEmbarcar, bool embarcadas, bool entregues, DateTime dataInicial, DateTime dataFinal);
        [OperationContract]
        OrdemDeCarregamentoDeRacao ConsultaOrdemDeCarregamento(String sessionId, int idOrdem);
        [OperationContract]
        IEnumerable<ItemDeOrdemDeCarregamentoDeRacao> ConsultaItensDeOrdemDeCarregamento(String sessionId, int idOrdem);
        [OperationContract]
        void ExcluiOrdemDeCarregamento(String sessionId, OrdemDeCarregamentoDeRacao ordem);
        [OperationContract]
        IEnumerable<OrdemDeCarregamentoDeRacao> SalvaOrdensDeCarregamento(String sessionId, List<OrdemDeCarregamentoDeRacao> ordens);
        [OperationContract]
        OrdemDeCarregamentoDeRacao RegistraEmbarque(String sessionId, OrdemDeCarregamentoDeRacao ordem);
        [OperationContract]
        OrdemDeCarregamentoDeRacao RegistraEntrega(String sessionId, OrdemDeCarregamentoDeRacao ordem, int idUsuario);
        [OperationContract]
        IEnumerable<string> ListaMotoristasQueEntregamRacoes(String sessionId);
        [OperationContract]
        IEnumerable<string> ListaPlacasDeVeiculosQueEntregamRacoes(String sessionId);
        [OperationContract]
        OrdensDeCarregamentoAEmitirDTO ListaOrdensDeCarregamentoAEmitir(String sessionId);
        [OperationContract]
        List<InventarioDeRacoesEmGranja> ListaInventarios(String sessionId, int ano, int mes);
        [OperationContract]
        List<InventarioDeRacoesEmGranja> ListaInventariosVazios(String sessionId, List<Granja> granjas, int ano, int mes);
        [OperationContract]
        InventarioDeRacoesEmGranja ConsultaInventario(String sessionId, int idInventario);
        [OperationContract]
        List<MesEAno> ListaMesesDeInventarios(String sessionId);
        [OperationContract]
        InventarioDeRacoesEmGranja SalvaInventario(String sessionId, InventarioDeRacoesEmGranja inventario);
        [OperationContract]
        void ExcluiInventario(String sessionId, InventarioDeRacoesEmGranja inventario);
        [OperationContract]
        IEnumerable<ViewIngredienteDePedido> ListaDemandaDeIngredientesParaRacoes(String sessionId, DateTime dataInicial, DateTime dataFinal);
        [OperationContract]
        List<ConsumoDeIngredienteDeRacaoDTO> ListaConsumoDeIngredientesdeRacao(String sessionId, DateTime dataInicial, DateTime dataFinal);
        [OperationContract]
        List<CustoComRacaoDTO> ListaCustosComRacoes(String sessionId, DateTime dataInicial, DateTime dataFinal);
        [OperationContract]
        List<ProducaoDeRacaoDTO> ListaProducaoDeRacoes(String sessionId, DateTime dataInicial, DateTime dataFinal);
        [OperationContract]
        RelatorioDeConsumoDeRacoesDTO ConsultaRelatorioDeConsumoDeRacoes(String sessionId, DateTime dataInicial, DateTime dataFinal);
        [OperationContract]
        List<ConsumoDeRacaoBO> ListaConsumosDeRacoesDoCentroDeCustosEDataDeReferencia(String sessionId, int idCentroDeCusto, DateTime dataDeReferencia);
        [OperationContract]
        ConsumoDeRacaoBO ConsultaConsumoDeRacao(String sessionId, int idConsumo);
        [OperationContract]
        IdentificadorDTO SalvaConsumoDeRacao(String sessionId, ConsumoDeRacaoBO consumo);
        [OperationContract]
        void ExcluiConsumosDeRacoes(String sessionId, List<int> idsConsumos);
    }
}
