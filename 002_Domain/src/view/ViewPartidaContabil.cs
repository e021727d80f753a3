/*
 * Maps rows of view_partidaContabil through LINQ to SQL. Each row flattens an accounting entry
 * line (the Partida columns) with its parent entry (the Lancamento columns) and adds display names
 * for the crop year, company, account, cost center, client or supplier, business unit and service
 * contract. The prefix on each property names the record its column comes from.
 */
using System;
using System.Data.Linq.Mapping;

namespace Domain.view
{
    [Table(Name="view_partidaContabil")]
    public class ViewPartidaContabil
    {
        /// <summary>
        /// No member is marked IsPrimaryKey, so LINQ to SQL will not insert, update or delete
        /// through this class.
        /// </summary>
        [Column]
        public int LancamentoId {get;set;}
        /// <summary>
        /// The timestamp bytes are mapped as plain data without IsVersion, so LINQ to SQL does not
        /// use them for concurrency checks here.
        /// </summary>
        [Column]
        public byte[] LancamentoTimeStamp {get;set;}
        [Column]
        public DateTime LancamentoDataReferencia { get; set; }
        [Column]
        public int LancamentoIdAnoAgricola { get; set; }
        [Column]
        public int LancamentoIdEmpresa { get; set; }
        [Column]
        public string LancamentoHistorico { get; set; }
        [Column]
        public string LancamentoNumeroDocumento { get; set; }
        [Column]
        public string LancamentoOrigem { get; set; }
        [Column]
        public int LancamentoIdOrigem { get; set; }
        /// <summary>
        /// DbType declares the column's database type as int, while the property exposes it as
        /// bool.
        /// </summary>
        [Column(DbType="int")]
        public bool LancamentoIsPrevisao { get; set; }
        [Column(DbType = "int")]
        public bool LancamentoIsTransferenciaDeSaldo { get; set; }
        [Column]
        public decimal LancamentoValor { get; set; }
        [Column]
        public int PartidaId { get; set; }
        [Column]
        public byte[] PartidaTimeStamp { get; set; }
        [Column]
        public int PartidaIdContaContabil { get; set; }
        /// <summary>
        /// The links to client or supplier, link, cost center and business unit are nullable, so a
        /// line may have none of them.
        /// </summary>
        [Column]
        public int? PartidaIdClienteFornecedor { get; set; }
        [Column]
        public int? PartidaIdVinculo { get; set; }
        [Column]
        public int? PartidaIdCentroDeCusto { get; set; }
        [Column]
        public int? PartidaIdUnidadeDeNegocio { get; set; }
        [Column]
        public decimal PartidaQuantidade { get; set; }
        /// <summary>
        /// Read alongside PartidaIdVinculo, but nothing here checks that both are set together.
        /// </summary>
        [Column]
        public string PartidaTipoDeVinculo { get; set; }
        [Column]
        public string PartidaNatureza { get; set; }
        [Column]
        public decimal PartidaValor { get; set; }
        [Column]
        public string PartidaHistorico { get; set; }
        [Column]
        public string AnoAgricolaAnoFormatado { get; set; }
        [Column]
        public string EmpresaNome { get; set; }
        /// <summary>
        /// The account columns come from the line's PartidaIdContaContabil, not from the parent
        /// entry.
        /// </summary>
        [Column]
        public int ContaCodigoReduzido { get; set; }
        [Column]
        public string ContaNome { get; set; }
        [Column]
        public string ContaGrupoDoDRE { get; set; }
        [Column]
        public string ContaGrupoDeOrcamentoAgricola { get; set; }
        [Column]
        public string CentroDeCustoNome { get; set; }
        [Column]
        public string CliforNome { get; set; }
        [Column]
        public string UnidadeDeNegocioNome { get; set; }
        [Column]
        public string ContratoDeServicosNumero { get; set; }
    }
}
