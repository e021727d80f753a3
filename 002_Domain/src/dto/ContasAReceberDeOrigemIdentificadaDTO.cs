/*
 * Holds receivable rows of identified origin and exposes their summed principal. Each Item raises
 * change notifications through DTOBase only when a value actually differs, and the total is
 * computed on every read rather than stored.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Domain.dto
{
  public class ContasAReceberDeOrigemIdentificadaDTO : DTOBase
  {
    private List<Item> itens;
    public List<Item> Itens
    {
      get { return itens; }
      set
      {
        if (itens != value)
        {
          itens = value;
          // The total below is derived from Itens, so replacing the list must also announce
          // ValorPrincipal to keep bindings to the sum current.
          OnPropertyChanged("ValorPrincipal");
          OnPropertyChanged("Itens");
        }
      }
    }

    /// <returns>A soma dos valores principais dos itens contidos na lista Itens</returns>
    public decimal ValorPrincipal
    {
      // A null list gives 0; items with principals 100 and 250 give 350.
      get { return Itens != null ? Itens.Sum(i => i.ValorPrincipal) : 0; }
    }

    public class Item : DTOBase
    {
      private int idContaAReceber;
      public int IdContaAReceber
      {
        get { return idContaAReceber; }
        set
        {
          if (idContaAReceber != value)
          {
            idContaAReceber = value;
            OnPropertyChanged("IdContaAReceber");
          }
        }
      }

      private DateTime dataDeVencimento;
      public DateTime DataDeVencimento
      {
        get { return dataDeVencimento; }
        set
        {
          // DateTime.Equals compares ticks only, so a value that differs just in Kind is ignored;
          // a Local 10:00 is stored as 10:00 marked Utc, with no shift.
          if (! dataDeVencimento.Equals(value))
          {
            dataDeVencimento = DateTime.SpecifyKind(value, DateTimeKind.Utc);
            OnPropertyChanged("DataDeVencimento");
          }
        }
      }

      private string tipo;
      public string Tipo
      {
        get { return tipo; }
        set
        {
          if (tipo != value)
          {
            tipo = value;
            OnPropertyChanged("Tipo");
          }
        }
      }

      private decimal valorPrincipal;
      public decimal ValorPrincipal
      {
        get { return valorPrincipal; }
        set
        {
          // Decimal equality ignores scale, so setting 1.00 over 1.0 keeps the old value and
          // raises nothing.
          if (!valorPrincipal.Equals(value))
          {
            valorPrincipal = value;
            OnPropertyChanged("ValorPrincipal");
          }
        }
      }

      private decimal saldoPrincipalAReceber;
      public decimal SaldoPrincipalAReceber
      {
        get { return saldoPrincipalAReceber; }
        set
        {
          if (!saldoPrincipalAReceber.Equals(value))
          {
            saldoPrincipalAReceber = value;
            OnPropertyChanged("SaldoPrincipalAReceber");
          }
        }
      }
    }
  }
}
