/*
 * Keeps an agricultural year's operational budget data. It saves which operations belong to a
 * service account, checks whether the year already has an operational version, and copies one
 * version's revenues, taxes and costs into a fresh operational version. The service-account save
 * calls GenericDAO without a context argument. The copy passes one AppDataContext from WorkingUnit
 * to every DAO call. Both methods stop at the first failed delete or save, set a Portuguese
 * message and return false, and nothing in this code undoes the writes made before that point.
 */
using System.Collections.Generic;
using BusinessObjects.dao;
using BusinessObjects.dataContext;
using Domain.dto;
using Domain.entity;
using Domain.service;
using System.Linq;
namespace BusinessObjects.manager
{
	public partial class OrcamentoAgricolaManager
	{
		/// <summary>
		/// Works through available operations first, then allocated ones. Every operation id in
		/// both lists must be found among all OperacaoAgricola records, because the looked-up
		/// operation is used without a null check.
		/// </summary>
		public static bool SaveFormComposicaoDeContaDeServico(ComposicaoDeContaDeServicoDTO dto, out string errorMessage)
		{
			errorMessage = string.Empty;
			
			VersaoDeOrcamentoAgricola versaoParaEditar = GenericDAO<VersaoDeOrcamentoAgricola>.Get(dto.IdVersaoDeOrcamento);
			// The current year's prices are read once, as a snapshot that both loops search.
			// SingleOrDefault throws if the year holds two prices for the same operation.
			List<PrecoDeOperacao> precosExistentesAnoAtual = PrecoDeOperacaoDAO.GetPrecos(versaoParaEditar.IdAnoAgricola, dto.IdContaContabil).ToList<PrecoDeOperacao>();
			List<OperacaoAgricola> operacoes = GenericDAO<OperacaoAgricola>.GetAll();
			foreach(ComposicaoDeContaDeServicoDTO.OperacaoDTO operacaoDto in dto.OperacoesDisponiveis){
				PrecoDeOperacao precoDeOperacao = precosExistentesAnoAtual.SingleOrDefault(c=> c.IdOperacao == operacaoDto.IdOperacao);
				// All prices are loaded and filtered in memory, so this list covers every
				// agricultural year, and the loop below deletes all of them, not only the current
				// year's.
				List<PrecoDeOperacao> PrecosTodosOsAnos = GenericDAO<PrecoDeOperacao>.GetAll().Where(c => c.IdOperacao == operacaoDto.IdOperacao).ToList<PrecoDeOperacao>();
				OperacaoAgricola operacao = operacoes.SingleOrDefault(c => c.Id == operacaoDto.IdOperacao);
				foreach (PrecoDeOperacao precoExistente in PrecosTodosOsAnos)
				{
					if (!GenericDAO<PrecoDeOperacao>.Delete(precoExistente))
					{
						errorMessage = "Erro ao excluir preço de operação.";
						return false;
					}
				}
				// This uses the snapshot taken before the deletes. The year's variable costs for
				// the operation are removed only when it had a price in the current year.
				if (precoDeOperacao != null)
				{
					if (!CustoVariavelDeLavouraDAO.Delete(versaoParaEditar.IdAnoAgricola, operacao))
					{
						errorMessage = "Erro ao exclir custos variáveis.";
						return false;
					}
				}
				// An operation moved back to the available list loses its account link, and it is
				// saved only when the link actually changes.
				if(operacao.IdContaContabil != null){
					operacao.IdContaContabil = null;
					if(GenericDAO<OperacaoAgricola>.Save(operacao).HasErrors){
						errorMessage = "Erro ao salvar operação agrícola.";
						return false;
					}
				}
			}
			foreach(ComposicaoDeContaDeServicoDTO.OperacaoDTO operacaoDto in dto.OperacoesAlocadas){
				PrecoDeOperacao precoDeOperacao = precosExistentesAnoAtual.SingleOrDefault(c=> c.IdOperacao == operacaoDto.IdOperacao);
				if(precoDeOperacao == null){
					precoDeOperacao = new PrecoDeOperacao();
					precoDeOperacao.IdAnoAgricola = versaoParaEditar.IdAnoAgricola;
					precoDeOperacao.IdOperacao = operacaoDto.IdOperacao;
				}
				// Example: a price of 12.5 is saved, inserting a new row or updating the existing
				// one, and an unlinked operation is linked to dto.IdContaContabil. A price of 0 or
				// less deletes an existing price and unlinks the operation. For a price that was
				// just created, a price of 0 or less does nothing.
				precoDeOperacao.PrecoUnitario = operacaoDto.Preco;
				if(precoDeOperacao.PrecoUnitario > 0)
				{
					if (GenericDAO<PrecoDeOperacao>.Save(precoDeOperacao).HasErrors)
					{
						errorMessage = "Erro ao salvar preço.";
						return false;
					}
					OperacaoAgricola operacao = operacoes.SingleOrDefault(c => c.Id == operacaoDto.IdOperacao);
					// Only unlinked operations are assigned. An operation already linked to
					// another account keeps that link.
					if(operacao.IdContaContabil == null){
						operacao.IdContaContabil = dto.IdContaContabil;
						if(GenericDAO<OperacaoAgricola>.Save(operacao).HasErrors){
							errorMessage = "Erro ao salvar operação agrícola.";
							return false;
						}
					}
				}else{
					// An Id of 0 marks a price built above and never saved, so there is no row to
					// delete.
					if (precoDeOperacao.Id > 0)
					{
						if (!GenericDAO<PrecoDeOperacao>.Delete(precoDeOperacao))
						{
							errorMessage = "Erro ao excluir preço.";
							return false;
						}
						OperacaoAgricola operacao = operacoes.SingleOrDefault(c => c.Id == operacaoDto.IdOperacao);
						if(operacao.IdContaContabil != null){
							operacao.IdContaContabil = null;
							if(GenericDAO<OperacaoAgricola>.Save(operacao).HasErrors){
								errorMessage = "Erro ao salvar operação agrícola.";
								return false;
							}
						}
					}
				}
				
			}
			return true;
		}
		
