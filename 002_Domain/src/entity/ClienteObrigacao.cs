/*
 * Maps a ClienteObrigacao row through LINQ to SQL and also carries unmapped values for display and
 * selection. Only properties with a Column attribute are persisted. Selecionado and the four name
 * and CNPJ/CPF strings have none, so LINQ to SQL neither reads nor writes them, and they change
 * only through their setters. Each setter skips equal values and raises a change notification. The
 * month and year setters also notify CaptionMesInicial, which is computed from them on each read.
 */
using System;
using System.Data.Linq.Mapping;

namespace Domain.entity
{
  [Table]
  public class ClienteObrigacao : BasicEntity
  {
    #region Campos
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

    private int _IdObrigacao;
    [Column]
    public int IdObrigacao
    {
      get { return _IdObrigacao; }
      set { if ((_IdObrigacao == value)) return; _IdObrigacao = value; OnPropertyChanged("IdObrigacao"); }
    }

    private int _IdCliente;
    [Column]
    public int IdCliente
    {
      get { return _IdCliente; }
      set { if ((_IdCliente == value)) return; _IdCliente = value; OnPropertyChanged("IdCliente"); }
    }

    private Nullable<int> _IdUsuario;
    [Column]
    public Nullable<int> IdUsuario
    {
      get { return _IdUsuario; }
      // For Nullable<int>, == is lifted. Two nulls are equal and return early, while null against
      // a number is unequal and the new value is stored.
      set { if ((_IdUsuario == value)) return; _IdUsuario = value; OnPropertyChanged("IdUsuario"); }
    }

    private Nullable<int> _Dia;
    [Column]
    public Nullable<int> Dia
    {
      get { return _Dia; }
      set { if ((_Dia == value)) return; _Dia = value; OnPropertyChanged("Dia"); }
    }

    private Nullable<int> _MesInicial;
    [Column]
    public Nullable<int> MesInicial
    {
      get { return _MesInicial; }
      // CaptionMesInicial has no field of its own, so its change event must be raised here or
      // bound views keep showing the old caption. It is raised before the MesInicial event.
      set { if ((_MesInicial == value)) return; _MesInicial = value; OnPropertyChanged("CaptionMesInicial"); OnPropertyChanged("MesInicial"); }
    }

    private Nullable<int> _AnoInicial;
    [Column]
    public Nullable<int> AnoInicial
    {
      get { return _AnoInicial; }
      // A change of year alters CaptionMesInicial as well, so both events are raised, as in the
      // MesInicial setter.
      set { if ((_AnoInicial == value)) return; _AnoInicial = value; OnPropertyChanged("CaptionMesInicial"); OnPropertyChanged("AnoInicial"); }
    }

    private string _Email;
    [Column]
    public string Email
    {
      get { return _Email; }
      // Ordinal comparison is case-sensitive, so changing only letter case still counts as a
      // change and notifies.
      set { if (string.Equals(_Email, value, StringComparison.Ordinal)) return; _Email = value; OnPropertyChanged("Email"); }
    }

    private bool _Selecionado;
    /// <summary>
    /// No Column attribute, so this flag lives only in memory and is lost when the entity is
    /// reloaded.
    /// </summary>
    public bool Selecionado
    {
      get { return _Selecionado; }
      set { if (_Selecionado == value) return; _Selecionado = value; OnPropertyChanged("Selecionado"); }
    }

    private string _NomeDoCliente;
    public string NomeDoCliente
    {
      get { return _NomeDoCliente; }
      set { if (string.Equals(_NomeDoCliente, value, StringComparison.Ordinal)) return; _NomeDoCliente = value; OnPropertyChanged("NomeDoCliente"); }
    }

    private string _CnpjCpfDoCliente;
    public string CnpjCpfDoCliente
    {
      get { return _CnpjCpfDoCliente; }
      set
      {
        if (string.Equals(_CnpjCpfDoCliente, value, StringComparison.Ordinal)) return;
        _CnpjCpfDoCliente = value;
        OnPropertyChanged("CnpjCpfDoCliente");
      }
    }

    private string _NomeDaObrigacao;
    public string NomeDaObrigacao
    {
      get { return _NomeDaObrigacao; }
      set { if (string.Equals(_NomeDaObrigacao, value, StringComparison.Ordinal)) return; _NomeDaObrigacao = value; OnPropertyChanged("NomeDaObrigacao"); }
    }

    private string _NomeDoUsuario;
    public string NomeDoUsuario
    {
      get { return _NomeDoUsuario; }
      set { if (string.Equals(_NomeDoUsuario, value, StringComparison.Ordinal)) return; _NomeDoUsuario = value; OnPropertyChanged("NomeDoUsuario"); }
    }

    /// <summary>
    /// Joins month and year with a slash and no padding. For example, MesInicial 3 and AnoInicial
    /// 25 give "3/25". If either is null, the caption is empty rather than half filled.
    /// </summary>
    public string CaptionMesInicial
    {
      get
      {
        return MesInicial == null || AnoInicial == null
                 ? string.Empty
                 : MesInicial + "/" + AnoInicial;
      }
    }

    #endregion
  }
}
