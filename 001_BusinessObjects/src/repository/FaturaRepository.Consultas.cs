using System;
using System.Collections.Generic;
using System.Linq;
using Domain.bo;
using Domain.dto;
using Domain.entity;
using Domain.proxy;

namespace BusinessObjects.repository
{
	public partial class FaturaRepository
	{
		/// <summary>
		/// Invoice headers with the names of company, client, agricultural year and standard
		/// invoice; the year and the standard invoice are optional, so their names may be null.
		/// </summary>
		private IQueryable<FaturaBO> QueryFaturasBO
		{
			get
			{
				return
					from fatura in Db.GetTable<FaturaEntity>()
					select new FaturaBO
					{
						Id                        = fatura.Id,
						TimeStamp                 = fatura.TimeStamp,
						TipoDeFatura              = fatura.TipoDeFatura,
						DataDeEmissao             = fatura.DataDeEmissao,
						IdEmpresa                 = fatura.IdEmpresa,
						NomeDaEmpresa             = Db.Empresas.Where(e => e.Id == fatura.IdEmpresa).Select(e => e.Nome).FirstOrDefault(),
						IdCliente                 = fatura.IdCliente,
						NomeDoCliente             = Db.GetTable<ClienteFornecedorEntity>().Where(c => c.Id == fatura.IdCliente).Select(c => c.Nome).FirstOrDefault(),
						IdAnoAgricola             = fatura.IdAnoAgricola,
						NomeDoAnoAgricola         = Db.GetTable<AnoAgricola>().Where(a => a.Id == fatura.IdAnoAgricola).Select(a => a.AnoFormatado).FirstOrDefault(),
						IdUnidadeDeNegocio        = fatura.IdUnidadeDeNegocio,
						IdFaturaPadrao            = fatura.IdFaturaPadrao,
						NomeDaFaturaPadrao        = Db.GetTable<FaturaPadrao>().Where(p => p.Id == fatura.IdFaturaPadrao).Select(p => p.Nome).FirstOrDefault(),
						Observacoes               = fatura.Observacoes,
						ValorTotalBruto           = fatura.ValorTotalBruto,
						ValorLiquidoDosItens      = fatura.ValorLiquidoDosItens,
						BaseDeCalculoDosDescontos = fatura.BaseDeCalculoDosDescontos,
						ValorDescontoCalculado    = fatura.ValorDescontoCalculado,
						ValorTotalLiquido         = fatura.ValorTotalLiquido,
						ValorDescontoComercial    = fatura.ValorDescontoComercial,
						ValorDoFrete              = fatura.ValorDoFrete
					};
			}
		}
		//--------------------------------------------------------------------------------------
		/// <summary>
		/// The instalments are the receivables created for the invoice; ValorRecebido is the
		/// principal already received on each.
		/// </summary>
		private IQueryable<FaturaBO.Duplicata> QueryDuplicatasBO
		{
			get
			{
				return
					from conta in Db.GetTable<ContaAReceber>()
					where conta.IdFatura != null
					orderby conta.DataVencimento, conta.NumeroParcela
					select new FaturaBO.Duplicata
					{
						IdFatura           = conta.IdFatura.Value,
						IdContaAReceber    = conta.Id,
						NumeroDocumento    = conta.NumeroDocumento,
						NumeroParcela      = conta.NumeroParcela,
						DataVencimento     = conta.DataVencimento,
						Valor              = conta.ValorPrincipal,
						ValorRecebido      = conta.ValorPrincipalRecebido,
						IdUnidadeDeNegocio = conta.IdUnidadeDeNegocio,
						NFEntrada          = conta.NfEntrada
					};
			}
		}
		//--------------------------------------------------------------------------------------
		/// <summary>
		/// One row per receipt of an invoice receivable and per discount (withholding) of that
		/// invoice, with the amounts the IRPF factory needs to share the withholding out.
		/// </summary>
		private IQueryable<RetencaoEmRecebimentoDeTituloDTO> QueryRetencoesEmRecebimentoDeTitulos
		{
			get
			{
				return
					from recebimento in Db.GetTable<RecebimentoDeTitulo>()
					join conta in Db.GetTable<ContaAReceber>() on recebimento.IdContaAReceber equals conta.Id
					join fatura in Db.GetTable<FaturaEntity>() on conta.IdFatura equals (int?)fatura.Id
					join desconto in Db.GetTable<DescontoEmFaturaEntity>() on fatura.Id equals desconto.IdFatura
					where recebimento.IdMovimentacaoFinanceira != null
					select new RetencaoEmRecebimentoDeTituloDTO
					{
						Id                       = desconto.Id,
						IdFatura                 = fatura.Id,
						IdContaAReceber          = conta.Id,
						IdContaContabil          = desconto.IdContaContabil,
						IdMovimentacaoFinanceira = recebimento.IdMovimentacaoFinanceira.Value,
						NomeDoDesconto           = desconto.NomeDoDesconto,
						Percentagem              = desconto.Percentagem,
						ValorDaRetencao          = desconto.Valor,
						ValorDoRecebimento       = recebimento.ValorPrincipal,
						ValorDoTitulo            = conta.ValorPrincipal,
						ValorDaFatura            = fatura.ValorTotalLiquido
					};
			}
		}
		//--------------------------------------------------------------------------------------
		/// <summary>
		/// Gives each invoice the distinct forms of collection of the service contracts its items
		/// come from, joined with ", ".
		/// </summary>
		private void anexaFormasDeCobranca(IEnumerable<FaturaBO> faturas)
		{
			var idsContratos = faturas
				.Where(f => f.Itens != null)
				.SelectMany(f => f.Itens)
				.Where(i => i.IdContrato != null)
				.Select(i => i.IdContrato.Value)
				.Distinct()
				.ToList();

			var formas = idsContratos.Any()
				? (from c in Db.GetTable<ContratoDeServicosEntity>()
				   where idsContratos.Contains(c.Id)
				   select new { c.Id, c.FormaDeCobranca }).ToDictionary(c => c.Id, c => c.FormaDeCobranca)
				: new Dictionary<int, string>();

			foreach (var fatura in faturas)
			{
				if (fatura.Itens == null) continue;

				fatura.FormasDeCobranca = String.Join(", ", fatura.Itens
					.Where(i => i.IdContrato != null && formas.ContainsKey(i.IdContrato.Value))
					.Select(i => formas[i.IdContrato.Value])
					.Where(f => !String.IsNullOrEmpty(f))
					.Distinct());
			}
		}
		//--------------------------------------------------------------------------------------
		/// <summary>
		/// The items of the crop sold in the agricultural year (outgoing invoice items whose stock
		/// item belongs to the crop), summed per company, item and business unit.
		/// </summary>
		public List<VendaDTO> ListaVendas(int idAnoAgricola, int idCultura)
		{
			var query = from item in Db.GetTable<ItemDeNotaFiscalDeSaidaEntity>()
						join nota in Db.GetTable<NotaFiscalDeSaidaEntity>() on item.IdNota equals nota.Id
						join itemDeEstoque in Db.GetTable<ItemDeEstoque>() on item.IdItem equals (int?)itemDeEstoque.Id
						where nota.IdAnoAgricola == idAnoAgricola && itemDeEstoque.IdCultura == idCultura
						group item by new { nota.IdEmpresa, IdItemDeEstoque = itemDeEstoque.Id, IdUnidadeDeNegocio = item.IdUnidadeDeNegocio ?? 0 } into grupo
						select new VendaDTO
						{
							IdEmpresa = grupo.Key.IdEmpresa,
							IdItemDeEstoque = grupo.Key.IdItemDeEstoque,
							IdUnidadeDeNegocio = grupo.Key.IdUnidadeDeNegocio,
							Quantidade = grupo.Sum(i => i.Quantidade)
						};

			return query.ToList();
		}
		//--------------------------------------------------------------------------------------
		/// <summary>
		/// The issue date of the last outgoing invoice of the year that sold an item of the crop;
		/// null when there is none.
		/// </summary>
		public DateTime? ConsultaDataDaUltimaVenda(int idAnoAgricola, int idCultura)
		{
			return (from item in Db.GetTable<ItemDeNotaFiscalDeSaidaEntity>()
					join nota in Db.GetTable<NotaFiscalDeSaidaEntity>() on item.IdNota equals nota.Id
					join itemDeEstoque in Db.GetTable<ItemDeEstoque>() on item.IdItem equals (int?)itemDeEstoque.Id
					where nota.IdAnoAgricola == idAnoAgricola && itemDeEstoque.IdCultura == idCultura
					select (DateTime?)nota.DataDeEmissao).Max();
		}
		//--------------------------------------------------------------------------------------
		/// <summary>
		/// List rows of the invoices issued in the year and month; a missing year or month is not
		/// filtered on.
		/// </summary>
		public List<FaturaProxy> ListaFaturas(int? ano, int? mes)
		{
			var faturas = Db.GetTable<FaturaEntity>()
				.Where(f => (ano == null || f.DataDeEmissao.Year == ano.Value) && (mes == null || f.DataDeEmissao.Month == mes.Value))
				.OrderBy(f => f.DataDeEmissao).ThenBy(f => f.Id);

			return recuperaFaturasProxy(faturas);
		}
	}
}
