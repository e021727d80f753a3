/*
 * Plain data holder, without logic, for an invoice payment record tied to a client and NumeroDaOS.
 */
using System;

namespace Domain.dto
{
    public class RetornoFornecedorJMKDTO
    {
        public int IdCliente { get; set; }
        public int NumeroDaOS { get; set; }
        public string NumeroNotaFiscal { get; set; }
        public DateTime DataPagamento { get; set; }
        /// <summary>
        /// Independent flags; both or neither may be true.
        /// </summary>
        public bool IsPecas { get; set; }
        public bool IsServicos { get; set; }
    }
}
