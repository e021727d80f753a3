/*
 * Maps a storage-location row for LINQ to SQL. Each persisted value sits in a private field behind
 * a Column-mapped property. Each setter except TimeStamp ignores a value equal to the current one;
 * otherwise it stores the value and calls OnPropertyChanged with the property's name. The key and
 * row version override members of BasicEntity, and the four flags are stored as int columns.
 */
using System;
using System.Data.Linq.Mapping;

namespace Domain.entity
{
  /// <summary>
  /// With no Name given, LINQ to SQL maps this class to a table named after the class.
  /// </summary>
  [Table]
  public class LocalDeArmazenagem : BasicEntity
  {
    #region Declaracoes

    /// <summary>
    /// Stays 0 until the database assigns the key on insert.
    /// </summary>
    private int _id;
    private byte[] _tmsp;
    private int _idEmpresa;
    private string _nome;
    private int? _idUnidadeDeNegocio;
    private bool _armazenaGraos;
    private bool _armazenaInsumos;
    private bool _armazenaCombustivel;
    private bool _calculaCustosDeArmazenagem;
    private string _inscricaoEstadual;

    #endregion Declaracoes

    /// <summary>
    /// IsDbGenerated makes LINQ to SQL read the key back from the database after insert rather than
    /// send it, so setting it by hand before insert has no effect on the stored row.
    /// </summary>
    [Column(IsPrimaryKey = true, IsDbGenerated = true)]
    public override int Id
    {
      get { return _id; }
      set
      {
        if (this._id == value)
          return;
        this._id = value;
        this.OnPropertyChanged("Id");
      }
    }

    /// <summary>
    /// IsVersion makes this the row version LINQ to SQL compares on update and delete for
    /// optimistic concurrency; it is refreshed from the database after each write.
    /// </summary>
    [Column(IsVersion = true)]
    public override byte[] TimeStamp
    {
      get { return _tmsp; }
      set
      {

        // There is no equality guard, since arrays compare by reference; every assignment stores
        // the value and calls OnPropertyChanged.
        _tmsp = value;
        this.OnPropertyChanged("TimeStamp");
      }
    }

    [Column]
    public int IdEmpresa
    {
      get { return _idEmpresa; }
      set
      {
        if (this._idEmpresa == value)
          return;
        this._idEmpresa = value;
        this.OnPropertyChanged("IdEmpresa");
      }
    }

    [Column]
    public string Nome
    {
      get { return _nome; }
      set
      {
        // The ordinal comparison is case-sensitive, so changing only the letter case still counts
        // as a change; two nulls are equal and skip the update.
        if (string.Equals(this._nome, value, StringComparison.Ordinal))
          return;
        this._nome = value;
        this.OnPropertyChanged("Nome");
      }
    }

    [Column]
    public int? IdUnidadeDeNegocio
    {
      get { return _idUnidadeDeNegocio; }
      set
      {
        // Nullable.Equals treats two nulls as equal, so null to null is skipped while null to 5 is
        // stored and reported.
        if (Nullable.Equals(this._idUnidadeDeNegocio, value))
          return;
        this._idUnidadeDeNegocio = value;
        this.OnPropertyChanged("IdUnidadeDeNegocio");
      }
    }

    /// <summary>
    /// DbType "int" stores the bool in an integer column, so LINQ to SQL writes true as 1 and false
    /// as 0.
    /// </summary>
    [Column(DbType = "int")]
    public bool ArmazenaGraos
    {
      get { return _armazenaGraos; }
      set
      {
        if (this._armazenaGraos == value)
          return;
        this._armazenaGraos = value;
        this.OnPropertyChanged("ArmazenaGraos");
      }
    }

    [Column(DbType = "int")]
    public bool ArmazenaInsumos
    {
      get { return _armazenaInsumos; }
      set
      {
        if (this._armazenaInsumos == value)
          return;
        this._armazenaInsumos = value;
        this.OnPropertyChanged("ArmazenaInsumos");
      }
    }

    [Column(DbType = "int")]
    public bool ArmazenaCombustivel
    {
      get { return _armazenaCombustivel; }
      set
      {
        if (this._armazenaCombustivel == value)
          return;
        this._armazenaCombustivel = value;
        this.OnPropertyChanged("ArmazenaCombustivel");
      }
    }

    [Column(DbType = "int")]
    public bool CalculaCustosDeArmazenagem
    {
      get { return _calculaCustosDeArmazenagem; }
      set
      {
        if (this._calculaCustosDeArmazenagem == value)
          return;
        this._calculaCustosDeArmazenagem = value;
        this.OnPropertyChanged("CalculaCustosDeArmazenagem");
      }
    }

    [Column]
    public string InscricaoEstadual
    {
      get { return _inscricaoEstadual; }
      set
      {
        if (string.Equals(this._inscricaoEstadual, value, StringComparison.Ordinal))
          return;
        this._inscricaoEstadual = value;
        this.OnPropertyChanged("InscricaoEstadual");
      }
    }
  }
}
