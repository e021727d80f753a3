/*
 * Models an accounting classification as a serializable list of items, each with optional ids and
 * a decimal amount, and derives a total from their amounts. Cloning goes through the static Copia,
 * which builds a fresh list and fills it with Item.Clona copies, so a clone shares no items with
 * its source. RedistribuiValores scales each item to a target amount while keeping its share of
 * the current total, rounds to cents, then calls CorrigeDiferencaDeArredondamento to place the
 * leftover cents on the first item. Setters in both classes raise PropertyChanged only when the
 * value actually changes.
 */
namespace Domain.bo
{
  using System.Collections.Generic;
  using System.ComponentModel;
  using System.Linq;
  using System.Runtime.Serialization;

  [DataContract(Name = "DC101")]
  public class ClassificacaoContabilBO : INotifyPropertyChanged
  {
    private List<Item> _Itens;
    [DataMember(Name = "A", EmitDefaultValue = false)]
    public List<Item> Itens
    {
      get
      {
        return _Itens;
      }

      set
      {
        if (_Itens == value) return;
        _Itens = value;
        // Replacing the list changes the total too, so both names are raised; adding or removing
        // items in place, or editing an item's Valor, raises nothing on this object.
        this.OnPropertyChanged("ValorTotal");
        this.OnPropertyChanged("Itens");
      }
    }

    public decimal ValorTotal
    {
      get
      {
        // A null list yields 0, and an empty list also sums to 0.
        return Itens != null
          ? Itens.Sum(i => i.Valor)
          : 0;
      }
    }

    public void SuprimeItens()
    {
      Itens.Clear();
    }

    public void SuprimeItensAdicionais()
    {
      // First throws on an empty list, so this needs at least one item; only that first item
      // survives.
      var itemPrincipal = Itens.First();
      Itens.Clear();
      Itens.Add(itemPrincipal);
    }

    public static void Copia(ClassificacaoContabilBO origem, ClassificacaoContabilBO destino)
    {
      // destino always gets a new list, even when origem has none, so a null source list becomes
      // an empty one.
      destino.Itens = new List<Item>();
      foreach (var itemOrigem in origem.Itens ?? Enumerable.Empty<Item>())
      {
        destino.Itens.Add(itemOrigem.Clona());
      }
    }

    public ClassificacaoContabilBO Clona()
    {
      var clone = new ClassificacaoContabilBO();
      Copia(this, clone);

      return clone;
    }

    /// <summary>
    /// Ajusta o Valor do Primeiro Item da Classificação Contábil aplicando a diferença.
    /// </summary>
    /// <param name="valorDeReferencia">Valor de referência, que resultará da diferenca entre os Itens.</param>
    public void CorrigeDiferencaDeArredondamento(decimal valorDeReferencia)
    {
      if ((Itens == null) || !Itens.Any()) return;

      // Example: reference 100.00 with items 33.33, 33.33 and 33.33 gives a difference of 0.01,
      // and the first item becomes 33.34.
      var diferencaDeArredondamento = valorDeReferencia - Itens.Sum(i => i.Valor);

      if (diferencaDeArredondamento == 0) return;

      var primeiroItem = Itens.First();
      primeiroItem.Valor += diferencaDeArredondamento;
    }

    /// <summary>
    /// Ajusta o Valor dos Itens para atingir o valor de referência.
    /// </summary>
    /// <remarks>É mantido o percentual dos itens com relação ao Valor Total.</remarks>
    /// <param name="valorDeReferencia">Valor para o qual os Itens devem convergir. Normalmente igual a Classificação.Valor.</param>
    public void RedistribuiValores(decimal valorDeReferencia)
    {
      if ((Itens == null) || !Itens.Any()) return;
      // The total is read once before the loop because ValorTotal re-sums on each access, and the
      // loop rewrites the amounts it would sum.
      var valorTotal = this.ValorTotal;

      decimal percentualDoItem;
      foreach (var item in Itens)
      {
        // With a zero total the share is split evenly, 1/3 each for three items; otherwise it is
        // the item's part of the total, such as 25 of 100 giving 0.25.
        percentualDoItem = (valorTotal == 0) ? (decimal)1 / Itens.Count : item.Valor / valorTotal;
        // Rounding can leave the sum off target: reference 100 over three items of 10 gives
        // 33.333… each, rounded to 33.33, which sums to 99.99.
        item.Valor = decimal.Round(valorDeReferencia * percentualDoItem, 2);
      }

      // This puts the missing 0.01 on the first item, giving 33.34, so the items sum exactly to
      // the reference.
      CorrigeDiferencaDeArredondamento(valorDeReferencia);
    }

