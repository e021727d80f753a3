/*
 * Declares a second WCF contract for stock. It covers locating stock (latest balances, storage
 * addresses and their sections and shelves), scales and weighings, and a stock report by business
 * unit. Every operation takes a sessionId string first. Scales come back either as BalancaProxy
 * lists or as full Balanca entities. The lock and unlock calls return a Balanca, while
 * BalancaBloqueada answers with a bool.
 */
using System;
using System.Collections.Generic;
using System.ServiceModel;
using Domain.bo;
using Domain.dto;
using Domain.entity;
using Domain.proxy;
using Domain.view;

namespace SelleZaDataServices.services
{
  [ServiceContract]
  public interface IEstoquesService2
  {
    #region  Localizando

    [OperationContract]
    IEnumerable<View_ultimoSaldoDeEstoque> ListaUltimosSaldosDeEstoque(string sessionId);

    [OperationContract]
    IEnumerable<EnderecoDeEstoque> ListaEnderecosDeEstoque(string sessionId, int idLocalDeArmazenagem);

    [OperationContract]
    EnderecoDeEstoque ConsultaEnderecoDeEstoque(string sessionId, int idItemDeEstoque, int idLocalDeArmazenagem);

    [OperationContract]
    EnderecoDeEstoque SalvaEnderecoDeEstoque(string sessionId, EnderecoDeEstoque enderecoDeEstoque);

    /// <summary>
    /// Takes the whole EnderecoDeEstoque rather than an id, so a client passes an object like those
    /// from ListaEnderecosDeEstoque or ConsultaEnderecoDeEstoque; the latter looks one up by item
    /// and location ids.
    /// </summary>
    [OperationContract]
    void ExcluiEnderecoDeEstoque(string sessionId, EnderecoDeEstoque enderecoDeEstoque);

    [OperationContract]
    IEnumerable<string> ListaSecoesPorLocalDeArmazenagem(string sessionId, int idLocalDeArmazenagem);

    [OperationContract]
    IEnumerable<string> ListaPrateleirasPorLocalDeArmazenagem(string sessionId, int idLocalDeArmazenagem);

    #endregion

    #region Balança

    [OperationContract]
    List<BalancaProxy> ListaBalancas(string sessionId);

    [OperationContract]
    List<BalancaProxy> ListaBalancasAutorizadas(string sessionId, int idUsuario);

    [OperationContract]
    Balanca ConsultaBalanca(string sessionId, int id);

    [OperationContract]
    Balanca ConsultaBalancaVinculadaAComputador(string sessionId, string nomeDoComputador);

    [OperationContract]
    Balanca SalvaBalanca(string sessionId, Balanca balanca);

    [OperationContract]
    void ExcluiBalanca(string sessionId, int id);

    [OperationContract]
    Balanca BloqueiaBalanca(string sessionId, int id);

    [OperationContract]
    Balanca DesbloqueiaBalanca(string sessionId, int id);

    [OperationContract]
    bool BalancaBloqueada(string sessionId, int idBalanca);

    /// <summary>
    /// Takes the same scale id and date range as ListaPesagens; this one returns PesagemProxy
    /// items, the other full Pesagem entities.
    /// </summary>
    [OperationContract]
    List<PesagemProxy> ListaPesagensProxy(string sessionId, int idBalanca, DateTime dataInicial, DateTime dataFinal);

    [OperationContract]
    List<Pesagem> ListaPesagens(string sessionId, int idBalanca, DateTime dataInicial, DateTime dataFinal);

    [OperationContract]
    List<PesagemProxy> ListaPesagensSemVinculo(string sessionId);

    [OperationContract]
    List<PesagemProxy> ListaPesagensDeExpedicaoSemVinculo(string sessionId);

    [OperationContract]
    List<PesagemProxy> ListaPesagensDeRecepcaoSemVinculo(string sessionId);

    [OperationContract]
    List<Domain.dto.MotoristaDTO> ListaMotoristas(string sessionId);

    [OperationContract]
    Pesagem ConsultaPesagem(string sessionId, int idPesagem);

    [OperationContract]
    Pesagem SalvaPesagem(string sessionId, Pesagem pesagem);

    /// <summary>
    /// Batch counterpart of SalvaPesagem: takes any IEnumerable&lt;Pesagem&gt; and returns a
    /// List&lt;Pesagem&gt;, with a manterBloqueio flag that the single save lacks.
    /// </summary>
    [OperationContract]
    List<Pesagem> SalvaPesagens(string sessionId, IEnumerable<Pesagem> pesagens, bool manterBloqueio);

    #endregion

    #region Estoque Por Unidade de Negócio

    /// <summary>
    /// Both id sets are IEnumerable&lt;int&gt;, so one call can cover several companies and
    /// business units, and the result comes back as a single EstoquePorUnidadeDeNegocioDTO.
    /// </summary>
    [OperationContract]
    EstoquePorUnidadeDeNegocioDTO MontaRelatorioDeEstoquePorUnidadeDeNegocio(
            string sessionId,
            IEnumerable<int> idsEmpresas,
            IEnumerable<int> idsUnidadesDeNegocio);

    #endregion
  }
}
