/*
 * Carries a payables entry for data-contract serialization: header fields, interest-provision
 * accounts, currency data and its installments. Each setter returns early when the new value
 * equals the stored one. Otherwise it stores the value and calls OnPropertyChanged, inherited from
 * DTOBase, with the property name, so assigning an unchanged value raises nothing. Contract and
 * member names are short codes, so renaming a C# property leaves the serialized form unchanged,
 * while editing a Name attribute changes it. The nested Parcela type carries each installment and
 * has no change notification.
 */
using System;
using System.ComponentModel;
using System.Runtime.Serialization;
using Domain.bo;

namespace Domain.dto
{
    /// <summary>
    /// DC030 is the contract name that peers match on. Changing it, or DC031 on Parcela, breaks
    /// exchange with anything that expects the current names.
    /// </summary>
    [DataContract(Name = "DC030")]
    public class LancamentoDeContasAPagarDTO : DTOBase
    {
        /// <summary>
        /// Backing fields hold the raw values. Assign through the properties so that the equality
        /// guard, the UTC relabeling and the notification all run.
        /// </summary>
        private DateTime dataEmissao;

        private string origem;

        private int idAnoAgricola;

        private int idEmpresa;

        private int idFornecedor;

        private int? idUnidadeDeNegocio;

        private decimal valorTotal;

        private string nomeDaEmpresa;

        private string nomeDoFornecedor;

        private string nomeDaUnidadeDeNegocio;

        private string numeroDocumento;

        private string numeroDoPedido;

        private int numeroDeParcelas;

        private string observacoes;

        private int idContaDeDebitoDaProvisaoDeJuros;

        private int idContaDeCreditoDaProvisaoDeJuros;

        private int codigoDaContaDeDebitoDaProvisaoDeJuros;

        private int codigoDaContaDeCreditoDaProvisaoDeJuros;

        private string nomeDaContaDeDebitoDaProvisaoDeJuros;

        private string nomeDaContaDeCreditoDaProvisaoDeJuros;

        private int idMoeda;

        private string nomeDaMoeda;

        private string simboloDaMoeda;

        private decimal? valorEmMoedaEstrangeira;

        private string formaDeCobranca;

        private string tag1;

        private string tag2;

        /// <summary>
        /// Held by reference: the Parcelas setter only notices a new list instance, not edits made
        /// to this one.
        /// </summary>
        private BindingList<Parcela> parcelas;

        private DocumentoEmMoedaEstrangeira documentoEmMoedaEstrangeira;

        /// <summary>
        /// With no Order set, the serializer orders members by name, so K1 falls between K and L.
        /// </summary>
        [DataMember(Name = "A")]
        public DateTime DataEmissao
        {
            get { return dataEmissao; }
            set
            {
                // DateTime.Equals compares ticks only. A value that differs from the stored one
                // only in Kind counts as equal and returns before notification.
                if (DateTime.Equals(dataEmissao, value)) return;
                // SpecifyKind changes the label without converting, so 08:30 Local is kept as
                // 08:30 with Kind Utc and no time-zone shift is applied.
                dataEmissao = DateTime.SpecifyKind(value, DateTimeKind.Utc);
                // Runs after the field is updated, so a handler that reads DataEmissao sees the
                // new value.
                OnPropertyChanged("DataEmissao");
            }
        }

        [DataMember(Name = "B")]
        public string Origem
        {
            get { return origem; }
            set
            {
                // Ordinal comparison is case-sensitive: changing "abc" to "ABC" notifies, while
                // assigning null over null does not.
                if (string.Equals(origem, value, StringComparison.Ordinal)) return;
                origem = value;
                OnPropertyChanged("Origem");
            }
        }

        [DataMember(Name = "C")]
        public int IdAnoAgricola
        {
            get { return idAnoAgricola; }
            set
            {
                if (idAnoAgricola == value) return;
                idAnoAgricola = value;
                OnPropertyChanged("IdAnoAgricola");
            }
        }

