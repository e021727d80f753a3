/*
 * Maps a ContaDeEmail row through LINQ to SQL. It holds a description plus SMTP server, port,
 * domain, user name and password as plain columns. Each setter returns early on an equal value,
 * comparing strings ordinally, and otherwise stores the value and raises a change notification.
 * The version setter notifies on every assignment.
 */
using System;
using System.Data.Linq.Mapping;

namespace Domain.entity
{
  [Table]
  public class ContaDeEmail : BasicEntity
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
    /// <summary>
    /// IsVersion makes LINQ to SQL compare this stored value on update and delete. If the row
    /// changed elsewhere since loading, the save raises a conflict instead of overwriting it.
    /// </summary>
    [Column(IsVersion = true)]
    public override byte[] TimeStamp
    {
      get { return _TimeStamp; }
      set { _TimeStamp = value; OnPropertyChanged("TimeStamp"); }
    }

    private string _Descricao;
    [Column]
    public string Descricao
    {
      get { return _Descricao; }
      // Ordinal, case-sensitive comparison: a change of letter case alone is stored and notified.
      set { if (string.Equals(_Descricao, value, StringComparison.Ordinal)) return; _Descricao = value; OnPropertyChanged("Descricao"); }
    }

    private string _ServidorSMTP;
    [Column]
    public string ServidorSMTP
    {
      get { return _ServidorSMTP; }
      set { if (string.Equals(_ServidorSMTP, value, StringComparison.Ordinal)) return; _ServidorSMTP = value; OnPropertyChanged("ServidorSMTP"); }
    }

    private int _Porta;
    [Column]
    public int Porta
    {
      get { return _Porta; }
      // Porta has no range check here, so any int, including 0 or a negative number, is stored as
      // given.
      set { if ((_Porta == value)) return; _Porta = value; OnPropertyChanged("Porta"); }
    }

    private string _Dominio;
    [Column]
    public string Dominio
    {
      get { return _Dominio; }
      set { if (string.Equals(_Dominio, value, StringComparison.Ordinal)) return; _Dominio = value; OnPropertyChanged("Dominio"); }
    }

    private string _Usuario;
    [Column]
    public string Usuario
    {
      get { return _Usuario; }
      set { if (string.Equals(_Usuario, value, StringComparison.Ordinal)) return; _Usuario = value; OnPropertyChanged("Usuario"); }
    }

    private string _Senha;
    [Column]
    public string Senha
    {
      get { return _Senha; }
      set { if (string.Equals(_Senha, value, StringComparison.Ordinal)) return; _Senha = value; OnPropertyChanged("Senha"); }
    }
    #endregion
  }
}
