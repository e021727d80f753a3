using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace Domain.dto
{
  /// <summary>
  /// Holds the bills-to-pay rows together with the lookup lists a screen needs to fill its filters
  /// and columns; each list is replaced whole, and every setter raises a change notice only when a
  /// different list instance is assigned.
  /// </summary>
  public class ContasAPagarDTO : DTOBase
  {
    private List<Item> itens;
    public List<Item> Itens
    {
      get { return itens; }
      set
      {
        // The comparison is by reference, so adding to or removing from the current list raises no
        // notice; assign a new list to make bound views refresh.
        if (itens != value)
        {
          itens = value;
          // The string passed must match the property name exactly, or bound views listening for
          // this property will not update.
          OnPropertyChanged("Itens");
        }
      }
    }

    /// <summary>
    /// Same rule as Itens: replacing the list notifies, mutating it in place does not.
    /// </summary>
    private List<vo.GenericoVO> nomesDosFornecedores;
    /// <returns>A lista de fornecedores associada a esta conta</returns>
    public List<vo.GenericoVO> NomesDosFornecedores
    {
      get { return nomesDosFornecedores; }
      set
      {
        // Assigning null over a non-null list counts as a change and notifies; assigning null
        // twice does not.
        if (nomesDosFornecedores != value)
        {
          nomesDosFornecedores = value;
          OnPropertyChanged("NomesDosFornecedores");
        }
      }
    }

    private List<vo.GenericoVO> nomesFantasiaDosFornecedores;
    /// <returns>A lista de nomes fantasia dos fornecedores associada a esta conta</returns>
    public List<vo.GenericoVO> NomesFantasiaDosFornecedores
    {
      get { return nomesFantasiaDosFornecedores; }
      set
      {
        if (nomesFantasiaDosFornecedores != value)
        {
          nomesFantasiaDosFornecedores = value;
          OnPropertyChanged("NomesFantasiaDosFornecedores");
        }
      }
    }

    private List<vo.GenericoVO> empresas;
    /// <returns>A lista de empresas da conta a ser retornada</returns>
    public List<vo.GenericoVO> Empresas
    {
      get { return empresas; }
      set
      {
        if (empresas != value)
        {
          empresas = value;
          OnPropertyChanged("Empresas");
        }
      }
    }

    private List<vo.GenericoVO> unidadesDeNegocio;
    /// <returns>A lista de unidades de negocio da conta a ser retornado</returns>
    public List<vo.GenericoVO> UnidadesDeNegocio
    {
      get { return unidadesDeNegocio; }
      set
      {
        if (unidadesDeNegocio != value)
        {
          unidadesDeNegocio = value;
          OnPropertyChanged("UnidadesDeNegocio");
        }
      }
    }

    private List<vo.GenericoVO> moedas;
    /// <returns>A lista de moedas da conta a ser retornado</returns>
    public List<vo.GenericoVO> Moedas
    {
      get { return moedas; }
      set
      {
        if (moedas != value)
        {
          moedas = value;
          OnPropertyChanged("Moedas");
        }
      }
    }

    private List<vo.GenericoVO> tipos;
    /// <returns>Os tipos da conta a pagar a ser retornada</returns>
    public List<vo.GenericoVO> Tipos
    {
      get { return tipos; }
      set
      {
        if (tipos != value)
        {
          tipos = value;
          OnPropertyChanged("Tipos");
        }
      }
    }

    private List<vo.GenericoVO> contabilizacoes;
    /// <returns>as contabilizacoes da conta a pagar a ser retornada</returns>
    public List<vo.GenericoVO> Contabilizacoes
    {
      get { return contabilizacoes; }
      set
      {
        if (contabilizacoes != value)
        {
          contabilizacoes = value;
          OnPropertyChanged("Contabilizacoes");
        }
      }
    }

    private List<vo.GenericoVO> formasDeCobranca;
    /// <returns>as formas de cobranca da conta a pagar a ser retornada</returns>
    public List<vo.GenericoVO> FormasDeCobranca
    {
      get { return formasDeCobranca; }
      set
      {
        if (formasDeCobranca != value)
        {
          formasDeCobranca = value;
          OnPropertyChanged("FormasDeCobranca");
        }
      }
    }

    /// <summary>
    /// Tags1 and Tags2 are separate lookup lists that feed the Tag1 and Tag2 text of each item.
    /// </summary>
    private List<vo.GenericoVO> tags1;
    /// <returns>os tags1 da conta a pagar a ser retornada</returns>
    public List<vo.GenericoVO> Tags1
    {
      get { return tags1; }
      set
      {
        if (tags1 != value)
        {
          tags1 = value;
          OnPropertyChanged("Tags1");
        }
      }
    }

    private List<vo.GenericoVO> tags2;
    /// <returns>os tags2 da conta a pagar a ser retornada</returns>
    public List<vo.GenericoVO> Tags2
    {
      get { return tags2; }
      set
      {
        if (tags2 != value)
        {
          tags2 = value;
          OnPropertyChanged("Tags2");
        }
      }
    }
    
    private List<vo.GenericoVO> situacoesDoCodigoDeBarras;
    /// <returns>as situacoes do codigo de barras da conta a pagar a ser retornada</returns>
    public List<vo.GenericoVO> SituacoesDoCodigoDeBarras
    {
      get { return situacoesDoCodigoDeBarras; }
      set
      {
        if (situacoesDoCodigoDeBarras != value)
        {
          situacoesDoCodigoDeBarras = value;
          OnPropertyChanged("SituacoesDoCodigoDeBarras");
        }
      }
    }

    /// <summary>
    /// Classe para encapsular as informações da conta a ser retornada
    /// </summary>
    [DataContract(Name = "DC139", Namespace = "")]
    public class Item
    {
      /// <returns>O código/ chave primária da conta</returns>
      [DataMember (Name = "A")]
      public int Id { get; set; }

      /// <returns>O código/ chave primaria da empresa que é proprietária da conta</returns>
      [DataMember(Name = "B")]
      public int IdEmpresa { get; set; }

      /// <returns>O código/ chave primaria do fornecedor que deve a conta</returns>
      [DataMember(Name = "C")]
      public int IdFornecedor { get; set; }

      /// <returns>O código/ chave primaria do ano agricola em que a conta pertence</returns>
      [DataMember(Name = "D")]
      public int IdAnoAgricola { get; set; }

      /// <returns>O código/ chave primaria da moeda associada a conta</returns>
      [DataMember(Name = "E")]
      public int IdMoeda { get; set; }

      /// <returns>O código/ chave primaria da situacao do cambio da conta</returns>
      [DataMember(Name = "F")]
      public int IdSituacaoDoCambio { get; set; }
   
      /// <returns>A data de vencimento da conta</returns>
      [DataMember(Name = "G")]
      public int DataVencimentoInt { get; set; }

      /// <returns>A data de emissao da conta</returns>
      [DataMember(Name = "H", EmitDefaultValue = false)]
      public int? DataEmissaoInt { get; set; }

      /// <returns>O numero do documento da conta</returns>
      [DataMember(Name = "I", EmitDefaultValue = false)]
      public string NumeroDocumento { get; set; }

      /// <returns>O pedido da conta</returns>
      [DataMember(Name = "I1", EmitDefaultValue = false)]
      public string NumeroDoPedido { get; set; }

      /// <returns>O numero da parcela da conta</returns>
      [DataMember(Name = "J", EmitDefaultValue = false)]
      public string NumeroParcela { get; set; }
      
      /// <returns>O valor em moeda estrangeira com que a conta foi contratada</returns>
      [DataMember(Name = "K", EmitDefaultValue = false)]
      public decimal? ValorTotalEmMoedaEstrangeira { get; set; }

      /// <returns>O valor em reais da conta</returns>
      [DataMember(Name = "L")]
      public decimal Valor { get; set; }

      /// <returns>O valor em reais do principal da conta</returns>
      [DataMember(Name = "M")]
      public decimal ValorPrincipal { get; set; }

      /// <returns>O valor ja pago da conta</returns>
      [DataMember(Name = "N")]
      public decimal ValorPago { get; set; }

      /// <returns>A data do último pagamento atribuído à parcela</returns>
      [DataMember(Name = "O", EmitDefaultValue = false)]
      public int? DataDoUltimoPagamentoInt { get; set; }

      /// <returns>O valor a pagar da conta Valor - ValorPago</returns>
      [DataMember(Name = "P")]
      public decimal SaldoAPagar { get; set; }

      /// <returns>O valor dos adiantamentos para esta parcela</returns>
      [DataMember(Name = "Q")]
      public decimal SaldoDeAdiantamentos { get; set; }

      /// <returns>O valor do principal que foi pago</returns>
      [DataMember(Name = "R")]
      public decimal ValorPrincipalPago { get; set; }

      /// <returns>O valor que foi autorizado pelos aprovadores desta conta</returns>
      [DataMember(Name = "S")]
      public decimal ValorAutorizado { get; set; }

      /// <returns>As observações desta parcela</returns>
      [DataMember(Name = "T", EmitDefaultValue = false)]
      public string Observacoes { get; set; }

      /// <returns>String concatenada com os ids das categorias separados por "|"</returns>
      [DataMember(Name = "U", EmitDefaultValue = false)]
      public string IdsCategorias { get; set; }

      /// <returns>O código/ chave primaria do contrato de financiamento</returns>
      [DataMember(Name = "V", EmitDefaultValue = false)]
      public int? IdContratoDeFinanciamento { get; set; }

      /// <returns>O número do contrato de financiamento</returns>
      [DataMember(Name = "X", EmitDefaultValue = false)]
      public string NumeroDoContratoDeFinanciamento { get; set; }

      #region Os members abaixo não são serializados, exceto as chaves para a ixverenção, mas estão no item de contas a pagar

      /// <returns>O nome do Fornecedor</returns>
      [IgnoreDataMember]
      public string NomeDoFornecedor { get; set; }

      /// <returns>O nome e o código do Fornecedor</returns>
      [IgnoreDataMember]
      public string NomeECodigoDoFornecedor { get; set; }

      /// <returns>O nome fantasia do Fornecedor</returns>
      [IgnoreDataMember]
      public string NomeFantasiaDoFornecedor { get; set; }

      /// <returns>A empresa da conta a ser retornada</returns>
      [IgnoreDataMember]
      public string NomeDaEmpresa { get; set; }

      /// <returns>A unidade de negocio da conta a ser retornada</returns>
      [IgnoreDataMember]
      public string NomeDaUnidadeDeNegocio { get; set; }

      /// <returns>A moeda da conta a ser retornada</returns>
      [IgnoreDataMember]
      public string NomeDaMoeda { get; set; }

      /// <returns>Os nomes das categorias da conta a ser retornada</returns>
      [IgnoreDataMember]
      public string NomesDasCategorias { get; set; }

      /// <returns>O tipo da conta a pagar a ser retornada</returns>
      [IgnoreDataMember]
      public string Tipo { get; set; }

      /// <returns>A contabilizacao da conta a pagar a ser retornado</returns>
      [IgnoreDataMember]
      public string Contabilizacao { get; set; }

      /// <returns>A forma de cobranca da conta a pagar a ser retornado</returns>
      [IgnoreDataMember]
      public string FormaDeCobranca { get; set; }

      /// <returns>A conta a pagar associada a situacao do cambio a ser retornado</returns>
      [IgnoreDataMember]
      public string NomeDaSituacaoDoCambio { get; set; }

      /// <returns>A conta a pagar associada ao tag1 a ser retornada</returns>
      [IgnoreDataMember]
      public string Tag1 { get; set; }

      /// <returns>A conta a pagar associada ao tag2 a ser retornada</returns>
      [IgnoreDataMember]
      public string Tag2 { get; set; }

      /// <returns>A situação do código de barras da conta a pagar a ser retornado</returns>
      [IgnoreDataMember]
      public string SituacaoDoCodigoDeBarras { get; set; }

      #region As propriedades abaixo sao as versões em DateTime das propriedades de data da conta.
    
      /// <returns>A data de vencimento desta parcela</returns>
      [IgnoreDataMember]
      public DateTime DataVencimento { get; set; }

      /// <returns>A data de emissão desta parcela</returns>
      [IgnoreDataMember]
      public DateTime? DataEmissao { get; set; }

      /// <returns>A data do último pagamento atribuído à parcela</returns>
      [IgnoreDataMember]
      public DateTime? DataDoUltimoPagamento { get; set; }
       #endregion

      #region Estas propriedades são para a ixverençao com o Protheus

      /// <returns>As chaves das relações de empresas da conta a ser retornada para o caso de ixverenção com Protheus</returns>
      [DataMember(Name = "a", EmitDefaultValue = false)]
      public int? NomeDaEmpresaKey { get; set; }

      /// <returns>A chave das relações de unidades de negocio da conta a ser retornada para o caso de ixverenção com Protheus</returns>
      [DataMember(Name = "b", EmitDefaultValue = false)]
      public int? NomeDaUnidadeDeNegocioKey { get; set; }

      /// <returns>A chave das relações das moedas da conta a ser retornada para o caso de ixverenção com Protheus</returns>
      [DataMember(Name = "c", EmitDefaultValue = false)]
      public int? NomeDaMoedaKey { get; set; }

      /// <returns>A chave das relações dos tipos da conta a pagar a ser retornada para o caso de ixverenção com Protheus</returns>
      [DataMember(Name = "d", EmitDefaultValue = false)]
      public int? TipoKey { get; set; }

      /// <returns>A chave das relações das contabilizacoes da conta a pagar a ser retornada para o caso de ixverenção com Protheus</returns>
      [DataMember(Name = "e", EmitDefaultValue = false)]
      public int? ContabilizacaoKey { get; set; }

      /// <returns>A chave das relações das formas de cobranca da conta a pagar a ser retornada para o caso de ixverenção com Protheus</returns>
      [DataMember(Name = "f", EmitDefaultValue = false)]
      public int? FormaDeCobrancaKey { get; set; }

      /// <returns>A chave das relações da conta a pagar associada a situacao do cambio a ser retornada para o caso de ixverenção com Protheus</returns>
      [DataMember(Name = "g", EmitDefaultValue = false)]
      public int? NomeDaSituacaoDoCambioKey { get; set; }

      /// <returns>A chave das relações da conta a pagar associada ao tag1 a ser retornada para o caso de ixverenção com Protheus</returns>
      [DataMember(Name = "h", EmitDefaultValue = false)]
      public int? Tag1Key { get; set; }

      /// <returns>A chave das relações da conta a pagar associada ao tag2 a ser retornada para o caso de ixverenção com Protheus</returns>
      [DataMember(Name = "i", EmitDefaultValue = false)]
      public int? Tag2Key { get; set; }

      /// <returns>A chave das relação da situação do código de barras da conta a pagar a ser retornado para o caso de ixverenção com Protheus</returns>
      [DataMember(Name = "j", EmitDefaultValue = false)]
      public int? SituacaoDoCodigoDeBarrasKey { get; set; }

      #endregion
      #endregion

      /// <returns>o valor dos acréscimos e descontos incidentes no principal da conta a pagar</returns>
      public decimal ValorAcrescimosEDescontos
      {
        // Derived, never serialized: for Valor 1050 and ValorPrincipal 1000 this yields 50, and a
        // negative result means discounts outweigh additions.
        get { return Valor - ValorPrincipal; }
      }

      /// <returns>o saldo do principal da conta a pagar a pagar</returns>
      public decimal SaldoPrincipalAPagar
      {
        // Derived, never serialized: for ValorPrincipal 1000 and ValorPrincipalPago 400 this
        // yields 600; it can go negative when more principal is recorded as paid than is owed.
        get { return ValorPrincipal - ValorPrincipalPago; }
      }
    }
  }
}