        [DataMember(Name = "D")]
        public int IdEmpresa
        {
            get { return idEmpresa; }
            set
            {
                if (idEmpresa == value) return;
                idEmpresa = value;
                OnPropertyChanged("IdEmpresa");
            }
        }

        [DataMember(Name = "E")]
        public int IdFornecedor
        {
            get { return idFornecedor; }
            set
            {
                if (idFornecedor == value) return;
                idFornecedor = value;
                OnPropertyChanged("IdFornecedor");
            }
        }

        [DataMember(Name = "F")]
        public int? IdUnidadeDeNegocio
        {
            get { return idUnidadeDeNegocio; }
            set
            {
                // Nullable.Equals treats two nulls as equal and null versus 0 as different, so
                // clearing a set unit notifies.
                if (Nullable.Equals(idUnidadeDeNegocio, value)) return;
                idUnidadeDeNegocio = value;
                OnPropertyChanged("IdUnidadeDeNegocio");
            }
        }

        [DataMember(Name = "G")]
        public decimal ValorTotal
        {
            get { return valorTotal; }
            set
            {
                // decimal.Equals compares numeric value and ignores scale. Assigning 10.0m over
                // 10.00m returns early, and the stored scale stays 10.00.
                if (decimal.Equals(valorTotal, value)) return;
                valorTotal = value;
                OnPropertyChanged("ValorTotal");
            }
        }

        [DataMember(Name = "H")]
        public string NomeDaEmpresa
        {
            get { return nomeDaEmpresa; }
            set
            {
                if (string.Equals(nomeDaEmpresa, value, StringComparison.Ordinal)) return;
                nomeDaEmpresa = value;
                OnPropertyChanged("NomeDaEmpresa");
            }
        }

        [DataMember(Name = "I")]
        public string NomeDoFornecedor
        {
            get { return nomeDoFornecedor; }
            set
            {
                if (string.Equals(nomeDoFornecedor, value, StringComparison.Ordinal)) return;
                nomeDoFornecedor = value;
                OnPropertyChanged("NomeDoFornecedor");
            }
        }

        [DataMember(Name = "J")]
        public string NomeDaUnidadeDeNegocio
        {
            get { return nomeDaUnidadeDeNegocio; }
            set
            {
                if (string.Equals(nomeDaUnidadeDeNegocio, value, StringComparison.Ordinal)) return;
                nomeDaUnidadeDeNegocio = value;
                OnPropertyChanged("NomeDaUnidadeDeNegocio");
            }
        }

        [DataMember(Name = "K")]
        public string NumeroDocumento
        {
            get { return numeroDocumento; }
            set
            {
                if (string.Equals(numeroDocumento, value, StringComparison.Ordinal)) return;
                numeroDocumento = value;
                OnPropertyChanged("NumeroDocumento");
            }
        }

        [DataMember(Name = "K1")]
        public string NumeroDoPedido
        {
            get { return numeroDoPedido; }
            set
            {
                if (string.Equals(numeroDoPedido, value, StringComparison.Ordinal)) return;
                numeroDoPedido = value;
                OnPropertyChanged("NumeroDoPedido");
            }
        }

        [DataMember(Name = "L")]
        public int NumeroDeParcelas
        {
            get { return numeroDeParcelas; }
            set
            {
                if (numeroDeParcelas == value) return;
                numeroDeParcelas = value;
                OnPropertyChanged("NumeroDeParcelas");
            }
        }

        [DataMember(Name = "M")]
        public string Observacoes
        {
            get { return observacoes; }
            set
            {
                if (string.Equals(observacoes, value, StringComparison.Ordinal)) return;
                observacoes = value;
                OnPropertyChanged("Observacoes");
            }
        }

        /// <summary>
        /// The Id, Codigo and Nome of the same account are separate fields. Setting one never
        /// updates the others, so callers keep them in step.
        /// </summary>
        [DataMember(Name = "N")]
        public int IdContaDeDebitoDaProvisaoDeJuros
        {
            get { return idContaDeDebitoDaProvisaoDeJuros; }
            set
            {
                if (idContaDeDebitoDaProvisaoDeJuros == value) return;
                idContaDeDebitoDaProvisaoDeJuros = value;
                OnPropertyChanged("IdContaDeDebitoDaProvisaoDeJuros");
            }
        }

