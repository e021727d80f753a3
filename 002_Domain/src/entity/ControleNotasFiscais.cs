/*
 * Maps a ControleNotasFiscais row through LINQ to SQL. It stores the company id, note type and
 * series, and the last note number, last RPS number and last RPS batch number. This class only
 * holds these counters and nothing here advances them. Each setter skips equal values and raises a
 * change notification.
 */
using System;
using System.Data.Linq.Mapping;

namespace Domain.entity
{
  [Table]
  public class ControleNotasFiscais : BasicEntity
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

    private int _IdEmpresa;
    [Column]
    public int IdEmpresa
    {
      get { return _IdEmpresa; }
      set { if ((_IdEmpresa == value)) return; _IdEmpresa = value; OnPropertyChanged("IdEmpresa"); }
    }

    private string _TipoDeNota;
    [Column]
    public string TipoDeNota
    {
      get { return _TipoDeNota; }
      // Ordinal comparison, so "a" and "A" differ and a change of case alone is stored and
      // notified.
      set { if (string.Equals(_TipoDeNota, value, StringComparison.Ordinal)) return; _TipoDeNota = value; OnPropertyChanged("TipoDeNota"); }
    }

    private string _Serie;
    [Column]
    public string Serie
    {
      get { return _Serie; }
      set { if (string.Equals(_Serie, value, StringComparison.Ordinal)) return; _Serie = value; OnPropertyChanged("Serie"); }
    }

    private int _NumeroDaUltimaNota;
    [Column]
    public int NumeroDaUltimaNota
    {
      get { return _NumeroDaUltimaNota; }
      // No ordering is enforced. A number smaller than the current one is stored like any other,
      // and the same holds for the two RPS counters.
      set { if ((_NumeroDaUltimaNota == value)) return; _NumeroDaUltimaNota = value; OnPropertyChanged("NumeroDaUltimaNota"); }
    }

    private int _NumeroDoUltimoRPS;
    [Column]
    public int NumeroDoUltimoRPS
    {
      get { return _NumeroDoUltimoRPS; }
      set { if ((_NumeroDoUltimoRPS == value)) return; _NumeroDoUltimoRPS = value; OnPropertyChanged("NumeroDoUltimoRPS"); }
    }

    private int _NumeroDoUltimoLoteDeRPS;
    [Column]
    public int NumeroDoUltimoLoteDeRPS
    {
      get { return _NumeroDoUltimoLoteDeRPS; }
      set { if ((_NumeroDoUltimoLoteDeRPS == value)) return; _NumeroDoUltimoLoteDeRPS = value; OnPropertyChanged("NumeroDoUltimoLoteDeRPS"); }
    }
    #endregion
  }
}
