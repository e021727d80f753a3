/*
 * Plain settable data holder with no logic, carrying a client's invoice number, issue and receipt
 * dates, verification code and link.
 */
using System;

namespace Domain.dto
{
    public class RetornoClienteJMKDTO
    {
        public int IdEmpresa { get; set; }
        public int IdCliente { get; set; }
        public int NumeroDaOS { get; set; }
        public string NumeroNotaFiscal { get; set; }
        public DateTime DataDeEmissao { get; set; }
        /// <summary>
        /// Nullable, so a record may carry no RPS number.
        /// </summary>
        public int? NumeroDoRPS { get; set; }
        public string CodigoDeVerificacao { get; set; }
        public string UrlNotaFiscal { get; set; }
        public DateTime DataRecebimento { get; set; }
    }
}
