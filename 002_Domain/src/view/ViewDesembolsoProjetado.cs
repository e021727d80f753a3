/*
 * Maps rows of view_desembolsoProjetado for read-only LINQ to SQL queries. Each row links a
 * payable, company, supplier and the accounts IdContaContabil and IdContaMae to a DataFluxoDeCaixa
 * date, with three decimal amounts. Only IdUnidadeDeNegocio is nullable, so every other column
 * needs a value in each row.
 */
using System;
using System.Data.Linq.Mapping;

namespace Domain.view
{
    [Table(Name = "view_desembolsoProjetado")]
    public class ViewDesembolsoProjetado
    {
        [Column] public DateTime DataFluxoDeCaixa { get; set; }

		[Column] public int IdContaAPagar { get; set; }

		[Column] public int IdEmpresa { get; set; }

        [Column] public int IdFornecedor { get; set; }

        [Column] public int? IdUnidadeDeNegocio { get; set; }

        [Column] public int IdContaContabil { get; set; }

        [Column] public int IdContaMae { get; set; }

        [Column] public decimal SaldoAPagar { get; set; }

        [Column] public decimal ValorDaPartida { get; set; }

        [Column] public decimal ValorDoLancamento { get; set; }
    }
}
