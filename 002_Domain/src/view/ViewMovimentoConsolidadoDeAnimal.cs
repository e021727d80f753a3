/*
 * Maps view_movimentoConsolidadoDeAnimal rows for LINQ to SQL queries. Each row combines an
 * animal's location, cost centre, company, breed, entry data, exit data and last weighing. With no
 * primary key marked, the type is read-only.
 */
using System;
using System.Data.Linq.Mapping;

namespace Domain.view
{
    [Table(Name = "view_movimentoConsolidadoDeAnimal")]
    public class ViewMovimentoConsolidadoDeAnimal
    {
        [Column] public int IdLocal { get; set; }

        [Column] public int IdAnimal { get; set; }

        [Column] public int IdCentroDeCusto { get; set; }

        [Column] public string NomeDoLocal { get; set; }

		[Column] public int IdEmpresa { get; set; }

        [Column] public string NomeDaEmpresa { get; set; }

        [Column] public string CodigoDoAnimal { get; set; }

        [Column] public string CategoriaDoAnimal { get; set; }

        [Column] public int IdRaca { get; set; }

        [Column] public string NomeDaRaca { get; set; }

        [Column] public string Procedencia { get; set; }

        [Column] public DateTime DataDaEntrada { get; set; }

        [Column] public decimal PesoDeEntrada { get; set; }

        [Column] public decimal ValorDeEntrada { get; set; }

        /// <summary>
        /// Exit date, type, weight and value may all be NULL. The entry columns and the
        /// last-weighing date and weight are non-nullable and need a value in every row.
        /// </summary>
        [Column] public DateTime? DataDaSaida { get; set; }

        [Column] public string TipoDeSaida { get; set; }

        [Column] public decimal? PesoDeSaida { get; set; }

        [Column] public decimal? ValorDeSaida { get; set; }

        [Column] public DateTime DataDaUltimaPesagem { get; set; }

        [Column] public decimal UltimoPeso { get; set; }
    }
}
