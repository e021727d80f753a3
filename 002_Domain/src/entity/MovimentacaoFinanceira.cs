/*
 * Maps a financial movement row for LINQ to SQL and exposes values derived from it for display.
 * Column-mapped properties persist through private fields or fields inherited from
 * ContabilizavelEntity. Some setters also set State to MODIFIED, or copy the value into inherited
 * fields such as historico and dataReferencia. Natureza, IsSaldo and IsConciliacao feed the
 * unmapped IsEntrada, IsSaida, ValorEntrada and ValorSaida, so their setters also report those
 * names. Members without Column, such as the linked accounting entry, advance and instalment
 * objects, exist only in memory.
 */
#region

using System;
using System.Data.Linq.Mapping;
using Domain.bo;
using Domain.type;
using RENRAVO.Infra.TypeExtension;
#endregion

namespace Domain.entity
{
  [Table]
  public class MovimentacaoFinanceira : ContabilizavelEntity
  {  
    #region "Campos"


    private int _id;
    private byte[] _tmsp;
    private int _idContaCorrente;
    /// <summary>
    /// Today's local date is relabelled as UTC without shifting the clock value, matching what the
    /// Data setter does.
    /// </summary>
    private DateTime _data = DateTime.SpecifyKind(DateTime.Today, DateTimeKind.Utc);
    private string _descricao;
    private string _situacao;
    private int? _idConciliacaoDeSaldo;
    /// <summary>
    /// Defaults to DateTime.MinValue with unspecified kind until a value is set.
    /// </summary>
    private DateTime _dataVencimento;
    private string _origem;
    private string _natureza;
    private string _nomeFavorecido;
    private int _idClienteFornecedor;
    private string _numeroDocumentoBancario;
    private int? _idTransferencia;
    private bool _isSaldo;
    private bool _isConciliacao;
    private decimal _valorSaldo;
    private int? _idNotaDeDebito;
    private string _descricaoDaNotaDeDebito;
    private LancamentoContabilBO _lancamentoContabil;
    private Adiantamento _adiantamento;
    private ParcelamentoBO _parcelamento;
    private int? _idRecibo;

    #endregion


    #region "Métodos e Propriedades"

    [Column(IsPrimaryKey = true, IsDbGenerated = true)]
    public override int Id
    {
      get { return _id; }
      set
      {
        if (_id == value) return;
        _id = value;
        OnPropertyChanged("Id");
      }
    }

    [Column(IsVersion = true)]
    public override byte[] TimeStamp
    {
      get { return _tmsp; }
      set
      {
        _tmsp = value;
        OnPropertyChanged("TimeStamp");
      }
    }

    [Column]
    public int IdContaCorrente
    {
      get { return _idContaCorrente; }
      set
      {
        // State is set to MODIFIED only when the value differs, but the assignment and
        // OnPropertyChanged run even for an equal value.
        if (_idContaCorrente != value)
          State = State.MODIFIED;
        _idContaCorrente = value;
        OnPropertyChanged("IdContaCorrente");
      }
    }

    [Column]
    public DateTime Data
    {
      get { return _data; }
      set
      {
        // DateTime.Equals compares ticks only, so a value with equal ticks but a different Kind
        // returns here and the stored Kind is kept.
        if (DateTime.Equals(_data, value)) return;
        // SpecifyKind only relabels the value as UTC and does not convert it: a local 10:00 is
        // stored as 10:00 UTC.
        _data = DateTime.SpecifyKind(value, DateTimeKind.Utc);
        OnPropertyChanged("Data");
        // The same UTC-labelled date is copied into the inherited dataReferencia, so the two stay
        // in step whenever Data changes.
        dataReferencia = DateTime.SpecifyKind(value, DateTimeKind.Utc);
        
      }
    }

    [Column]
    public DateTime DataVencimento
    {
      get { return _dataVencimento; }
      set
      {
        if (DateTime.Equals(_dataVencimento, value)) return;
       _dataVencimento = DateTime.SpecifyKind(value, DateTimeKind.Utc); 
        OnPropertyChanged("DataVencimento");
      }
    }

    [Column]
    public override decimal Valor
    {
      // The backing field valor is inherited from the base class.
      get { return valor; }
      set
      {
        if (valor != value)
          State = State.MODIFIED;
        valor = value;
        OnPropertyChanged("Valor");
      }
    }

