using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace Domain.dto
{
  /// <summary>
  /// Bills to pay as exchanged with the external accounting system: only the identity, dates,
  /// document numbers, type and the amount already ixverented travel with each row.
  /// </summary>
  public class ContasAPagarParaIxverencaoDTO : DTOBase
  {
    private List<Item> itens;
    public List<Item> Itens
    {
      get { return itens; }
      set
      {
        // Reference comparison, so a new list must be assigned for bound views to refresh.
        if (itens != value)
        {
          itens = value;
          OnPropertyChanged("Itens");
        }
      }
    }

    /// <summary>
    /// Classe para encapsular as informações da conta a ser retornada
    /// </summary>
    [DataContract(Name = "DC140", Namespace = "")]
    public class Item
    {
      /// <summary>
      /// The backing fields let the setters below stamp every date as UTC before it is stored.
      /// </summary>
      private DateTime? dataEmissao;
      private DateTime dataVencimento;
      private DateTime? dataDoUltimoPagamento;

      /// <returns>O código/ chave primária da conta</returns>
      [DataMember(Name = "A")]
      public int Id { get; set; }

      /// <returns>A data de emissão da conta</returns>
      [DataMember(Name = "B")]
      public DateTime? DataEmissao { get { return dataEmissao; } set { dataEmissao = (value != null && value.HasValue) ? (DateTime?)DateTime.SpecifyKind(value.Value, DateTimeKind.Utc) : null; } }

      /// <returns>A data de vencimento da conta</returns>
      [DataMember(Name = "C")]
      public DateTime DataVencimento { get { return dataVencimento; } set { dataVencimento = DateTime.SpecifyKind(value, DateTimeKind.Utc); } }

      /// <returns>A data do último pagamento atribuído à parcela</returns>
      [DataMember(Name = "D", EmitDefaultValue = false)]
      public DateTime? DataDoUltimoPagamento { get { return dataDoUltimoPagamento; } set { dataDoUltimoPagamento = (value != null && value.HasValue) ? (DateTime?)DateTime.SpecifyKind(value.Value, DateTimeKind.Utc) : null; } }

      /// <returns>O numero do documento da conta</returns>
      [DataMember(Name = "E", EmitDefaultValue = false)]
      public string NumeroDocumento { get; set; }

      /// <returns>O numero da parcela da conta</returns>
      [DataMember(Name = "F", EmitDefaultValue = false)]
      public string NumeroParcela { get; set; }
      
      /// <returns>O tipo da conta a ser retornada</returns>
      [DataMember(Name = "G")]
      public string Tipo { get; set; }

      /// <returns>O valor em reais da conta</returns>
      [DataMember(Name = "H")]
      public decimal Valor { get; set; }

      /// <returns>O valor ixverendo da conta em reais</returns>
      [DataMember(Name = "I")]
      public decimal ValorIxverendo { get; set; }

      /// <returns>O valor a ser ixverendo da conta Valor - ValorIxverendo</returns>
      public decimal SaldoAIxverenr
      {
        // Derived, never serialized: for Valor 800 and ValorIxverendo 300 this yields 500 still to
        // ixverente, and zero means the bill is fully ixverented.
        get { return Valor - ValorIxverendo; }
      }
    }
  }
}
