/*
 * Serializable data holder for one bank slip, with the -DoSacado fields, the bank, agency and
 * account codes, linked record ids, two dates and a set of decimal amounts. Almost every member is
 * a plain auto-property, so no field is checked or filled in here. Only two members hold logic.
 * CNPJCPFDoSacado combines two identifier fields. The two date setters relabel every stored date
 * as UTC.
 */
namespace Domain.bo
{
    using System;

    [Serializable]
    public class BoletoBancario
    {
        private DateTime dataDoDocumento;
        private DateTime dataDeVencimento;

        public string Aceite { get; set; }
        public string BairroDoSacado { get; set; }
        public string CepDoSacado { get; set; }
        public string CidadeDoSacado { get; set; }
        /// <summary>
        /// Only null falls through to CPFDoSacado, so an empty-string CNPJDoSacado still wins over
        /// a filled CPFDoSacado.
        /// </summary>
        public string CNPJCPFDoSacado { get { return CNPJDoSacado ?? CPFDoSacado; } }
        public string CNPJDoSacado { get; set; }
        public string CodigoDaAgencia { get; set; }
        public string CodigoDoBanco { get; set; }
        public string CodigoDoCedente { get; set; }
        public string CPFDoSacado { get; set; }
        public DateTime DataDeVencimento
        {
            get { return dataDeVencimento; }
            // SpecifyKind changes only the Kind flag and not the clock value, so a local 10:00 is
            // stored as 10:00 UTC.
            set { dataDeVencimento = DateTime.SpecifyKind(value, DateTimeKind.Utc); }
        }
        public DateTime DataDoDocumento
        {
            get { return dataDoDocumento; }
            set { dataDoDocumento = DateTime.SpecifyKind(value, DateTimeKind.Utc); }
        }
        public string Demonstrativo { get; set; }
        public string EnderecoDoSacado { get; set; }
        public string EstadoDoSacado { get; set; }
        public int Id { get; set; }
        public string InstrucoesCaixa { get; set; }
        public int IdContaAReceber { get; set; }
        /// <summary>
        /// This is the only nullable id, so a missing IdFatura reads as null, while the other ids
        /// default to 0.
        /// </summary>
        public int? IdFatura { get; set; }
        public int IdContaCorrente { get; set; }
        public int IdEmpresa { get; set; }
        public int IdNotaFiscal { get; set; }
        public string NomeDoSacado { get; set; }
        public string NomeLogotipo { get; set; }
        public string NossoNumero { get; set; }
        public string NossoNumeroCompleto { get; set; }
        public string NumeroDaContaCorrente { get; set; }
        public string SituacaoDeRegistro { get; set; }
        public string TipoDeDocumento { get; set; }
        public decimal Valor { get; set; }
        public decimal ValorAbatimento { get; set; }
        public decimal ValorDesconto { get; set; }
        public decimal ValorFinal { get; set; }
        public decimal ValorJuros { get; set; }
        public decimal ValorMulta { get; set; }
        public decimal ValorOutrosAcrescimos { get; set; }
    }
}
