/*
 * Represents one line of a purchase order as a LINQ to SQL row. Properties marked with Column map
 * to table columns; the rest carry lookup, display and child-collection data that other code must
 * fill. Each setter stores its value and calls the inherited OnPropertyChanged, and all but
 * TimeStamp first return early when the new value equals the stored one. The two computed
 * properties keep no state of their own. The setters of their inputs also raise the computed
 * property's name, so bound views refresh the derived value.
 */
using System;
using System.Collections.Generic;
using System.Linq.Expressions;
using System.Data.Linq.Mapping;

namespace Domain.entity
{
  /// <summary>
  /// The Table attribute gives no Name, so LINQ to SQL maps this class to a table with the class's
  /// own name.
  /// </summary>
  [Table]
  public class ItemDeOrdemDeCompra : BasicEntity
  {
    private int _Id;
    /// <summary>
    /// IsDbGenerated means the database assigns the key on insert, and LINQ to SQL writes it back
    /// through this setter after the changes are submitted.
    /// </summary>
    [System.Data.Linq.Mapping.Column(IsPrimaryKey = true, IsDbGenerated = true)]
    public override int Id
    {
      get { return _Id; }
      set
      {
        // The equality guard stops a notification, and any work that listeners do, when the same
        // key is assigned again.
        if (((_Id == value)))
          return;
        _Id = value;
        OnPropertyChanged("Id");
      }
    }
    private byte[] _TimeStamp;
    /// <summary>
    /// IsVersion makes LINQ to SQL use this column for optimistic concurrency when updating or
    /// deleting, and refresh it after each submit.
    /// </summary>
    [System.Data.Linq.Mapping.Column(IsVersion = true)]
    public override byte[] TimeStamp
    {
      get { return _TimeStamp; }
      // There is no equality guard here, so every assignment raises the notification, even when
      // the same array is assigned again.
      set { _TimeStamp = value; OnPropertyChanged("TimeStamp"); }
    }
    private decimal _Quantidade;
    [System.Data.Linq.Mapping.Column]
    public decimal Quantidade
    {
      get { return _Quantidade; }
      set
      {
        if (((_Quantidade.Equals(value))))
          return;
        _Quantidade = value;
        // SaldoAReceber is computed from Quantidade, so its notification is raised too; without
        // it, bound views would keep showing the old balance.
        OnPropertyChanged("SaldoAReceber");
        OnPropertyChanged("Quantidade");
      }
    }
    private int _IdOrdem;
    [System.Data.Linq.Mapping.Column]
    public int IdOrdem
    {
      get { return _IdOrdem; }
      set
      {
        if (((_IdOrdem == value)))
          return;
        _IdOrdem = value;
        OnPropertyChanged("IdOrdem");
      }
    }
    /// <summary>
    /// Nullable Equals treats two nulls as equal and null against a value as different, so clearing
    /// an already empty link raises nothing.
    /// </summary>
    private int? _IdItemDeEstoque;
    [System.Data.Linq.Mapping.Column]
    public int? IdItemDeEstoque
    {
      get { return _IdItemDeEstoque; }
      set
      {
        if (((_IdItemDeEstoque.Equals(value))))
          return;
        _IdItemDeEstoque = value;
        OnPropertyChanged("IdItemDeEstoque");
      }
    }
    private string _NomeDoItem;
    [System.Data.Linq.Mapping.Column]
    public string NomeDoItem
    {
      get { return _NomeDoItem; }
      set
      {
        // Ordinal comparison is exact and case-sensitive, so "abc" to "ABC" counts as a change;
        // two nulls compare equal and skip the notification.
        if ((string.Equals(_NomeDoItem, value, StringComparison.Ordinal)))
          return;
        _NomeDoItem = value;
        OnPropertyChanged("NomeDoItem");
      }
    }
    private string _Especificacao;
    [System.Data.Linq.Mapping.Column]
    public string Especificacao
    {
      get { return _Especificacao; }
      set
      {
        if ((string.Equals(_Especificacao, value, StringComparison.Ordinal)))
          return;
        _Especificacao = value;
        OnPropertyChanged("Especificacao");
      }
    }
    private string _Referencia;
    [System.Data.Linq.Mapping.Column]
    public string Referencia
    {
      get { return _Referencia; }
      set
      {
        if ((string.Equals(_Referencia, value, StringComparison.Ordinal)))
          return;
        _Referencia = value;
        OnPropertyChanged("Referencia");
      }
    }
    private string _Observacoes;
    [System.Data.Linq.Mapping.Column]
    public string Observacoes
    {
      get { return _Observacoes; }
      set
      {
        if ((string.Equals(_Observacoes, value, StringComparison.Ordinal)))
          return;
        _Observacoes = value;
        OnPropertyChanged("Observacoes");
      }
    }
    private decimal _PrecoUnitario;
    [System.Data.Linq.Mapping.Column]
    public decimal PrecoUnitario
    {
      get { return _PrecoUnitario; }
      set
      {
        if (((_PrecoUnitario.Equals(value))))
          return;
        _PrecoUnitario = value;
        OnPropertyChanged("PrecoUnitario");
      }
    }
    private decimal _ValorDaCompra;
    [System.Data.Linq.Mapping.Column]
    public decimal ValorDaCompra
    {
      get { return _ValorDaCompra; }
      set
      {
        if (((_ValorDaCompra.Equals(value))))
          return;
        _ValorDaCompra = value;
        OnPropertyChanged("ValorDaCompra");
      }
    }
    /// <summary>
    /// The guard uses == on a plain int; this and IdOrdem are non-nullable foreign keys, so an
    /// unset value is 0, not null.
    /// </summary>
    private int _IdUnidadeDeMedida;
    [System.Data.Linq.Mapping.Column]
    public int IdUnidadeDeMedida
    {
      get { return _IdUnidadeDeMedida; }
      set
      {
        if (((_IdUnidadeDeMedida == value)))
          return;
        _IdUnidadeDeMedida = value;
        OnPropertyChanged("IdUnidadeDeMedida");
      }
    }
    private string _Prioridade;
    [System.Data.Linq.Mapping.Column]
    public string Prioridade
    {
      get { return _Prioridade; }
      set
      {
        if ((string.Equals(_Prioridade, value, StringComparison.Ordinal)))
          return;
        _Prioridade = value;
        OnPropertyChanged("Prioridade");
      }
    }
    private string _Aplicacao;
    [System.Data.Linq.Mapping.Column]
    public string Aplicacao
    {
      get { return _Aplicacao; }
      set
      {
        if ((string.Equals(_Aplicacao, value, StringComparison.Ordinal)))
          return;
        _Aplicacao = value;
        OnPropertyChanged("Aplicacao");
      }
    }
    private int? _IdItemDeImobilizado;
    [System.Data.Linq.Mapping.Column]
    public int? IdItemDeImobilizado
    {
      get { return _IdItemDeImobilizado; }
      set
      {
        if (((_IdItemDeImobilizado.Equals(value))))
          return;
        _IdItemDeImobilizado = value;
        OnPropertyChanged("IdItemDeImobilizado");
      }
    }
    private string _ReferenciaAlternativa;
    [System.Data.Linq.Mapping.Column]
    public string ReferenciaAlternativa
    {
      get { return _ReferenciaAlternativa; }
      set
      {
        if ((string.Equals(_ReferenciaAlternativa, value, StringComparison.Ordinal)))
          return;
        _ReferenciaAlternativa = value;
        OnPropertyChanged("ReferenciaAlternativa");
      }
    }
    private decimal _Desconto;
    [System.Data.Linq.Mapping.Column]
    public decimal Desconto
    {
      get { return _Desconto; }
      set
      {
        if (((_Desconto.Equals(value))))
          return;
        _Desconto = value;
        OnPropertyChanged("Desconto");
      }
    }
    private decimal _ValorBruto;
    [System.Data.Linq.Mapping.Column]
    public decimal ValorBruto
    {
      get { return _ValorBruto; }
      set
      {
        if (((_ValorBruto.Equals(value))))
          return;
        _ValorBruto = value;
        OnPropertyChanged("ValorBruto");
      }
    }
    private decimal _ValorRateioDesconto;
    [System.Data.Linq.Mapping.Column]
    public decimal ValorRateioDesconto
    {
      get { return _ValorRateioDesconto; }
      set
      {
        if (((_ValorRateioDesconto.Equals(value))))
          return;
        _ValorRateioDesconto = value;
        OnPropertyChanged("ValorRateioDesconto");
      }
    }
    private decimal _ValorUnitarioMedio;
    /// <summary>
    /// DbType float declares the column as floating point while the property is decimal, so values
    /// pass through a conversion when they are read or written.
    /// </summary>
    [System.Data.Linq.Mapping.Column(DbType = "float")]
    public decimal ValorUnitarioMedio
    {
      get { return _ValorUnitarioMedio; }
      set
      {
        if (((_ValorUnitarioMedio.Equals(value))))
          return;
        _ValorUnitarioMedio = value;
        OnPropertyChanged("ValorUnitarioMedio");
      }
    }
    private string _Destino;
    [System.Data.Linq.Mapping.Column]
    public string Destino
    {
      get { return _Destino; }
      set
      {
        if ((string.Equals(_Destino, value, StringComparison.Ordinal)))
          return;
        _Destino = value;
        OnPropertyChanged("Destino");
      }
    }
    private decimal _ValorNaoReembolsavel;
    [System.Data.Linq.Mapping.Column]
    public decimal ValorNaoReembolsavel
    {
      get { return _ValorNaoReembolsavel; }
      set
      {
        if (((_ValorNaoReembolsavel.Equals(value))))
          return;
        _ValorNaoReembolsavel = value;
        OnPropertyChanged("ValorNaoReembolsavel");
      }
    }
    /// <summary>
    /// This and every property below it lack a Column attribute, so LINQ to SQL neither loads nor
    /// saves them; other code must fill them.
    /// </summary>
    private string _CodigoDeFrota;
    public string CodigoDeFrota
    {
      get { return _CodigoDeFrota; }
      set
      {
        if ((string.Equals(_CodigoDeFrota, value, StringComparison.Ordinal)))
          return;
        _CodigoDeFrota = value;
        // CodigoEDescricaoDeItemDeImobilizado is built from this value, so its notification comes
        // first, then this property's own.
        OnPropertyChanged("CodigoEDescricaoDeItemDeImobilizado");
        OnPropertyChanged("CodigoDeFrota");
      }
    }
    private string _UnidadeDeTrabalho;
    public string UnidadeDeTrabalho
    {
      get { return _UnidadeDeTrabalho; }
      set
      {
        if ((string.Equals(_UnidadeDeTrabalho, value, StringComparison.Ordinal)))
          return;
        _UnidadeDeTrabalho = value;
        OnPropertyChanged("UnidadeDeTrabalho");
      }
    }
    private string _DescricaoDeItemDeImobilizado;
    public string DescricaoDeItemDeImobilizado
    {
      get { return _DescricaoDeItemDeImobilizado; }
      set
      {
        if ((string.Equals(_DescricaoDeItemDeImobilizado, value, StringComparison.Ordinal)))
          return;
        _DescricaoDeItemDeImobilizado = value;
        // The combined property also depends on this description, so both notifications are
        // raised, as in the CodigoDeFrota setter.
        OnPropertyChanged("CodigoEDescricaoDeItemDeImobilizado");
        OnPropertyChanged("DescricaoDeItemDeImobilizado");
      }
    }
    /// <summary>
    /// Joins code and description, each only when non-null. "F12" with "Trator" gives "F12 Trator".
    /// "F12" with a null description gives "F12 " with a trailing space. Both null give an empty
    /// string, never null.
    /// </summary>
    public string CodigoEDescricaoDeItemDeImobilizado
    {
      get
      {
        string ret = "";
        if (CodigoDeFrota != null)
          ret += CodigoDeFrota + " ";
        if (DescricaoDeItemDeImobilizado != null)
          ret += DescricaoDeItemDeImobilizado;
        return ret;
      }
    }
    private string _AbreviaturaDaUnidade;
    public string AbreviaturaDaUnidade
    {
      get { return _AbreviaturaDaUnidade; }
      set
      {
        if ((string.Equals(_AbreviaturaDaUnidade, value, StringComparison.Ordinal)))
          return;
        _AbreviaturaDaUnidade = value;
        OnPropertyChanged("AbreviaturaDaUnidade");
      }
    }
    /// <summary>
    /// This value is not persisted here. It changes the balance, so it raises SaldoAReceber as
    /// well.
    /// </summary>
    private decimal _QuantidadeRecebida;
    public decimal QuantidadeRecebida
    {
      get { return _QuantidadeRecebida; }
      set
      {
        if (((_QuantidadeRecebida.Equals(value))))
          return;
        _QuantidadeRecebida = value;
        OnPropertyChanged("SaldoAReceber");
        OnPropertyChanged("QuantidadeRecebida");
      }
    }
    /// <summary>
    /// Plain subtraction with no clamping. Quantidade 10 and QuantidadeRecebida 4 give 6. Receiving
    /// 12 of 10 gives -2.
    /// </summary>
    public decimal SaldoAReceber
    {
      get { return (Quantidade - QuantidadeRecebida); }
    }
    /// <summary>
    /// The currency id and name are not mapped, so they are display data filled alongside the row,
    /// and saving the row does not change them.
    /// </summary>
    private int _IdMoeda;
    public int IdMoeda
    {
      get { return _IdMoeda; }
      set
      {
        if (((_IdMoeda == value)))
          return;
        _IdMoeda = value;
        OnPropertyChanged("IdMoeda");
      }
    }
    private string _NomeDaMoeda;
    public string NomeDaMoeda
    {
      get { return _NomeDaMoeda; }
      set
      {
        if ((string.Equals(_NomeDaMoeda, value, StringComparison.Ordinal)))
          return;
        _NomeDaMoeda = value;
        OnPropertyChanged("NomeDaMoeda");
      }
    }
    private string _NumeroDoPedido;
    public string NumeroDoPedido
    {
      get { return _NumeroDoPedido; }
      set
      {
        if ((string.Equals(_NumeroDoPedido, value, StringComparison.Ordinal)))
          return;
        _NumeroDoPedido = value;
        OnPropertyChanged("NumeroDoPedido");
      }
    }
    /// <summary>
    /// The guard compares list references, so a new list with the same items still raises. Adding
    /// or removing items in the current list raises nothing, and the list may be null until
    /// assigned.
    /// </summary>
    private List<EntregaDeCompra> _Entregas;
    public List<EntregaDeCompra> Entregas
    {
      get { return _Entregas; }
      set
      {
        if (((_Entregas == value)))
          return;
        _Entregas = value;
        OnPropertyChanged("Entregas");
      }
    }
    private List<ItemDeRequisicaoDeCompra> _ItensDeRequisicoes;
    /// <summary>
    /// Same rules as Entregas: notification fires only when a different list instance is assigned,
    /// not when its contents change.
    /// </summary>
    public List<ItemDeRequisicaoDeCompra> ItensDeRequisicoes
    {
      get { return _ItensDeRequisicoes; }
      set
      {
        if (((_ItensDeRequisicoes == value)))
          return;
        _ItensDeRequisicoes = value;
        OnPropertyChanged("ItensDeRequisicoes");
      }
    }
  }
}
