/*
 * Wraps a list of balance rows whose data contract uses an empty namespace and one-letter member
 * names, so those names fix the wire format, not the property names.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace Domain.dto
{
 public class BalanceteDTO
  {
    #region Public properties
    public List<Detalhe> Detalhes { get; set; }
    #endregion

    /// <summary>
    /// Renaming a property is harmless to serialization, but changing Name, Namespace or any
    /// DataMember name breaks compatibility with peers that expect the current names.
    /// </summary>
    [DataContract(Namespace = "", Name = "DC172")]
    public class Detalhe
    {
      #region Public properties
      [DataMember(Name = "A")]
      public int IdConta { get; set; }

      [DataMember(Name = "B")]
      public int? IdContaMae { get; set; }

      [DataMember(Name = "C")]
      public int Grau { get; set; }

      [DataMember(Name = "D")]
      public string Natureza { get; set; }

      [DataMember(Name = "E")]
      public string ClassificacaoConta { get; set; }

      [DataMember(Name = "F")]
      public int CodigoReduzidoConta { get; set; }

      [DataMember(Name = "G")]
      public string NomeConta { get; set; }

      [DataMember(Name = "H")]
      public decimal SaldoInicial { get; set; }

      [DataMember(Name = "I")]
      public decimal Debitos { get; set; }

      [DataMember(Name = "J")]
      public decimal Creditos { get; set; }

      [DataMember(Name = "K")]
      public decimal SaldoAtual { get; set; }
      #endregion
    }
  }
}
