/*
 * Holds the rows of a payables-and-receivables report in a BindingList. Each row carries a
 * document, instalment, due date, and amounts to pay and receive, both in the base currency and in
 * a named foreign currency. IsSaldo marks balance rows.
 */
using System;
using System.ComponentModel;

namespace Domain.dto
{
    public class RelatorioDeContasAPagareReceberDTO
    {
        /// <summary>
        /// The list is initialized empty, so Itens is null only if a caller sets it to null.
        /// </summary>
        private BindingList<Item> itens = new BindingList<Item>();

        public BindingList<Item> Itens
        {
            get { return itens; }
            set { itens = value; }
        }
        public class Item
        {
            public string Documento { get; set; }
            public string NumeroParcela { get; set; }
            public string NomeFornecedor { get; set; }
            public string Observacao { get; set; }
            public DateTime? DataVencimento { get; set; }
            public decimal? ValorPagar { get; set; }
            public decimal? ValorReceber { get; set; }
            public string NomeDaMoeda { get; set; }
            public decimal? ValorPagarEmMoedaEstrangeira { get; set; }
            public decimal? ValorReceberEmMoedaEstrangeira { get; set; }



            public bool IsSaldo { get; set; }
        }
    }
}