    [Column]
    public string Descricao
    {
      get { return _descricao; }
      set
      {
        if (_descricao != value)
          State = State.MODIFIED;
        // The stored text is passed through LimitLength(150) before it is kept.
        _descricao = value.LimitLength(150);
        OnPropertyChanged("Descricao");
        // The inherited historico receives the stored text rather than the raw input value.
        historico = _descricao;
      }
    }

    [Column]
    public string Situacao
    {
      get { return _situacao; }
      set
      {
        if (_situacao != value)
          State = State.MODIFIED;
        _situacao = value;
        // TextoSituacao is computed from Situacao, so it is reported as changed together with it.
        OnPropertyChanged("TextoSituacao");
        OnPropertyChanged("Situacao");
      }
    }

    [Column(CanBeNull = true)]
    public int? IdConciliacaoDeSaldo
    {
      get { return _idConciliacaoDeSaldo; }
      set
      {
        if (Nullable.Equals(_idConciliacaoDeSaldo, value)) return;

        // Past the equality guard the values always differ, so every accepted change sets State to
        // MODIFIED.
        if (_idConciliacaoDeSaldo != value)
          State = State.MODIFIED;

        _idConciliacaoDeSaldo = value;
        OnPropertyChanged("IdConciliacaoDeSaldo");
      }
    }

    [Column(CanBeNull = true)]
    public string Origem
    {
      get { return _origem; }
      set
      {
        if (string.Equals(_origem, value, StringComparison.Ordinal)) return;
        _origem = value;
        OnPropertyChanged("Origem");
      }
    }

    [Column]
    public string Natureza
    {
      get { return _natureza; }
      set
      {
        if (string.Equals(_natureza, value, StringComparison.Ordinal)) return;
        _natureza = value;
        // IsEntrada, IsSaida, ValorEntrada and ValorSaida all read Natureza, so each is reported
        // before Natureza itself.
        OnPropertyChanged("IsEntrada");
        OnPropertyChanged("IsSaida");
        OnPropertyChanged("ValorEntrada");
        OnPropertyChanged("ValorSaida");
        OnPropertyChanged("Natureza");
      }
    }

    /// <summary>
    /// The property has no setter, so Storage lets LINQ to SQL fill the inherited idAnoAgricola
    /// field directly when loading rows.
    /// </summary>
    [Column(Storage = "idAnoAgricola")]
    public override int IdAnoAgricola
    {
      get
      {
        return idAnoAgricola;
      }
    }

    [Column]
    public string NomeFavorecido
    {
      get { return _nomeFavorecido; }
      set
      {
        if (string.Equals(_nomeFavorecido, value, StringComparison.Ordinal)) return;
        _nomeFavorecido = value;
        OnPropertyChanged("NomeFavorecido");
      }
    }

    [Column]
    public string NumeroDoDocumento
    {
      get { return numeroDocumento; }
      set
      {
        // The comparison goes through the getter and so reads the inherited numeroDocumento.
        if (string.Equals(NumeroDoDocumento, value, StringComparison.Ordinal))
          return;
        numeroDocumento = value;
        OnPropertyChanged("NumeroDoDocumento");
      }
    }

    [Column]
    public int IdClienteFornecedor
    {
      get { return _idClienteFornecedor; }
      set
      {
        if (_idClienteFornecedor == value) return;
        _idClienteFornecedor = value;
        OnPropertyChanged("IdClienteFornecedor");
      }
    }

    [Column]
    public string NumeroDoDocumentoBancario
    {
      get { return _numeroDocumentoBancario; }
      set
      {
        if (string.Equals(_numeroDocumentoBancario, value, StringComparison.Ordinal)) return;
        _numeroDocumentoBancario = value;
        OnPropertyChanged("NumeroDoDocumentoBancario");
      }
    }

    [Column]
    public int? IdTransferencia
    {
      get { return _idTransferencia; }
      set
      {
        if (Nullable.Equals(_idTransferencia, value)) return;
        _idTransferencia = value;
        OnPropertyChanged("IdTransferencia");
      }
    }

    public bool IsEntrada
    {
      // Returns false for any other value, including null; in that case IsSaida is false too.
      get { return Natureza == "ENTRADA"; }
      set
      {
        if (IsEntrada == value) return;
        // Setting true writes "ENTRADA" and false writes "SAIDA". If Natureza is null, IsEntrada
        // is already false, so setting false returns early and Natureza stays null.
        Natureza = value ? "ENTRADA" : "SAIDA";
        OnPropertyChanged("IsEntrada");
      }
    }

