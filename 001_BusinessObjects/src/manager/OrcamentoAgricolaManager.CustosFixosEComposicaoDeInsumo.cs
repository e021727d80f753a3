/*
 * Saves and loads budget forms for one budget version and one accounting account. The fixed-cost
 * save first stores the corporate fixed cost. It then splits each farm row's figures across that
 * farm's fields for the version's crop year, in proportion to field area over planted area. Any
 * rounding leftover goes to the last field kept. The input-composition save detaches the available
 * stock groups from their budget account, links the allocated groups, and adds, updates or deletes
 * each item's unit price for the crop year. The two load methods fill a DTO with the account and
 * version id, then hand it to a loader for the rest.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using BusinessObjects.dao;
using BusinessObjects.repository;
using Domain.bo;
using Domain.dto;
using Domain.entity;
 
namespace BusinessObjects.manager
{
	public partial class OrcamentoAgricolaManager
	{
		/// <summary>
		/// Returns false with a message at the first failed save or delete, and earlier writes are
		/// not undone by this method.
		/// </summary>
		public static bool SaveFormPlanilhaDeCustosFixos(PlanilhaDeCustosFixosDTO dto, out string errorMessage)
		{
			errorMessage = string.Empty;
			var versao = dao.GenericDAO<VersaoDeOrcamentoAgricola>.Get(dto.IdVersao);
			var custoFixoCorporativo = dao.CustoFixoCorporativoDAO.Get(dto.IdVersao, dto.IdContaContabil);
			if (custoFixoCorporativo == null)
			{
				custoFixoCorporativo = new CustoFixoCorporativo() { IdVersao = dto.IdVersao, IdContaContabil = dto.IdContaContabil };
			}
			custoFixoCorporativo.Valor = dto.CustoFixoCorporativo;
			var result = dao.GenericDAO<CustoFixoCorporativo>.Save(custoFixoCorporativo);
 
			if (result.HasErrors)
			{
				errorMessage = "Erro ao salvar o custo fixo corporativo.";
				return false;
			}
 
			var db = dataContext.WorkingUnit.GetDb();
 
			// Sums ReceitaBruta per field for the version. It is not materialized with ToList, so
			// each lookup inside the loop evaluates it again.
			var receitaBrutaPorLavouraList = db.GetTable<ReceitaDeLavoura>().Where(receita => receita.IdVersao == dto.IdVersao)
				.GroupBy(receita => new { IdLavoura = receita.IdLavoura })
				.Select(g => new
				{
					IdLavoura = g.Key.IdLavoura,
					receitaBruta = g.Sum(p => p.ReceitaBruta)
				});
			
 
			var lavouraDAO = new dao.LavouraDAO();
			// Fields are loaded for the farms of the non-total rows, then only those of the
			// version's crop year are kept.
			var lavouraList = lavouraDAO.Lista(db, dto.Itens.Where(c => !c.IsTotal)
				.Select(c => c.IdFazenda).ToList())
				.Where(l => l.IdAnoAgricola == versao.IdAnoAgricola).ToList();
 
			var custoFixoList = dao.CustoFixoDeLavouraDAO.GetCustos(dto.IdVersao, dto.IdContaContabil).ToList();
 
			foreach (var itemDto in dto.Itens.Where(c => !c.IsTotal))
			{
				var lavouras = lavouraList.Where(l => l.IdFazenda == itemDto.IdFazenda).ToList();
 
				var custoFixoSalvos = new List<CustoFixoDeLavoura>();
				foreach (var lavoura in lavouras)
				{
					// SingleOrDefault throws if two stored rows match the same version, field and
					// account.
					var custoFixo = custoFixoList.SingleOrDefault(c => c.IdVersao == dto.IdVersao && c.IdLavoura == lavoura.Id
                        && c.IdContaContabil == dto.IdContaContabil);
					if (custoFixo == null)
						custoFixo = new CustoFixoDeLavoura { IdVersao = dto.IdVersao, IdLavoura = lavoura.Id, IdContaContabil = dto.IdContaContabil, ReceitaBruta = itemDto.ReceitaBruta, PercRateioCorporativo = itemDto.PercRateioCorporativo, CustoFixoTotal = itemDto.Total };
					custoFixo.CustoFixoTotal = itemDto.Total;
					custoFixoSalvos.Add(custoFixo);
					custoFixo.Area = lavoura.Area;
					// Each field gets an area-weighted share. For example, a RateioCorporativo of
					// 1000 with field area 30 and planted area 120 gives 250.00. A planted area of
					// zero gives 0.
					custoFixo.ValorRateioCorporativo = itemDto.AreaPlantada > 0 ? Math.Round(itemDto.RateioCorporativo * lavoura.Area / itemDto.AreaPlantada, 2) : 0;
					custoFixo.PercRateioCorporativo = itemDto.AreaPlantada > 0 ? Math.Round(itemDto.PercRateioCorporativo * lavoura.Area / itemDto.AreaPlantada, 6) : 0;
					custoFixo.ValorRateioFazenda = itemDto.AreaPlantada > 0 ? Math.Round(itemDto.CustoFixo * lavoura.Area / itemDto.AreaPlantada, 2) : 0;
					// This is the share of the farm's fixed cost taken by the field. For example,
					// 250 of a CustoFixo of 1000 gives 25.
					custoFixo.PercRateioFazenda = itemDto.CustoFixo > 0 ? Math.Round(custoFixo.ValorRateioFazenda * 100 / itemDto.CustoFixo, 6) : 0;
 
					// Revenue from ReceitaDeLavoura replaces the row's value only when that field
					// has revenue lines.
					if (receitaBrutaPorLavouraList.Any(c => c.IdLavoura == lavoura.Id))
						custoFixo.ReceitaBruta = receitaBrutaPorLavouraList.SingleOrDefault(c=> c.IdLavoura == lavoura.Id).receitaBruta;
                    
                    // A row with all four values at zero is not kept. An existing one is deleted,
                    // and the row leaves the list so the rounding adjustment skips it.
                    if (custoFixo.ReceitaBruta > 0 || custoFixo.PercRateioCorporativo > 0 || custoFixo.ValorRateioCorporativo > 0 || custoFixo.CustoFixoTotal > 0)
					{
						if (dao.GenericDAO<CustoFixoDeLavoura>.Save(custoFixo).HasErrors)
						{
							errorMessage = "Erro ao salvar custo fixo.";
							return false;
						}
					}
					else
					{
						if (custoFixo.Id > 0 && !dao.GenericDAO<CustoFixoDeLavoura>.Delete(custoFixo))
						{
							errorMessage = "Erro ao excluir custo fixo.";
							return false;
						}
						custoFixoSalvos.Remove(custoFixo);
					}
				}
 
				// Rounding leftovers go to the last kept field so the sums match the farm row. For
				// example, 100 split over three equal fields gives 33.33 each, and the missing
				// 0.01 makes the last one 33.34.
				var lastCustoFixo = custoFixoSalvos.LastOrDefault();
				if (lastCustoFixo != null)
				{
					//Ajuste das dizimas
					var diferencaDoPercRateioCorporativo = Math.Round(itemDto.PercRateioCorporativo, 6) - 
						Math.Round(custoFixoSalvos.Sum(c => c.PercRateioCorporativo), 6);
                    
					lastCustoFixo.PercRateioCorporativo += diferencaDoPercRateioCorporativo;
                    
					var diferencaDoPercRateioFazenda = (100 - custoFixoSalvos.Sum(c => c.PercRateioFazenda));
					// The farm percentage gap is not applied when it equals 100, which is when the
					// kept shares sum to zero, as with a CustoFixo of zero.
					lastCustoFixo.PercRateioFazenda += diferencaDoPercRateioFazenda != 100 ? diferencaDoPercRateioFazenda : 0;
 
					var diferencaDoRateioCorporativo = itemDto.RateioCorporativo - custoFixoSalvos.Sum(c => c.ValorRateioCorporativo);
					lastCustoFixo.ValorRateioCorporativo += diferencaDoRateioCorporativo;
 
					var diferencaDoRateioFazenda = itemDto.CustoFixo - custoFixoSalvos.Sum(c => c.ValorRateioFazenda);
					lastCustoFixo.ValorRateioFazenda += diferencaDoRateioFazenda;
 
					// The last row is saved again because the adjustment changed it after its save
					// in the loop.
					if (dao.GenericDAO<CustoFixoDeLavoura>.Save(lastCustoFixo).HasErrors)
					{
						errorMessage = "Erro ao salvar custo fixo.";
						return false;
					}
				}
			}
			return true;
		}
 
 
		public static ComposicaoDeContaDeOrcamentoDTO LoadFormComposicaoDeContaDeOrcamento(FiltroOrcamentoAgricolaDTO.FiltroDTO filtro)
		{
			var dto = new ComposicaoDeContaDeOrcamentoDTO();
			var conta = new ContaContabilRepository().ConsultaConta(filtro.IdContaContabil);
			dto.IdContaContabil = conta.Id;
			dto.NomeDaContaContabil = conta.Nome;
			dto.IdVersaoDeOrcamento = new VersaoDeOrcamentoAgricolaDAO().Consulta(filtro.IdAno, filtro.Nivel).Id;
			loadComposicaoDeContaDeOrcamento(filtro, dto);
 
			return dto;
		}
 
		public static bool SaveFormComposicaoDeContaDeInsumo(ComposicaoDeContaDeOrcamentoDTO dto, out string errorMessage)
		{
			errorMessage = string.Empty;
			// Groups, and the items of the allocated groups, are each loaded once and then looked
			// up in memory in the loops below.
			var gruposBoList = new GrupoDeEstoqueRepository().ListaGrupos().OrderBy(g => g.Nome).ToList();
			var itensDeEstoque = new ItemDeEstoqueRepository().ListaItensDosGrupos(dto.GruposAlocados.Select(c => c.IdGrupo).ToList()).ToList();
 
			// Any available group that still points to a budget account is detached and saved.
			// Groups with no account are left untouched.
			foreach (var grupoDto in dto.GruposDisponiveis)
			{
				var grupoBO = gruposBoList.FirstOrDefault(c => c.Id == grupoDto.IdGrupo);
				if (grupoBO.IdContaOrcamento != null)
				{
					grupoBO.IdContaOrcamento = null;
					new GrupoDeEstoqueRepository().SalvaGrupo(grupoBO);
				}
			}
 
			var versao = dao.GenericDAO<VersaoDeOrcamentoAgricola>.Get(dto.IdVersaoDeOrcamento);
			var precosList = dao.PrecoDeInsumoDAO.GetPrecos(versao.IdAnoAgricola).ToList();
 
			foreach (var grupoDto in dto.GruposAlocados)
			{
				var grupoBO = gruposBoList.FirstOrDefault(c => c.Id == grupoDto.IdGrupo);
 
				// An allocated group with no account is linked to this one. A group already linked
				// to an account keeps that account.
				if (grupoBO.IdContaOrcamento == null)
				{
					grupoBO.IdContaOrcamento = dto.IdContaContabil;
					new GrupoDeEstoqueRepository().SalvaGrupo(grupoBO);
				}
 
				foreach (var itemDto in grupoDto.Itens)
				{
					var item = itensDeEstoque.FirstOrDefault(c => c.Id == itemDto.IdItem);
					var precoSalvo = precosList.SingleOrDefault(c => c.IdItemDeEstoque == item.Id);
					// A positive price creates or updates the crop-year price. Otherwise a stored
					// price is deleted, together with the variable field costs of that item for
					// the crop year.
					if (itemDto.Preco > 0)
					{
						if (precoSalvo == null)
						{
							precoSalvo = new PrecoDeInsumo();
							precoSalvo.IdAnoAgricola = versao.IdAnoAgricola;
							precoSalvo.IdItemDeEstoque = item.Id;
						}
						precoSalvo.PrecoUnitario = itemDto.Preco;
						if (dao.GenericDAO<PrecoDeInsumo>.Save(precoSalvo).HasErrors)
						{
							errorMessage = "Erro ao salvar preço de insumo.";
							return false;
						}
					}
					else if (precoSalvo != null && precoSalvo.Id > 0)
					{
						if (!dao.GenericDAO<PrecoDeInsumo>.Delete(precoSalvo))
						{
							errorMessage = "Erro ao excluir preço de insumo.";
							return false;
						}
						if (!dao.CustoVariavelDeLavouraDAO.Delete(versao.IdAnoAgricola, item))
						{
							errorMessage = "Erro ao excluir custos variáveis.";
							return false;
						}
					}
				}
			}
 
			return true;
		}
 
		/// <summary>
		/// Follows the same steps as the account-composition load, but with the service DTO and
		/// loader.
		/// </summary>
		public static ComposicaoDeContaDeServicoDTO LoadFormComposicaoDeContaDeServico(FiltroOrcamentoAgricolaDTO.FiltroDTO filtro)
		{
			var dto = new ComposicaoDeContaDeServicoDTO();
			var conta = new ContaContabilRepository().ConsultaConta(filtro.IdContaContabil);
			dto.IdContaContabil = conta.Id;
			dto.NomeDaContaContabil = conta.Nome;
			dto.IdVersaoDeOrcamento = new VersaoDeOrcamentoAgricolaDAO().Consulta(filtro.IdAno, filtro.Nivel).Id;
			loadComposicaoDeContaDeServico(filtro, dto);
 
			return dto;
		}
 
	}
}
