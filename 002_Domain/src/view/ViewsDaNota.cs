/*
 * Maps two supplier-note views for LINQ to SQL reads. ViewItemDeNotaFiscalDeFornecedor flattens,
 * in each row, the note header (Nota prefix), its freight data (Frete prefix) and one item (Item
 * prefix), so callers needing note-level values must group rows themselves by NotaId.
 * ViewIxverencaoDeNotaFiscalDeFornecedor holds rows tied to a note by IdNotaFiscal, and its
 * setters mark date values as UTC. Neither type marks a primary key, so both are query-only.
 */
using System;
using System.Data.Linq.Mapping;

namespace Domain.view
{
	/// <summary>
	/// The Nota, Frete and Item prefixes are only naming. LINQ to SQL matches each property one for
	/// one to a view column of the same name.
	/// </summary>
	[Table(Name = "view_itemDeNotaFiscalDeFornecedor")]
    public class ViewItemDeNotaFiscalDeFornecedor
    {
		// NOTA
		[Column] public int NotaId { get; set; }
        /// <summary>
        /// Read as a plain byte array; the attribute has no IsVersion, so LINQ to SQL uses it for
        /// no concurrency check. ItemTimeStamp is mapped the same way.
        /// </summary>
        [Column] public byte[] NotaTimeStamp { get; set; }
		[Column] public DateTime NotaDataDeEntrada { get; set; }
		[Column] public DateTime NotaDataDeEmissao { get; set; }
		[Column] public DateTime? NotaDataDeVencimento { get; set; }
        [Column] public int NotaNumeroNotaFiscal { get; set; }
        [Column] public string NotaSerieNotaFiscal { get; set; }
		[Column] public int NotaIdFornecedor { get; set; }
        [Column] public int? NotaIdUnidadeDeNegocio { get; set; }
		[Column] public decimal NotaValorLiquido { get; set; }
        [Column] public string NotaObservacao { get; set; }
        [Column] public int? NotaIdEmpresa { get; set; }
        /// <summary>
        /// Declared smallint in the database, so LINQ to SQL converts the number to bool on read.
        /// The three ItemGeraCredito flags follow the same mapping.
        /// </summary>
        [Column(DbType = "smallint")] public bool NotaVerificarOrdemDeCompra { get; set; }
		[Column] public decimal NotaValorTotalDosProdutos { get; set; }
        [Column] public string NotaChaveDeAcesso { get; set; }
        [Column] public string NotaNaturezaDaOperacao { get; set; }
        [Column] public string NotaSiglaDoEstadoDeOrigem { get; set; }
        [Column] public string NotaSiglaDoEstadoDeDestino { get; set; }
        [Column] public string NotaTipoDeOperacao { get; set; }
		[Column] public decimal NotaValorDaBaseDeCalculoDasRetencoes { get; set; }
		[Column] public decimal NotaPercentagemTotalDasRetencoes { get; set; }
		[Column] public decimal NotaValorTotalDasRetencoes { get; set; }
        [Column] public int? NotaIdPesagem { get; set; }
        [Column] public string NotaNomeDoFornecedor { get; set; }
        [Column] public string NotaNomeFantasiaDoFornecedor { get; set; }
        [Column] public string NotaNomeDaUnidadeDeNegocio { get; set; }
        [Column] public decimal NotaValorIxverendo { get; set; }
        [Column] public int? NotaIdLancamentoContabil { get; set; }
        [Column] public int? NotaIdNotaDeDebito { get; set; }
        [Column] public string NotaNomeDoClienteDaNotaDeDebito { get; set; }
        [Column] public int? NotaIdAnoAgricola { get; set; }
        [Column] public string NotaCnpjDoFornecedor { get; set; }
        [Column] public string NotaCpfDoFornecedor { get; set; }
		[Column] public decimal NotaValorDoDesconto { get; set; }
        [Column] public string NotaTag1 { get; set; }
        [Column] public int? NotaNumeroDoTicketDePesagem { get; set; }
        [Column] public DateTime? NotaDataEHoraDaEmissaoDoTicket { get; set; }
        [Column] public string NotaPrimeiraPlacaDaPesagem { get; set; }
        [Column] public int? NotaPesoLiquidoDaPesagem { get; set; }

		// FRETE
        [Column] public string FreteNomeDaTransportadora { get; set; }
        [Column] public string FreteNomeDoMotorista { get; set; }
        [Column] public string FretePlacaDoVeiculo1 { get; set; }
        [Column] public string FretePlacaDoVeiculo2 { get; set; }
        /// <summary>
        /// The freight weights and amounts are non-nullable, so the view must supply values even in
        /// rows where FreteIdTransportadora or FreteDataFechamento is NULL.
        /// </summary>
        [Column] public int FretePesoBruto { get; set; }
        [Column] public int FreteTara { get; set; }
        [Column] public int FretePesoLiquido { get; set; }
        [Column] public int? FreteIdTransportadora { get; set; }
        [Column] public decimal FretePorTonelada { get; set; }
        [Column] public decimal FreteValorTotal { get; set; }
        [Column] public int FretePesoBaseDesconto { get; set; }
        [Column] public decimal FretePrecoDesconto { get; set; }
        [Column] public decimal FreteValorDesconto { get; set; }
        [Column] public decimal FreteValorTotalLiquido { get; set; }
        [Column] public DateTime? FreteDataFechamento { get; set; }
        [Column] public int? FreteNumeroConhecimento { get; set; }
        [Column] public string FreteSerieConhecimento { get; set; }
        [Column] public int? FreteIdAutorizacaoDePagamento { get; set; }
        [Column] public string FreteObservacoes { get; set; }
        [Column] public int? FreteIdLancamentoContabil { get; set; }