    public bool IsSaida
    {
      get { return Natureza == "SAIDA"; }
      set
      {
        if (IsSaida == value) return;
        // Mirror of IsEntrada: true writes "SAIDA", false writes "ENTRADA".
        Natureza = value ? "SAIDA" : "ENTRADA";
        OnPropertyChanged("IsSaida");
      }
    }

    /// <summary>
    /// Not Column-mapped, so the flag is never loaded from or saved to the table.
    /// </summary>
    public bool IsSaldo
    {
      get { return _isSaldo; }
      set
      {
        if (_isSaldo == value) return;
        _isSaldo = value;
        // ValorEntrada and ValorSaida return null while this flag is set, so both are reported as
        // changed.
        OnPropertyChanged("ValorEntrada");
        OnPropertyChanged("ValorSaida");
        OnPropertyChanged("IsSaldo");
      }
    }

    public bool IsConciliacao
    {
      get { return _isConciliacao; }
      set
      {
        if (_isConciliacao == value) return;
        _isConciliacao = value;
        OnPropertyChanged("ValorEntrada");
        OnPropertyChanged("ValorSaida");
        OnPropertyChanged("IsConciliacao");
      }
    }

    public decimal? ValorEntrada
    {
      get
      {
        // Balance and reconciliation rows show no amount in either column. For a normal row with
        // Natureza "ENTRADA" and Valor 100, this returns 100 and ValorSaida returns null.
        if (IsSaldo || IsConciliacao) return null;
        if (Natureza != "ENTRADA")
          return null;
        return Valor;
      }
    }

    public decimal? ValorSaida
    {
      get
      {
        // Same rules as ValorEntrada, mirrored for outflows: with Natureza "SAIDA" and Valor 100,
        // this returns 100 and ValorEntrada returns null.
        if (IsSaldo || IsConciliacao) return null;
        if (Natureza != "SAIDA")
          return null;
        return Valor;
      }
    }

    public decimal ValorSaldo
    {
      get { return _valorSaldo; }
      set
      {
        if (decimal.Equals(_valorSaldo, value)) return;
        _valorSaldo = value;
        OnPropertyChanged("ValorSaldo");
      }
    }

    public string TextoSituacao
    {
      // "N" is shown as an empty string; any other value, null included, is passed through
      // unchanged.
      get { return Situacao == "N" ? string.Empty : Situacao; }
    }

    // Propriedade para auxilir na exibição de informações relacionadas a NotaDeDebito e Movimentação da Nota de Debito
    public int? IdNotaDeDebito
    {
      get { return _idNotaDeDebito; }
      set
      {
        if (Nullable.Equals(_idNotaDeDebito, value)) return;
        _idNotaDeDebito = value;
        OnPropertyChanged("IdNotaDeDebito");
      }
    }

    public string DescricaoDaNotaDeDebito
    {
      get { return _descricaoDaNotaDeDebito; }
      set
      {
        if (string.Equals(_descricaoDaNotaDeDebito, value, StringComparison.Ordinal)) return;
        _descricaoDaNotaDeDebito = value;
        OnPropertyChanged("DescricaoDaNotaDeDebito");
      }
    }

    public override string OrigemDoLancamento
    {
      get
      {
        // A fixed tag that identifies this entity type as the source of the accounting entry.
        return "MovimentacaoFinanceira";
      }
    }

    public LancamentoContabilBO LancamentoContabil
    {
      get
      {
        return _lancamentoContabil;
      }
      set
      {
        // Assigning a value equal under == is ignored, so no change is reported.
        if (_lancamentoContabil == value) return;
        _lancamentoContabil = value;
        OnPropertyChanged("LancamentoContabil");
      }
    }

    public Adiantamento Adiantamento
    {
      get { return _adiantamento; }
      set
      {
        if (_adiantamento == value) return;
        _adiantamento = value;
        OnPropertyChanged("Adiantamento");
      }
    }

    public ParcelamentoBO Parcelamento
    {
      get { return _parcelamento; }
      set
      {
        if (_parcelamento == value) return;
        _parcelamento = value;
        OnPropertyChanged("Parcelamento");
      }
    }

    // Propriedade para armazenar o identificador do Recibo associado a Conta
    public int? IdRecibo
    {
      get { return _idRecibo; }
      set
      {
        if (Nullable.Equals(_idRecibo, value)) return;
        _idRecibo = value;
        OnPropertyChanged("IdRecibo");
      }
    }
    #endregion
  }
}
