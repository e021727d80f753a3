/*
 * Builds receivable DTOs, each carrying its origins. ListaContasAReceberComOrigens totals receipts
 * per receivable and derives the receivables query from them. It merges current and "Importação"
 * origins into a lookup keyed by receivable id, builds DTOs, then attaches each DTO's origins.
 */
using System.Collections.Generic;
using System.Linq;
using Domain.dto;
using Domain.entity;
using Domain.view;

namespace BusinessObjects.builder {
	public partial class ContaAReceberComOrigensBuilder:BuilderBase {

        static System.Func<ContaAReceberComOrigensDTO.Origem, int> drs;
		public List<ContaAReceberComOrigensDTO> ListaContasAReceberComOrigens() {
			IQueryable<ViewRecebimentoDeTitulo> queryRecebimentos = recuperaRecebimentos();
			IQueryable<ContaAReceber> queryContasAReceber = recuperaContasAReceber(queryRecebimentos);

            // Both origin sets are merged and indexed by receivable id, so one receivable can map
            // to several origins.
            var origens = recuperaOrigens(queryContasAReceber).Union(recuperaOrigensAntigas(queryContasAReceber)).ToLookup(o => o.IdContaAReceber);
				// ToList runs the receivables query into memory before montaDTOs gets it.
				var dtos = montaDTOs(queryContasAReceber.ToList().AsQueryable(), queryRecebimentos).ToList();

            return anexaOrigens(dtos, origens);
		}

        /// <summary>
        /// Yields one row per receivable with the latest receipt date and each amount summed, e.g.
        /// receipts of 100 and 50 give ValorRecebido 150. It stays a deferred query.
        /// </summary>
        private IQueryable<ViewRecebimentoDeTitulo> recuperaRecebimentos() {
			IQueryable<ViewRecebimentoDeTitulo> retorno =
					(from r 
					 in Db.GetTable<RecebimentoDeTitulo>() 
					 group r 
					 by r.IdContaAReceber into grupo 
					 select new 
                          	 ViewRecebimentoDeTitulo {
                          		 IdContaAReceber = grupo.Key ,
                              	 DataDoUltimoRecebimento =grupo.Max(r => r.DataRecebimento) ,
                              	 ValorPrincipal = grupo.Sum(r => r.ValorPrincipal) ,
                              	 ValorDosJuros =grupo.Sum(r => r.ValorDosJuros) ,
                              	 ValorDaMulta =grupo.Sum(r => r.ValorDaMulta) ,
                              	 ValorDeOutrosAcrescimos = grupo.Sum(r => r.ValorDeOutrosAcrescimos) ,
                              	 ValorDaVariacaoCambial =grupo.Sum(r => r.ValorDaVariacaoCambial) ,
								 ValorDosDescontos = grupo.Sum(r => r.ValorDosDescontos) ,
								 ValorRecebido = grupo.Sum(r => r.ValorRecebido)
								 }
					)
					;

			return retorno;
		}



		/// <summary>
		/// Yields one origin per receivable whose Origem is "Importação", using Observacoes as the
		/// unit name and the principal as the total. IdCliente 6371 or 5601 is kept and any other
		/// value becomes 6372.
		/// </summary>
		private List<ContaAReceberComOrigensDTO.Origem> recuperaOrigensAntigas(IQueryable<ContaAReceber> queryContasAReceber) { 
			var retorno = from contaAReceber in 
			                  	(from c in queryContasAReceber
                            	where c.Origem == "Importação"
                            	select c )
				select new ContaAReceberComOrigensDTO.Origem() { Descricao = "Importação", 
                                                                 IdCliente = contaAReceber.IdCliente == 6371 ||
                                                                 	contaAReceber.IdCliente == 5601 ?
                                                                 	contaAReceber.IdCliente : 6372,
                                                                 IdContaAReceber = contaAReceber.Id, 
                                                                 NomeDaUnidade = contaAReceber.Observacoes, 
                                                                 ValorTotal = contaAReceber.ValorPrincipal } ; 
            return retorno.ToList();
        }


		/// <summary>
		/// Sets Origens on each DTO in place and returns the same objects in their original order.
		/// A receivable with no origins gets an empty list rather than null.
		/// </summary>
		private List<ContaAReceberComOrigensDTO> anexaOrigens(List<ContaAReceberComOrigensDTO> contasAReceber, ILookup<int, ContaAReceberComOrigensDTO.Origem> origens) {
			List<ContaAReceberComOrigensDTO> novaLista = new List<ContaAReceberComOrigensDTO>();
			contasAReceber.ForEach(
				delegate (ContaAReceberComOrigensDTO contaAReceber) {
					novaLista.Add(contaAReceber);
					contaAReceber.Origens = (origens.Contains(contaAReceber.Id)) ? origens[contaAReceber.Id].ToList() : new List<ContaAReceberComOrigensDTO.Origem>();
				}
				);
			return novaLista;
		}

	}
}