        [DataMember(Name = "O")]
        public int IdContaDeCreditoDaProvisaoDeJuros
        {
            get { return idContaDeCreditoDaProvisaoDeJuros; }
            set
            {
                if (idContaDeCreditoDaProvisaoDeJuros == value) return;
                idContaDeCreditoDaProvisaoDeJuros = value;
                OnPropertyChanged("IdContaDeCreditoDaProvisaoDeJuros");
            }
        }

        /// <summary>
        /// Like the Id pair above, this code is independent of its Id and Nome counterparts.
        /// </summary>
        [DataMember(Name = "P")]
        public int CodigoDaContaDeDebitoDaProvisaoDeJuros
        {
            get { return codigoDaContaDeDebitoDaProvisaoDeJuros; }
            set
            {
                if (codigoDaContaDeDebitoDaProvisaoDeJuros == value) return;
                codigoDaContaDeDebitoDaProvisaoDeJuros = value;
                OnPropertyChanged("CodigoDaContaDeDebitoDaProvisaoDeJuros");
            }
        }

        [DataMember(Name = "Q")]
        public int CodigoDaContaDeCreditoDaProvisaoDeJuros
        {
            get { return codigoDaContaDeCreditoDaProvisaoDeJuros; }
            set
            {
                if (codigoDaContaDeCreditoDaProvisaoDeJuros == value) return;
                codigoDaContaDeCreditoDaProvisaoDeJuros = value;
                OnPropertyChanged("CodigoDaContaDeCreditoDaProvisaoDeJuros");
            }
        }

        [DataMember(Name = "R")]
        public string NomeDaContaDeDebitoDaProvisaoDeJuros
        {
            get { return nomeDaContaDeDebitoDaProvisaoDeJuros; }
            set
            {
                if (string.Equals(nomeDaContaDeDebitoDaProvisaoDeJuros, value, StringComparison.Ordinal)) return;
                nomeDaContaDeDebitoDaProvisaoDeJuros = value;
                OnPropertyChanged("NomeDaContaDeDebitoDaProvisaoDeJuros");
            }
        }

        [DataMember(Name = "S")]
        public string NomeDaContaDeCreditoDaProvisaoDeJuros
        {
            get { return nomeDaContaDeCreditoDaProvisaoDeJuros; }
            set
            {
                if (string.Equals(nomeDaContaDeCreditoDaProvisaoDeJuros, value, StringComparison.Ordinal)) return;
                nomeDaContaDeCreditoDaProvisaoDeJuros = value;
                OnPropertyChanged("NomeDaContaDeCreditoDaProvisaoDeJuros");
            }
        }

        [DataMember(Name = "T")]
        public int IdMoeda
        {
            get { return idMoeda; }
            set
            {
                if (idMoeda == value) return;
                idMoeda = value;
                OnPropertyChanged("IdMoeda");
            }
        }

        [DataMember(Name = "U")]
        public string NomeDaMoeda
        {
            get { return nomeDaMoeda; }
            set
            {
                if (string.Equals(nomeDaMoeda, value, StringComparison.Ordinal)) return;
                nomeDaMoeda = value;
                OnPropertyChanged("NomeDaMoeda");
            }
        }

        [DataMember(Name = "V")]
        public string SimboloDaMoeda
        {
            get { return simboloDaMoeda; }
            set
            {
                if (string.Equals(simboloDaMoeda, value, StringComparison.Ordinal)) return;
                simboloDaMoeda = value;
                OnPropertyChanged("SimboloDaMoeda");
            }
        }

        /// <summary>
        /// Nullable, so null and zero are distinct values for the guard: 0 replacing null notifies.
        /// </summary>
        [DataMember(Name = "W")]
        public decimal? ValorEmMoedaEstrangeira
        {
            get { return valorEmMoedaEstrangeira; }
            set
            {
                if (Nullable.Equals(valorEmMoedaEstrangeira, value)) return;
                valorEmMoedaEstrangeira = value;
                OnPropertyChanged("ValorEmMoedaEstrangeira");
            }
        }

