/*
 * Carries one payable entry, with its due and entry dates, amounts, document data and the
 * department, unit and cost centre names, through data-contract serialization. It raises no change
 * notifications. The two date setters relabel incoming values as UTC. Three read-only properties
 * derive display values from the stored ones: the balance still owed, a joined organisational
 * name, and a document description built from origin, number and instalment.
 */
using System;
using System.Runtime.Serialization;

namespace Domain.dto
{
    [DataContract(Name = "DC063", Namespace = "")]
    public class OrigemDeContaAPagarDTO
    {
        /// <summary>
        /// These backing fields exist only so the two date setters can normalise Kind before
        /// storing.
        /// </summary>
        private DateTime dataVencimento;
        private DateTime? dataEntrada;

        [DataMember(Name = "A")]
        public int IdContaAPagar { get; set; }

        [DataMember(Name = "B")]
        public DateTime DataVencimento { get { return dataVencimento; } set { dataVencimento = DateTime.SpecifyKind(value, DateTimeKind.Utc); } }

        [DataMember(Name = "C")]
        public string NumeroParcela { get; set; }

        [DataMember(Name = "D")]
        public decimal ValorPrincipal { get; set; }

        [DataMember(Name = "E")]
        public decimal Valor { get; set; }

        [DataMember(Name = "F")]
        public decimal ValorPago { get; set; }

        /// <summary>
        /// Null document numbers are omitted from the output, and DescricaoDoDocumento is empty in
        /// that case.
        /// </summary>
        [DataMember(Name = "G", EmitDefaultValue = false)]
        public int? NumeroDocumento { get; set; }

        [DataMember(Name = "H")]
        public DateTime? DataEntrada { get { return dataEntrada; } set { dataEntrada = value == null ? null : (DateTime?)DateTime.SpecifyKind((DateTime)value, DateTimeKind.Utc); } }

        [DataMember(Name = "I", EmitDefaultValue = false)]
        public string Descricao { get; set; }

        [DataMember(Name = "J", EmitDefaultValue = false)]
        public int? NumeroDaOS { get; set; }

        [DataMember(Name = "K", EmitDefaultValue = false)]
        public int? IdCliente { get; set; }

        [DataMember(Name = "L", EmitDefaultValue = false)]
        public string NomeDoDepartamento { get; set; }

        [DataMember(Name = "M", EmitDefaultValue = false)]
        public string NomeDaUnidade { get; set; }

        [DataMember(Name = "N", EmitDefaultValue = false)]
        public string NomeDoCentroDeCustos { get; set; }

        [DataMember(Name = "O", EmitDefaultValue = false)]
        public string PlacaOuIdentificacao { get; set; }

        [DataMember(Name = "P")]
        public decimal ValorDaOrigem { get; set; }

        [DataMember(Name = "Q")]
        public string Origem { get; set; }

        /// <summary>
        /// Example: Valor 500 and ValorPago 200 give 300; the result goes negative if more was paid
        /// than owed.
        /// </summary>
        public decimal SaldoAPagar { get { return Valor - ValorPago; } }

        public string NomeDoDepartamentoUnidadeECentroDeCustos
        {
            get
            {
                // Trimming first means a name of only spaces counts as empty and is skipped below.
                string nomeDoDepartamento = NomeDoDepartamento == null ? String.Empty : NomeDoDepartamento.Trim();
                string nomeDaUnidade = NomeDaUnidade == null ? String.Empty : NomeDaUnidade.Trim();
                string nomeDoCentroDeCustos = NomeDoCentroDeCustos == null ? String.Empty : NomeDoCentroDeCustos.Trim();

                string retorno = String.Empty;

                // Non-empty parts are joined with " - " in the order department, unit, cost
                // centre. Example: " Obras ", null, "CC1" gives "Obras - CC1"; all empty gives an
                // empty string.
                if (!String.IsNullOrEmpty(nomeDoDepartamento))
                    retorno = nomeDoDepartamento;
                if (!String.IsNullOrEmpty(nomeDaUnidade))
                    retorno += retorno.Length == 0 ? nomeDaUnidade : " - " + nomeDaUnidade;
                if (!String.IsNullOrEmpty(nomeDoCentroDeCustos))
                    retorno += retorno.Length == 0 ? nomeDoCentroDeCustos : " - " + nomeDoCentroDeCustos;

                return retorno;
            }
        }

        public string DescricaoDoDocumento
        {
            get 
            {
                string documento = String.Empty;
                // Without a document number, nothing is shown, even if Origem or NumeroParcela are
                // set.
                if (NumeroDocumento == null) return documento;

                // Example: Origem "NF", number 123, parcela "2/3" gives "NF 123 Parcela 2/3"; with
                // Origem empty it starts at the number.
                documento += String.IsNullOrEmpty(Origem) ? String.Empty : Origem + " ";
                documento += NumeroDocumento.Value;
                documento += String.IsNullOrEmpty(NumeroParcela) ? String.Empty : String.Format(" Parcela {0}", NumeroParcela);

                return documento;
            }
        }
    }
}