		public static bool ExisteOrcamentoOperacional(int idAnoAgricola)
		{
			VersaoDeOrcamentoAgricola versaoDoOrcamentoOperacional = new VersaoDeOrcamentoAgricolaDAO().Consulta(idAnoAgricola, "OPERACIONAL");
			// A record with Id 0 or less counts as missing, the same as a null result.
			return versaoDoOrcamentoOperacional != null && versaoDoOrcamentoOperacional.Id > 0 ? true : false;
		}

        /// <summary>
        /// Replaces the operational version of the origin's agricultural year with a new version.
        /// The origin's revenue, tax, variable cost, fixed cost and corporate fixed cost rows are
        /// cloned into it, in that order.
        /// </summary>
        public static bool Copia(int idUsuario, int idVersaoDeOrigem, out string errorMessage)
        {
            errorMessage = string.Empty;
            // The same context goes to the query, the delete, every save and every read below, so
            // all the writes share one unit of work.
            AppDataContext db = WorkingUnit.GetDb();
            try
            {
                VersaoDeOrcamentoAgricola versaoOrigem = GenericDAO<VersaoDeOrcamentoAgricola>.Get(idVersaoDeOrigem);
                VersaoDeOrcamentoAgricola versaoExistente = (new VersaoDeOrcamentoAgricolaDAO()).Consulta(versaoOrigem.IdAnoAgricola, "OPERACIONAL");
                // Deletion happens before the copy. If a later step fails, the caller's transaction
                // must be rolled back, or the year is left with no or only part of the copy.
                if (versaoExistente != null && versaoExistente.Id > 0 && !GenericDAO<VersaoDeOrcamentoAgricola>.Delete(db, versaoExistente))
                {
                    errorMessage = "Erro ao excluir versão anterior do orçamento.";
                    return false;
                }
                
                
                
                VersaoDeOrcamentoAgricola versaoCopia = new VersaoDeOrcamentoAgricola();
                versaoCopia.Nivel = "OPERACIONAL";
                versaoCopia.IdAnoAgricola = versaoOrigem.IdAnoAgricola;
                // The copies below take versaoCopia.Id as their version key, so this save must
                // fill in the generated Id.
                if (GenericDAO<VersaoDeOrcamentoAgricola>.Save(db, versaoCopia).HasErrors)
                {
                    errorMessage = "Erro ao salvar registro de versão.";
                    return false;
                }
                List<ReceitaDeLavoura> receitas = ReceitaDeLavouraDAO.GetReceitas(db, idVersaoDeOrigem).ToList<ReceitaDeLavoura>();
                foreach (ReceitaDeLavoura receita in receitas)
                {
                    // Each clone gets its Id reset to 0, its TimeStamp cleared and IdVersao
                    // pointed at the new version, so it is stored as a new row and the source row
                    // stays as it was.
                    ReceitaDeLavoura receitaCopia = CloneObject<ReceitaDeLavoura>.Clone(receita);
                    receitaCopia.Id = 0;
                    receitaCopia.TimeStamp = null;
                    receitaCopia.IdVersao = versaoCopia.Id;
                    if (GenericDAO<ReceitaDeLavoura>.Save(db, receitaCopia).HasErrors)
                    {
                        errorMessage = "Erro ao salvar registro de receita.";
                        return false;
                    }
                }
                // Taxes follow the same clone, reset and repoint pattern, read from the origin
                // version through the shared context.
                List<ImpostoDeLavoura> impostos = ImpostoDeLavouraDAO.GetImpostos(db, idVersaoDeOrigem).ToList<ImpostoDeLavoura>();
                foreach (ImpostoDeLavoura imposto in impostos)
                {
                    ImpostoDeLavoura impostoCopia = CloneObject<ImpostoDeLavoura>.Clone(imposto);
                    impostoCopia.Id = 0;
                    impostoCopia.TimeStamp = null;
                    impostoCopia.IdVersao = versaoCopia.Id;
                    if (GenericDAO<ImpostoDeLavoura>.Save(db, impostoCopia).HasErrors)
                    {
                        errorMessage = "Erro ao salvar registro de imposto.";
                        return false;
                    }
                }
                // Variable costs are copied by origin version id, the same way as the other row
                // types.
                List<CustoVariavelDeLavoura> custosVariaveis = CustoVariavelDeLavouraDAO.GetCustos(db, idVersaoDeOrigem).ToList<CustoVariavelDeLavoura>();
                foreach (CustoVariavelDeLavoura custoVariavel in custosVariaveis)
                {
                    CustoVariavelDeLavoura custoVariavelCopia = CloneObject<CustoVariavelDeLavoura>.Clone(custoVariavel);
                    custoVariavelCopia.Id = 0;
                    custoVariavelCopia.TimeStamp = null;
                    custoVariavelCopia.IdVersao = versaoCopia.Id;
                    if (GenericDAO<CustoVariavelDeLavoura>.Save(db, custoVariavelCopia).HasErrors)
                    {
                        errorMessage = "Erro ao salvar registro de custo variável.";
                        return false;
                    }
                }
                // Crop fixed costs and the corporate fixed costs after them are read and saved as
                // separate record types.
                List<CustoFixoDeLavoura> custosFixos = CustoFixoDeLavouraDAO.GetCustos(db, idVersaoDeOrigem).ToList<CustoFixoDeLavoura>();
                foreach (CustoFixoDeLavoura custoFixo in custosFixos)
                {
                    CustoFixoDeLavoura custoFixoCopia = CloneObject<CustoFixoDeLavoura>.Clone(custoFixo);
                    custoFixoCopia.Id = 0;
                    custoFixoCopia.TimeStamp = null;
                    custoFixoCopia.IdVersao = versaoCopia.Id;
                    if (GenericDAO<CustoFixoDeLavoura>.Save(db, custoFixoCopia).HasErrors)
                    {
                        errorMessage = "Erro ao salvar registro de custo fixo.";
                        return false;
                    }
                }
                List<CustoFixoCorporativo> custosFixosCorporativo = CustoFixoCorporativoDAO.GetCustos(db, idVersaoDeOrigem).ToList<CustoFixoCorporativo>();
                foreach (CustoFixoCorporativo custoFixoCorporativo in custosFixosCorporativo)
                {
                    CustoFixoCorporativo custoFixoCopia = CloneObject<CustoFixoCorporativo>.Clone(custoFixoCorporativo);
                    custoFixoCopia.Id = 0;
                    custoFixoCopia.TimeStamp = null;
                    custoFixoCopia.IdVersao = versaoCopia.Id;
                    if (GenericDAO<CustoFixoCorporativo>.Save(db, custoFixoCopia).HasErrors)
                    {
                        errorMessage = "Erro ao salvar registro de custo fixo corporativo.";
                        return false;
                    }
                }
            }
            catch
            {
                // Any exception lands here with errorMessage still empty. A false result with an
                // empty message therefore means an exception, not a failed DAO call.
                return false;
            }
            return true;
        }

		public static InsumosDoOrcamentoDTO GetInsumosDoOrcamento(FiltroDeInsumosDoOrcamentoDTO filtro)
		{
			// A fresh manager is built only to reach the instance method and is dropped after the
			// call, so no state carries over between calls.
			OrcamentoAgricolaManager mgr = new OrcamentoAgricolaManager();
			return mgr.getInsumosDoOrcamento(filtro) ;
		}

	}
}
