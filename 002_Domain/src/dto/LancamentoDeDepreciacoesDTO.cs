/*
 * Carries the parameters of a depreciation posting (a frequency string, a reference date and a
 * posting date) plus the list of items to post. Each item holds a company, ledger accounts, a cost
 * center, a business unit and a depreciation value. Every setter returns early when the value is
 * unchanged and otherwise calls the inherited OnPropertyChanged with the property name.
 */
using System;
using System.Collections.Generic;

namespace Domain.dto {
  public class LancamentoDeDepreciacoesDTO : DTOBase {
    private string frequenciaDeDepreciacao;
    public string FrequenciaDeDepreciacao {
      get {
        return this.frequenciaDeDepreciacao;
      }
      set {
        // The comparison is ordinal and case-sensitive, so "a" and "A" count as different and
        // switching between them notifies.
        if (string.Equals(this.frequenciaDeDepreciacao, value, StringComparison.Ordinal))
          return;
        this.frequenciaDeDepreciacao = value;
        this.OnPropertyChanged("FrequenciaDeDepreciacao");
      }
    }
    private DateTime dataDeReferencia;
    public DateTime DataDeReferencia {
      get {
        return this.dataDeReferencia;
      }
      set {
        // DateTime.Equals compares ticks only and ignores Kind, so assigning the same clock time
        // with a different Kind is treated as no change and is not stored.
        if (DateTime.Equals(this.dataDeReferencia, value))
          return;
        this.dataDeReferencia = value;
        this.OnPropertyChanged("DataDeReferencia");
      }
    }
    private System.DateTime dataDoLancamento;
    public System.DateTime DataDoLancamento {
      get {
        return this.dataDoLancamento;
      }
      set {
        if (DateTime.Equals(this.dataDoLancamento, value))
          return;
        this.dataDoLancamento = value;
        this.OnPropertyChanged("DataDoLancamento");
      }
    }

    private System.Collections.Generic.List<Item> itens;
    public System.Collections.Generic.List<Item> Itens {
      get {
        return this.itens;
      }
      set {
        if (this.itens == value)
          return;
        this.itens = value;
        this.OnPropertyChanged("Itens");
      }
    }

    /// <summary>
    /// The namespace is empty and every serialized member has EmitDefaultValue false. Zero ids, a
    /// zero ValorDaDepreciacao and null strings are therefore left out of the payload and come back
    /// as their defaults when read.
    /// </summary>
    [System.Runtime.Serialization.DataContract(Name = "DC149", Namespace = "")]
    public class Item {
      [System.Runtime.Serialization.DataMember(Name = "A", EmitDefaultValue = false)]
      public int IdItem { get; set; }
      [System.Runtime.Serialization.DataMember(Name = "B", EmitDefaultValue = false)]
      public int IdEmpresa { get; set; }

      [System.Runtime.Serialization.DataMember(Name = "C", EmitDefaultValue = false)]
      public int IdContaContabilImobilizado { get; set; }
      [System.Runtime.Serialization.DataMember(Name = "D", EmitDefaultValue = false)]
      public int IdContaContabilDepreciacao { get; set; }
      [System.Runtime.Serialization.DataMember(Name = "E", EmitDefaultValue = false)]
      public int IdCentroDeCustoDepreciacao { get; set; }
      [System.Runtime.Serialization.DataMember(Name = "F", EmitDefaultValue = false)]
      public int IdUnidadeDeNegocioDaDepreciacao { get; set; }
      [System.Runtime.Serialization.DataMember(Name = "G", EmitDefaultValue = false)]
      public string CodigoDeFrota { get; set; }
      [System.Runtime.Serialization.DataMember(Name = "H", EmitDefaultValue = false)]
      public string Descricao { get; set; }
      [System.Runtime.Serialization.DataMember(Name = "I", EmitDefaultValue = false)]
      public decimal ValorDaDepreciacao { get; set; }

      /// <summary>
      /// This property is excluded from the data contract, so it is never sent and reads as 0 after
      /// deserialization.
      /// </summary>
      [System.Runtime.Serialization.IgnoreDataMember]
      public int IdMovimento { get; set; }


    }
  }
}