    public event PropertyChangedEventHandler PropertyChanged;

    public virtual void OnPropertyChanged(string propertyName)
    {
      // The handler is copied to a local so that a subscriber detaching between the null check and
      // the call cannot cause a null invocation.
      var handler = PropertyChanged;
      if (handler != null)
      {
        handler(this, new PropertyChangedEventArgs(propertyName));
      }
    }

    [DataContract(Name = "DC102")]
    public class Item : INotifyPropertyChanged
    {
      private int? _IdContaContabil;
      [DataMember(Name = "A", EmitDefaultValue = false)]
      public int? IdContaContabil
      {
        get
        {
          return _IdContaContabil;
        }

        set
        {
          if (_IdContaContabil == value) return;
          _IdContaContabil = value;
          this.OnPropertyChanged("IdContaContabil");
        }
      }

      private int? _IdCentroDeCustos;
      [DataMember(Name = "B", EmitDefaultValue = false)]
      public int? IdCentroDeCustos
      {
        get
        {
          return _IdCentroDeCustos;
        }

        set
        {
          if (_IdCentroDeCustos == value) return;
          _IdCentroDeCustos = value;
          this.OnPropertyChanged("IdCentroDeCustos");
        }
      }

      private int? _IdUnidadeDeNegocio;
      [DataMember(Name = "C", EmitDefaultValue = false)]
      public int? IdUnidadeDeNegocio
      {
        get
        {
          return _IdUnidadeDeNegocio;
        }

        set
        {
          if (_IdUnidadeDeNegocio == value) return;
          _IdUnidadeDeNegocio = value;
          this.OnPropertyChanged("IdUnidadeDeNegocio");
        }
      }

      private int? _IdClienteFornecedor;
      [DataMember(Name = "D", EmitDefaultValue = false)]
      public int? IdClienteFornecedor
      {
        get
        {
          return _IdClienteFornecedor;
        }

        set
        {
          if (_IdClienteFornecedor == value) return;
          _IdClienteFornecedor = value;
          this.OnPropertyChanged("IdClienteFornecedor");
        }
      }

      private decimal _Valor;
      /// <summary>
      /// Unlike the ids, Valor lacks EmitDefaultValue = false, so it is serialized even when zero.
      /// </summary>
      [DataMember(Name = "E")]
      public decimal Valor
      {
        get
        {
          return _Valor;
        }

        set
        {
          if (_Valor == value) return;
          _Valor = value;
          this.OnPropertyChanged("Valor");
        }
      }

      /// <summary>
      /// Uses only its arguments, not this; each assignment goes through destino's setters, which
      /// raise an event for every field that differs.
      /// </summary>
      public void Copia(Item origem, Item destino)
      {
        destino.IdContaContabil = origem.IdContaContabil;
        destino.IdCentroDeCustos = origem.IdCentroDeCustos;
        destino.IdUnidadeDeNegocio = origem.IdUnidadeDeNegocio;
        destino.IdClienteFornecedor = origem.IdClienteFornecedor;
        destino.Valor = origem.Valor;
      }

      public Item Clona()
      {
        var clone = new Item();
        Copia(this, clone);

        return clone;
      }

      public event PropertyChangedEventHandler PropertyChanged;

      public virtual void OnPropertyChanged(string propertyName)
      {
        var handler = PropertyChanged;
        if (handler != null)
        {
          handler(this, new PropertyChangedEventArgs(propertyName));
        }
      }
    }
  }
}
