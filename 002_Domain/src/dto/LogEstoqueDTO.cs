using System;

namespace Domain.dto {
  /// <summary>
  /// This is the filter for the stock movement log. DataInicial is not nullable and defaults to
  /// DateTime.MinValue. Nothing here keeps MenorId at or below MaiorId, and both default to 0.
  /// </summary>
  public class LogEstoqueDTO : DTOBase {

    private int idLocal;
    public int IdLocal {
      get {
        return this.idLocal;
      }
      set {
        if (this.idLocal == value)
          return;
        this.idLocal = value;
        this.OnPropertyChanged("IdLocal");
      }
    }
    private int idItem;
    public int IdItem {
      get {
        return this.idItem;
      }
      set {
        if (this.idItem == value)
          return;
        this.idItem = value;
        this.OnPropertyChanged("IdItem");
      }
    }
    private string numeroDoLote;
    /// <summary>
    /// Objetivo: O lote que se deseja ver a movimentação
    /// Tipo: String
    /// Tamanho: 
    /// Valor padrão: 
    /// Nulo: Sim
    /// </summary>
    public string NumeroDoLote {
      get {
        return this.numeroDoLote;
      }
      set {
        // The comparison is ordinal, so a lot number that differs only in case counts as a change.
        if (string.Equals(this.numeroDoLote, value, StringComparison.Ordinal))
          return;
        this.numeroDoLote = value;
        this.OnPropertyChanged("NumeroDoLote");
      }
    }

    private System.DateTime dataInicial;
    /// <summary>
    /// Objetivo: A data inicial para a busca das movimentações
    /// Tipo: DateTime
    /// Tamanho: 
    /// Valor padrão: 
    /// Nulo: Não
    /// </summary>
    public System.DateTime DataInicial {
      get {
        return this.dataInicial;
      }
      set {
        // DateTime.Equals ignores Kind, so changing only the Kind raises no notification.
        if (DateTime.Equals(this.dataInicial, value))
          return;
        this.dataInicial = value;
        this.OnPropertyChanged("DataInicial");
      }
    }

    private int menorId;
    /// <summary>
    /// Objetivo: O menor ID selecionado
    /// Tipo: int
    /// Tamanho: 
    /// Valor padrão: 0
    /// Nulo: Não
    /// </summary>
    public int MenorId {
      get {
        return this.menorId;
      }
      set {
        if (this.menorId == value)
          return;
        this.menorId = value;
        this.OnPropertyChanged("MenorId");
      }
    }
    private int maiorId;
    /// <summary>
    /// Objetivo: O maior ID selecionado
    /// Tipo: int
    /// Tamanho: 
    /// Valor padrão: 0
    /// Nulo: Não
    /// </summary>
    public int MaiorId {
      get {
        return this.maiorId;
      }
      set {
        if (this.maiorId == value)
          return;
        this.maiorId = value;
        this.OnPropertyChanged("MaiorId");
      }
    } 
  }
}
