/*
 * Maps the ContratoDeServicos table to this class through the Table name, so the class name
 * differs from the table name. Besides keys and text columns, the four date setters stamp each
 * stored value as UTC through DateTime.SpecifyKind. SpecifyKind relabels the kind without shifting
 * the clock time. Each setter returns early on an equal value and otherwise stores it and raises a
 * change notification named after the property.
 */
using System;
using System.Data.Linq.Mapping;

namespace Domain.entity
{
  [Table(Name = "ContratoDeServicos")]
  public class ContratoDeServicosEntity : BasicEntity
  {
    #region Campos
    /// <summary>
    /// Backing fields for the date properties further down. Assigning them directly inside the
    /// class skips the UTC stamping done by the setters.
    /// </summary>
    private DateTime _DataContratacao;

    private DateTime _DataInicio;

    private DateTime _DataTermino;

    private DateTime? _DataDoUltimoReajuste;

    private int _Id;
    [Column(IsPrimaryKey = true, IsDbGenerated = true)]
    public override int Id
    {
      get { return _Id; }
      set { if ((_Id == value)) return; _Id = value; OnPropertyChanged("Id"); }
    }

    private byte[] _TimeStamp;
    [Column(IsVersion = true)]
    public override byte[] TimeStamp
    {
      get { return _TimeStamp; }
      set { _TimeStamp = value; OnPropertyChanged("TimeStamp"); }
    }

    [Column]
    public DateTime DataContratacao
    {
      get { return _DataContratacao; }
      set
      {
        // DateTime.Equals compares ticks and ignores Kind. Assigning the same clock time with
        // Local kind therefore returns here, and the stored value keeps its existing kind.
        if (DateTime.Equals(_DataContratacao, value)) return;
        // For example, a Local value of 10:00 is stored as 10:00 Utc, not converted to its UTC
        // equivalent. The time given is taken as UTC as it stands.
        _DataContratacao = DateTime.SpecifyKind(value, DateTimeKind.Utc);
        OnPropertyChanged("DataContratacao");
      }
    }

    private int _IdEmpresa;
    [Column]
    public int IdEmpresa
    {
      get { return _IdEmpresa; }
      set { if ((_IdEmpresa == value)) return; _IdEmpresa = value; OnPropertyChanged("IdEmpresa"); }
    }

    private int _IdUnidadeDeNegocio;
    [Column]
    public int IdUnidadeDeNegocio
    {
      get { return _IdUnidadeDeNegocio; }
      set { if ((_IdUnidadeDeNegocio == value)) return; _IdUnidadeDeNegocio = value; OnPropertyChanged("IdUnidadeDeNegocio"); }
    }

    private int _IdCliente;
    [Column]
    public int IdCliente
    {
      get { return _IdCliente; }
      set { if ((_IdCliente == value)) return; _IdCliente = value; OnPropertyChanged("IdCliente"); }
    }

    private int? _IdRepresentante;
    [Column]
    public int? IdRepresentante
    {
      get { return _IdRepresentante; }
      // Nullable.Equals treats two nulls as equal and null against a number as different. Clearing
      // the representative therefore notifies once, and clearing it again does nothing.
      set { if (Nullable.Equals(_IdRepresentante, value)) return; _IdRepresentante = value; OnPropertyChanged("IdRepresentante"); }
    }

    private string _NumeroContrato;
    [Column]
    public string NumeroContrato
    {
      get { return _NumeroContrato; }
      set { if (string.Equals(_NumeroContrato, value, StringComparison.Ordinal)) return; _NumeroContrato = value; OnPropertyChanged("NumeroContrato"); }
    }

    [Column]
    public DateTime DataInicio
    {
      get { return _DataInicio; }
      set
      {
        if (DateTime.Equals(_DataInicio, value)) return;
        // Same relabelling as DataContratacao: the kind changes to Utc and the ticks stay as
        // given.
        _DataInicio = DateTime.SpecifyKind(value, DateTimeKind.Utc);
        OnPropertyChanged("DataInicio");
      }
    }

    [Column]
    public DateTime DataTermino
    {
      get { return _DataTermino; }
      set
      {
        if (DateTime.Equals(_DataTermino, value)) return;
        _DataTermino = DateTime.SpecifyKind(value, DateTimeKind.Utc);
        OnPropertyChanged("DataTermino");
      }
    }

    private string _Observacao;
    [Column]
    public string Observacao
    {
      get { return _Observacao; }
      set { if (string.Equals(_Observacao, value, StringComparison.Ordinal)) return; _Observacao = value; OnPropertyChanged("Observacao"); }
    }

    private bool _Ativo;
    /// <summary>
    /// DbType declares the column as smallint in the database, while the property stays a bool in
    /// code.
    /// </summary>
    [Column(DbType = "smallint")]
    public bool Ativo
    {
      get { return _Ativo; }
      set { if ((_Ativo == value)) return; _Ativo = value; OnPropertyChanged("Ativo"); }
    }

    private string _NomeDoProjeto;
    [Column]
    public string NomeDoProjeto
    {
      get { return _NomeDoProjeto; }
      set { if (string.Equals(_NomeDoProjeto, value, StringComparison.Ordinal)) return; _NomeDoProjeto = value; OnPropertyChanged("NomeDoProjeto"); }
    }

    private string _SituacaoDoProjeto;
    [Column]
    public string SituacaoDoProjeto
    {
      get { return _SituacaoDoProjeto; }
      set { if (string.Equals(_SituacaoDoProjeto, value, StringComparison.Ordinal)) return; _SituacaoDoProjeto = value; OnPropertyChanged("SituacaoDoProjeto"); }
    }

    private string _NomeDoIndiceDeReajuste;
    [Column]
    public string NomeDoIndiceDeReajuste
    {
      get { return _NomeDoIndiceDeReajuste; }
      set { if (string.Equals(_NomeDoIndiceDeReajuste, value, StringComparison.Ordinal)) return; _NomeDoIndiceDeReajuste = value; OnPropertyChanged("NomeDoIndiceDeReajuste"); }
    }

    [Column]
    public DateTime? DataDoUltimoReajuste
    {
      get { return _DataDoUltimoReajuste; }
      set
      {
        // Nullable.Equals compares the inner DateTime values, so Kind is ignored here too, and two
        // nulls count as equal.
        if (Nullable.Equals(_DataDoUltimoReajuste, value)) return;
        // A null stays null. Only a present value is relabelled as UTC, keeping its clock time.
        _DataDoUltimoReajuste = value == null ? new DateTime?() : DateTime.SpecifyKind(value.Value, DateTimeKind.Utc);
        OnPropertyChanged("DataDoUltimoReajuste");
      }
    }

    private string _FormaDeCobranca;
    [Column]
    public string FormaDeCobranca
    {
      get { return _FormaDeCobranca; }
      set { if (string.Equals(_FormaDeCobranca, value, StringComparison.Ordinal)) return; _FormaDeCobranca = value; OnPropertyChanged("FormaDeCobranca"); }
    }
    #endregion
  }
}
