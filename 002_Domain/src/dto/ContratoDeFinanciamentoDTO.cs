using System;
using System.Runtime.Serialization;

namespace Domain.dto
{
  /// <summary>
  /// Financing contract reference data; the short contract name and the single-letter member names
  /// make up the wire format, so renaming them breaks existing serialized data and clients.
  /// </summary>
  [DataContract(Name = "DC181", Namespace = "")]
  public class ContratoDeFinanciamentoDTO
  {
    /// <returns>O código/ chave primária da conta</returns>
    [DataMember(Name = "A")]
    public int Id { get; set; }

    /// <returns>O código/ chave primaria da empresa que tem como razão do relacionamento</returns>
    [DataMember(Name = "B")]
    public int IdEmpresa { get; set; }

    /// <returns>A empresa da conta a ser retornada</returns>
    [DataMember(Name = "C")]
    public string NomeDaEmpresa { get; set; }

    /// <returns>O código/ chave primaria do fornecedor que tem como razão do relacionamento</returns>
    [DataMember(Name = "D")]
    public int IdFornecedor { get; set; }

    /// <returns>O nome do Fornecedor</returns>
    [DataMember(Name = "E")]
    public string NomeDoFornecedor { get; set; }

    /// <returns>A data de emissão do contrato do financiamento</returns>
    [DataMember(Name = "F")]
    public DateTime DataDaContratacao { get; set; }

    /// <returns>O número do contrato do financiamento</returns>
    [DataMember(Name = "G")]
    public string NumeroDoContrato { get; set; }
  }
}