		//ITEM
		[Column] public int ItemId { get; set; }
        [Column] public byte[] ItemTimeStamp { get; set; }
        [Column] public int? ItemIdItem { get; set; }
        [Column] public int? ItemIdUnidade { get; set; }
		[Column] public decimal ItemQuantidade { get; set; }
		[Column] public decimal ItemValor { get; set; }
		[Column] public decimal ItemValorUnitario { get; set; }
        [Column] public int? ItemIdClienteDaOS { get; set; }
        [Column] public int? ItemIdItemDeOrdemDeCompra { get; set; }
        [Column] public int? ItemIdLocalDeArmazenagem { get; set; }
        [Column] public string ItemEspecificacoes { get; set; }
		[Column] public decimal ItemValorDesconto { get; set; }
		[Column] public decimal ItemValorLiquido { get; set; }
        [Column] public string ItemDestino { get; set; }
        [Column] public decimal ItemValorFinalLiquido { get; set; }
        [Column] public decimal ItemValorRateioFrete { get; set; }
        [Column] public int? ItemIdItemDeImobilizado { get; set; }
        [Column] public decimal ItemLeituraHorimetro { get; set; }
        [Column] public string ItemEspecialidade { get; set; }
		[Column] public decimal ItemValorIcms { get; set; }
		[Column] public decimal ItemValorIcmsSt { get; set; }
		[Column] public decimal ItemValorIpi { get; set; }
		[Column] public decimal ItemValorFrete { get; set; }
		[Column] public decimal ItemValorSeguro { get; set; }
		[Column] public decimal ItemValorOutrasDespesas { get; set; }
		[Column] public decimal ItemValorAcrescimosEDescontos { get; set; }
        [Column] public int? ItemCfopSaida { get; set; }
        [Column] public int? ItemCfopEntrada { get; set; }
        [Column(DbType = "smallint")] public bool ItemGeraCreditoIcms { get; set; }
        [Column(DbType = "smallint")] public bool ItemGeraCreditoIcmsSt { get; set; }
        [Column(DbType = "smallint")] public bool ItemGeraCreditoIpi { get; set; }
        [Column] public string ItemNomeDoLocalDeArmazenagem { get; set; }
        [Column] public int? ItemIdOrdem { get; set; }
        [Column] public int? ItemIdUnidadeDeMedidaDaOrdem { get; set; }
        [Column] public int? ItemIdMoedaDaOrdem { get; set; }
        /// <summary>
        /// The database column is float while the property is decimal. LINQ to SQL converts the
        /// value on read, so precision is limited to what the float column held.
        /// </summary>
        [Column(DbType = "float")] public decimal ItemValorUnitarioMedioDaOrdem { get; set; }
        [Column] public string ItemCodigoDeFrota { get; set; }
        [Column] public string ItemUnidadeDeTrabalho { get; set; }
        [Column] public string ItemDescricaoDoItemDeImobilizado { get; set; }
        [Column] public string ItemNumeroDoPedido { get; set; }

		/// <summary>
		/// These two columns carry no prefix, but they are read from the same row as the rest.
		/// </summary>
		[Column] public int IdTipoDeEntrada { get; set; }
		[Column] public decimal ValorNaoReembolsavel { get; set; }
    }

	/// <summary>
	/// Maps rows of view_ixverencaoDeNotaFiscalDeFornecedor. Each row refers to a note by
	/// IdNotaFiscal and carries a TipoDeIxverencao text, an IdObjeto and three decimal amounts.
	/// </summary>
	[Table(Name = "view_ixverencaoDeNotaFiscalDeFornecedor")]
	public class ViewIxverencaoDeNotaFiscalDeFornecedor
	{
		[Column] public int Id { get; set; }
		[Column] public int IdNotaFiscal { get; set; }
		[Column] public string TipoDeIxverencao { get; set; }

        /// <summary>
        /// Backing field for Data. The attribute sets no Storage, so LINQ to SQL assigns through
        /// the property setter, and the UTC marking runs for every row read.
        /// </summary>
        private DateTime data;
		/// <summary>
		/// SpecifyKind only relabels the kind and keeps the clock value: a database value of 10:00
		/// comes back as 10:00 UTC, not shifted by any offset.
		/// </summary>
		[Column] public DateTime Data { get { return data; } set { data = DateTime.SpecifyKind(value, DateTimeKind.Utc); } }

		[Column] public int IdObjeto { get; set; }
		[Column] public decimal Valor { get; set; }

        private DateTime? dataVencimento;
		/// <summary>
		/// Same UTC relabelling as Data. A NULL from the view stays null instead of being passed to
		/// SpecifyKind, which needs a value.
		/// </summary>
		[Column] public DateTime? DataVencimento { get { return dataVencimento; } set { dataVencimento = value.HasValue ? DateTime.SpecifyKind(value.Value, DateTimeKind.Utc) : (DateTime?) null; } }

		[Column] public decimal ValorDoObjeto { get; set; }
		[Column] public decimal ValorPago { get; set; }
	}
}
