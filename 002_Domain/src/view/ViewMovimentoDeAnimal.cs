/*
 * Maps rows of view_movimentoDeAnimal through LINQ to SQL, one per animal movement. Each row
 * carries its herd movement, place, company, type and nature, GTA and note references, and entry
 * and exit counts, weights and values.
 */
using System;
using System.Data.Linq.Mapping;

namespace Domain.view
{
    [Table(Name = "view_movimentoDeAnimal")]
    public class ViewMovimentoDeAnimal
    {
        /// <summary>
        /// No member is marked IsPrimaryKey, so LINQ to SQL reads these rows without tracking
        /// changes to save.
        /// </summary>
        [Column]
        public int IdMovimentoDeAnimal { get; set; }
        [Column]
        public int IdMovimentoDeRebanho { get; set; }
        /// <summary>
        /// Nullable columns take null when the view returns none. A null in a non-nullable column
        /// such as IdLocal makes materialization throw.
        /// </summary>
        [Column]
        public int? IdTransferencia { get; set; }
        [Column]
        public DateTime Data { get; set; }
        [Column]
        public int IdLocal { get; set; }
        [Column]
        public string NomeDoLocal { get; set; }
        [Column]
        public int IdEmpresa { get; set; }
        [Column]
        public int IdTipoDeMovimento { get; set; }
        [Column]
        public string Natureza { get; set; }
        [Column]
        public string NumeroDaGTA { get; set; }
        [Column]
        public int? IdEmpresaGTA { get; set; }
        [Column]
        public string NomeDaEmpresaGTA { get; set; }
        [Column]
        public int? IdNotaDeFornecedor { get; set; }
        /// <summary>
        /// The supplier note number is mapped as an int, while NumeroNotaDeSaida is a string.
        /// </summary>
        [Column]
        public int? NumeroNotaDeFornecedor { get; set; }
        [Column]
        public int? IdNotaDeSaida { get; set; }
        [Column]
        public string NomeDoClienteFornecedor { get; set; }
        [Column]
        public string NumeroNotaDeSaida { get; set; }
        [Column]
        public string NumeroDocumento { get; set; }
        [Column]
        public string Historico { get; set; }
        /// <summary>
        /// Entry and exit counts, weights and values are separate nullable columns rather than one
        /// signed amount.
        /// </summary>
        [Column]
        public int? NumeroDeAnimaisEntrada { get; set; }
        [Column]
        public int? NumeroDeAnimaisSaida { get; set; }
        [Column]
        public decimal? PesoEntrada { get; set; }
        [Column]
        public decimal? PesoSaida { get; set; }
        [Column]
        public decimal? ValorEntrada { get; set; }
        [Column]
        public decimal? ValorSaida { get; set; }
    }
}
