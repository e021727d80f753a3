/*
 * Builds the list of accounts payable, each with its payment totals and the origins it came from.
 * Payments are first grouped into one summary row per account, and that query is passed on to
 * select the accounts. Origins are gathered from two sources, one of them the imported accounts
 * themselves, and indexed by account id. The accounts are then turned into DTOs with their payment
 * summary, and each DTO gets its origins attached.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using BusinessObjects.dao;
using Domain.dto;
using Domain.entity;
using Domain.view;
using System.Linq.Expressions;
 
namespace BusinessObjects.builder {

    public partial class ContaAPagarComOrigensBuilder : BuilderBase {
        
        public List<ContaAPagarComOrigensDTO> ListaContasAPagarComOrigens() {
            
            var pagamentos = recuperaPagamentos();

            var contasAPagar = recuperaContasAPagar(pagamentos);

            // Both origin sources are read from the same accounts query; Union merges them and
            // drops entries that the Origem type counts as equal, and the lookup lets one account
            // hold several origins.
            var origens = recuperaOrigens(contasAPagar)
                .Union(recuperaOrigensAntigas(contasAPagar))
                .ToLookup(o => o.IdContaAPagar);
            
            // The accounts query is run into memory here and wrapped as IQueryable again, so
            // montaDTOs works over the loaded rows.
            var dtos = montaDTOs(contasAPagar.ToList().AsQueryable(), pagamentos).ToList();
            var contasAPagarComOrigens = anexaOrigens(dtos, origens);
            return contasAPagarComOrigens;
        }

        private IQueryable<ViewPagamentoDeTitulo> recuperaPagamentos() {
            // Deferred query: nothing runs until a caller enumerates it, and each account id
            // yields one row with its latest payment date and summed amounts.
            return (from grupo in Db.GetTable<PagamentoDeTitulo>().GroupBy(pagamento => pagamento.IdContaAPagar)
                    select new ViewPagamentoDeTitulo {
                            IdContaAPagar = grupo.Key,
                            DataDoUltimoPagamento = grupo.Max(r => r.DataPagamento),
                            ValorPrincipal = grupo.Sum(r => r.ValorPrincipal),
                            ValorDosJuros = grupo.Sum(r => r.ValorDosJuros),
                            ValorDaMulta = grupo.Sum(r => r.ValorDaMulta),
                            ValorDeOutrosAcrescimos = grupo.Sum(r => r.ValorDeOutrosAcrescimos),
                            ValorDaVariacaoCambial = grupo.Sum(r => r.ValorDaVariacaoCambial),
                            ValorDosDescontos = grupo.Sum(r => r.ValorDosDescontos),
                            ValorPago = grupo.Sum(r => r.ValorPago)
            });
        }

        /// <summary>
        /// Imported accounts have no separate origin record, so each one is its own origin: its
        /// emission date, notes and principal, with client id 0.
        /// </summary>
        private List<ContaAPagarComOrigensDTO.Origem> recuperaOrigensAntigas(IQueryable<ContaAPagar> queryContasAPagar) {
            return (from contaAPagar in queryContasAPagar
                    where contaAPagar.Origem == "Importação"
                    select new ContaAPagarComOrigensDTO.Origem() {
                            DataEntrada = (DateTime)contaAPagar.DataEmissao,
                            Descricao = contaAPagar.Observacoes,
                            IdCliente = 0,
                            IdContaAPagar = contaAPagar.Id,
                            ValorTotal = contaAPagar.ValorPrincipal
                    }).ToList();
        }


        private List<ContaAPagarComOrigensDTO> anexaOrigens(List<ContaAPagarComOrigensDTO> contasAPagar, ILookup<int, ContaAPagarComOrigensDTO.Origem> origens) {
            var contasAPagarComOrignesAnexadas = new List<ContaAPagarComOrigensDTO>();
            foreach (var contaAPagar in contasAPagar) {
                contasAPagarComOrignesAnexadas.Add(contaAPagar);
                // Accounts with no entry in the lookup get an empty list, never null.
                contaAPagar.Origens = origens.Contains(contaAPagar.Id) ? origens[contaAPagar.Id].ToList() : new List<ContaAPagarComOrigensDTO.Origem>();
            }
            return contasAPagarComOrignesAnexadas;
        }
    }
}