        [DataMember(Name = "X")]
        public string FormaDeCobranca
        {
            get { return formaDeCobranca; }
            set
            {
                if (string.Equals(formaDeCobranca, value, StringComparison.Ordinal)) return;
                formaDeCobranca = value;
                OnPropertyChanged("FormaDeCobranca");
            }
        }

        [DataMember(Name = "Y")]
        public string Tag1
        {
            get { return tag1; }
            set
            {
                if (string.Equals(tag1, value, StringComparison.Ordinal)) return;
                tag1 = value;
                OnPropertyChanged("Tag1");
            }
        }

        [DataMember(Name = "Z")]
        public string Tag2
        {
            get { return tag2; }
            set
            {
                if (string.Equals(tag2, value, StringComparison.Ordinal)) return;
                tag2 = value;
                OnPropertyChanged("Tag2");
            }
        }

        /// <summary>
        /// "a" and "b" are separate member names from "A" and "B", because member names are
        /// case-sensitive.
        /// </summary>
        [DataMember(Name = "a")]
        public BindingList<Parcela> Parcelas
        {
            get { return parcelas; }
            set
            {
                // Compares references only. Adding to or editing the current list raises nothing
                // here, while assigning a different list with equal contents still notifies.
                if (ReferenceEquals(parcelas, value)) return;
                parcelas = value;
                OnPropertyChanged("Parcelas");
            }
        }

        [DataMember(Name = "b")]
        public DocumentoEmMoedaEstrangeira DocumentoEmMoedaEstrangeira
        {
            get { return documentoEmMoedaEstrangeira; }
            set
            {
                // Uses the same reference check as Parcelas, so changes made inside the current
                // document object raise nothing.
                if (ReferenceEquals(documentoEmMoedaEstrangeira, value)) return;
                documentoEmMoedaEstrangeira = value;
                OnPropertyChanged("DocumentoEmMoedaEstrangeira");
            }
        }

        /// <summary>
        /// Plain installment record with auto-properties and no base type, so changes to its
        /// members never call OnPropertyChanged.
        /// </summary>
        [DataContract(Name = "DC031")]
        public class Parcela
        {
            /// <summary>
            /// The name codes skip B here because B belongs to DataVencimento, declared further
            /// down. Serialized order still follows the names: A, then B, then C.
            /// </summary>
            [DataMember(Name = "A")] public int Numero { get; set; }

            private DateTime dataVencimento;

            [DataMember(Name = "C")] public decimal ValorPrincipal { get; set; }

            [DataMember(Name = "D")] public decimal ValorDosJurosProvisionados { get; set; }

            /// <summary>
            /// EmitDefaultValue = false leaves the member out when it is null, and a missing
            /// element deserializes back to null.
            /// </summary>
            [DataMember(Name = "E", EmitDefaultValue = false)]
            public int? IdPrevisaoBase { get; set; }

            [DataMember(Name = "F")] public string FormaDeBaixaDaPrevisaoBase { get; set; }

            /// <summary>
            /// A null CodigoDeBarras is omitted from the output in the same way.
            /// </summary>
            [DataMember(Name = "G", EmitDefaultValue = false)]
            public string CodigoDeBarras { get; set; }

            [DataMember(Name = "B")]
            public DateTime DataVencimento
            {
                get { return dataVencimento; }
                // Unlike the outer DataEmissao, the value is stored with no equality check and no
                // notification. Kind is relabeled Utc, not converted.
                set { dataVencimento = DateTime.SpecifyKind(value, DateTimeKind.Utc); }
            }

            /// <summary>
            /// Derived and not a DataMember, so it is recomputed on each read and never serialized.
            /// For example, 1000.00 principal plus 25.50 provisioned interest gives 1025.50.
            /// </summary>
            public decimal Valor
            {
                get { return ValorPrincipal + ValorDosJurosProvisionados; }
            }
        }
    }
}
