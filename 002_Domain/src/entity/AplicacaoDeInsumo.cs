/*
 * Maps one row of the AplicacaoDeInsumo table through LINQ to SQL attributes. The row holds three
 * foreign-key integers and three decimal quantities. Each setter writes its backing field and
 * raises a change notification named after the property. Setters return early when the value is
 * unchanged, so bindings get events only on real edits.
 */
using System.Data.Linq.Mapping;

namespace Domain.entity
{
  [Table]
  public class AplicacaoDeInsumo : BasicEntity
  {
    #region Campos
    private int _Id;
    /// <summary>
    /// The database generates Id on insert, so a new instance keeps the default 0 until it has been
    /// submitted and read back.
    /// </summary>
    [Column(IsPrimaryKey = true, IsDbGenerated = true)]
    public override int Id
    {
      get { return _Id; }
      set { if ((_Id == value)) return; _Id = value; OnPropertyChanged("Id"); }
    }

    private byte[] _TimeStamp;
    /// <summary>
    /// As the version column, LINQ to SQL checks this value on update and delete for optimistic
    /// concurrency. The setter has no equality guard, so it notifies on every assignment.
    /// </summary>
    [Column(IsVersion = true)]
    public override byte[] TimeStamp
    {
      get { return _TimeStamp; }
      set { _TimeStamp = value; OnPropertyChanged("TimeStamp"); }
    }

    private int _IdFicha;
    [Column]
    public int IdFicha
    {
      get { return _IdFicha; }
      set { if ((_IdFicha == value)) return; _IdFicha = value; OnPropertyChanged("IdFicha"); }
    }

    private int _IdItemDeEstoque;
    [Column]
    public int IdItemDeEstoque
    {
      get { return _IdItemDeEstoque; }
      set { if ((_IdItemDeEstoque == value)) return; _IdItemDeEstoque = value; OnPropertyChanged("IdItemDeEstoque"); }
    }

    private int _IdLavoura;
    [Column]
    public int IdLavoura
    {
      get { return _IdLavoura; }
      set { if ((_IdLavoura == value)) return; _IdLavoura = value; OnPropertyChanged("IdLavoura"); }
    }

    private decimal _Dose;
    [Column]
    public decimal Dose
    {
      get { return _Dose; }
      // decimal.Equals compares numeric value, so 1.0 and 1.00 count as equal and raise no event.
      // The same holds for Area and QuantidadeTotal.
      set { if (decimal.Equals(_Dose, value)) return; _Dose = value; OnPropertyChanged("Dose"); }
    }

    private decimal _Area;
    [Column]
    public decimal Area
    {
      get { return _Area; }
      set { if (decimal.Equals(_Area, value)) return; _Area = value; OnPropertyChanged("Area"); }
    }

    private decimal _QuantidadeTotal;
    [Column]
    public decimal QuantidadeTotal
    {
      get { return _QuantidadeTotal; }
      set { if (decimal.Equals(_QuantidadeTotal, value)) return; _QuantidadeTotal = value; OnPropertyChanged("QuantidadeTotal"); }
    }
    #endregion
  }
}
