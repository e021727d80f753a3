using System;

namespace BCBClient
{
    /// <summary>
    /// A dollar quote: its date and the buying and selling rates in reais.
    /// </summary>
    public class ValorDeMoedaDTO
    {
        public DateTime Data { get; set; }
        public decimal ValorCompra { get; set; }
        public decimal ValorVenda { get; set; }
    }
}
