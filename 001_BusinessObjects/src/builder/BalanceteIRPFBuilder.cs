/*
 * Builds a trial balance of IRPF accounts for a set of companies over a date range. MontaBalancete
 * loads every account as a detail row and seeds opening balances from the stored initial balances.
 * It then rolls forward the entries dated between the initial-balance date and the period start,
 * and loads the debits and credits inside the period. calculaBalancete adds child totals into
 * parent accounts and sets each current balance to opening + debits − credits. Zero rows and
 * accounts deeper than the chosen grade can then be dropped. All steps mutate the same Detalhes
 * list and must run in this order.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using BusinessObjects.repository;
using Domain.dto;

namespace BusinessObjects.builder
{
    public class BalanceteIRPFBuilder : BuilderBase
    {
        /// <summary>
        /// Throws if the selected companies have initial balances on different reference dates, or
        /// if the period starts before that date.
        /// </summary>
        public BalanceteDTO MontaBalancete(FiltroDoBalanceteIRPFDTO filtro)
        {
            var balancete = new BalanceteDTO();

            balancete.Detalhes = QueryContas.ToList();

            var saldosPorEmpresa = new SaldoInicialIRPFRepository().ListaSaldos(filtro.IdsEmpresas);

            if (saldosPorEmpresa.Any())
            {
                // For example, company A with balances dated one month and company B with balances
                // dated another gives two distinct dates and throws.
                if (saldosPorEmpresa.Select(s => s.DataDeReferencia).Distinct().Count() > 1)
                {
                    throw new Exception("Empresas com saldos iniciais em datas diferentes!"); 
                }
            }

            // With no stored balances, the period start is used as the initial date, so the
            // earlier-movements window is empty and opening balances stay at their default.
            var dataDoSaldoInicial = saldosPorEmpresa.Any() ? saldosPorEmpresa.First().DataDeReferencia : filtro.DataInicial;
            if (filtro.DataInicial < dataDoSaldoInicial)
            {
                throw new Exception(String.Format("Data inicial inferior à data de implantação dos saldos ({0})", dataDoSaldoInicial.ToString("dd/MM/yyyy")));
            }
            
            var saldos = consolidaSaldosPorContaContabil(saldosPorEmpresa);
            carregaSaldosIniciais(balancete, saldos);

            // Covers entries strictly after the initial-balance date and strictly before
            // DataInicial, so entries dated exactly on the initial-balance date are left out.
            var queryMovimentosAnteriores = recuperaMovimentosAnteriores(dataDoSaldoInicial, filtro);
            carregaMovimentosAnteriores(balancete, queryMovimentosAnteriores);

            var queryMovimentos = recuperaMovimentos(filtro);
            carregaMovimentos(balancete, queryMovimentos);

            calculaBalancete(balancete);

            if (!filtro.IncluirContasSemSaldo)
            {
                removeContasSemSaldo(balancete);
            }

            removeContasDeGrauSuperior(balancete, filtro.IdGrau);

            return balancete;
        }
        
        private System.Linq.IQueryable<Movimento> recuperaMovimentosAnteriores(DateTime dataDoSaldoInicial, FiltroDoBalanceteIRPFDTO filtro)
        {
            // The query is deferred and only runs when carregaMovimentosAnteriores calls
            // ToDictionary. A partida whose Natureza is neither "DEBITO" nor "CREDITO" adds to
            // neither sum.
            var queryMovimentosAnteriores = from lancamento in Db.GetTable<Domain.entity.LancamentoIRPFEntity>()
                                            join partida in Db.GetTable<Domain.entity.PartidaIRPFEntity>() on lancamento.Id equals partida.IdLancamento
                                            where filtro.IdsEmpresas.Contains(lancamento.IdEmpresa) &&
                                                    lancamento.DataReferencia < filtro.DataInicial &&
                                                    lancamento.DataReferencia > dataDoSaldoInicial
                                            group partida by partida.IdContaIRPF into grupo
                                            select new Movimento
                                            {
                                                IdContaContabil = grupo.Key,
                                                ValorDebitos = grupo.Sum(p => p.Natureza == "DEBITO" ? p.Valor : 0),
                                                ValorCreditos = grupo.Sum(p => p.Natureza == "CREDITO" ? p.Valor : 0)
                                            };
            return queryMovimentosAnteriores;
        }
        
        private System.Linq.IQueryable<Movimento> recuperaMovimentos(FiltroDoBalanceteIRPFDTO filtro)
        {
            // Both period bounds are inclusive, unlike the strict bounds of the earlier-movements
            // query.
            var queryMovimentos = from lancamento in Db.GetTable<Domain.entity.LancamentoIRPFEntity>()
                                  join partida in Db.GetTable<Domain.entity.PartidaIRPFEntity>() on lancamento.Id equals partida.IdLancamento
                                  where filtro.IdsEmpresas.Contains(lancamento.IdEmpresa) &&
                                        lancamento.DataReferencia >= filtro.DataInicial &&
                                        lancamento.DataReferencia <= filtro.DataFinal
                                  group partida by partida.IdContaIRPF into grupo
                                  select new Movimento
                                  {
                                      IdContaContabil = grupo.Key,
                                      ValorDebitos = grupo.Sum(p => p.Natureza == "DEBITO" ? p.Valor : 0),
                                      ValorCreditos = grupo.Sum(p => p.Natureza == "CREDITO" ? p.Valor : 0)
                                  };
            return queryMovimentos;
        }

        /// <summary>
        /// Only saldos with no child Saldos are kept, which prevents double counting when
        /// calculaDetalhe later adds children into parents. Each account nets debit minus credit
        /// across companies, with null treated as 0. For example, A debit 100 and credit 30 plus B
        /// credit 50 gives 20.
        /// </summary>
        private Dictionary<int, Saldo> consolidaSaldosPorContaContabil(List<SaldosIniciaisIRPFContainerDTO> saldosPorEmpresa)
        {
            var saldos = new List<SaldosIniciaisIRPFContainerDTO.Saldo>();
            foreach (var saldoEmpresa in saldosPorEmpresa)
            {
                saldos.AddRange(saldoEmpresa.SaldosSemHierarquia.Where(s => s.Saldos == null || !s.Saldos.Any()));
            }
                    
            var saldosPorContaContabil = from saldo in saldos
                                         group saldo by saldo.IdConta
                                         into grupo
                                         select new Saldo
                                         {
                                             IdContaContabil = grupo.Key,
                                             Valor = grupo.Sum(s => (s.ValorDebito  ?? 0) - (s.ValorCredito ?? 0))
                                         };

            return saldosPorContaContabil.ToDictionary(s => s.IdContaContabil);            
        }

        private void carregaSaldosIniciais(BalanceteDTO balancete, Dictionary<int, Saldo> saldos)
        {
            foreach(var conta in balancete.Detalhes)
            {
                if (saldos.ContainsKey(conta.IdConta))
                {
                    conta.SaldoInicial = saldos[conta.IdConta].Valor;
                }
            }
        }

        private void carregaMovimentosAnteriores(BalanceteDTO balancete, System.Linq.IQueryable<Movimento> queryMovimentosAnteriores)
        {
            // ToDictionary would throw on duplicate keys, but the group by in the query yields one
            // row per account.
            var movimentosAnteriores = queryMovimentosAnteriores.ToDictionary(m => m.IdContaContabil);

            foreach(var conta in balancete.Detalhes)
            {
                if (movimentosAnteriores.ContainsKey(conta.IdConta))
                {
                    var movimento = movimentosAnteriores[conta.IdConta];
                    // Adds the net of earlier movements to the stored opening balance. Accounts
                    // without earlier movements keep the value loaded by carregaSaldosIniciais.
                    conta.SaldoInicial = conta.SaldoInicial + movimento.ValorDebitos - movimento.ValorCreditos;
                } 
            }
        }
        
        private void carregaMovimentos(BalanceteDTO balancete, System.Linq.IQueryable<Movimento> queryMovimentos)
        {
            var movimentos = queryMovimentos.ToDictionary(m => m.IdContaContabil);

            foreach (var conta in balancete.Detalhes)
            {
                if (movimentos.ContainsKey(conta.IdConta))
                {
                    var movimento = movimentos[conta.IdConta];
                    // Values are assigned rather than added, so this must run before
                    // calculaBalancete, which adds children onto these numbers.
                    conta.Debitos = movimento.ValorDebitos;
                    conta.Creditos = movimento.ValorCreditos;
                }
            }
        }

        private void calculaBalancete(BalanceteDTO balancete)
        {
            // Only root accounts start the recursion. An account whose IdContaMae points to no
            // listed account is never visited, so its SaldoAtual is not computed.
            var detalhesMais = balancete.Detalhes.Where(d => d.IdContaMae == null).ToList();
            foreach (var detalheMais in detalhesMais)
            {
                calculaDetalhe(balancete, detalheMais);
            }
        }

        private void removeContasSemSaldo(BalanceteDTO balanceteDTO) {
            var detalhes = new List<BalanceteDTO.Detalhe>();
            foreach(var detalhe in balanceteDTO.Detalhes)
            {
                // Runs after the roll-up, so a parent with no movements of its own is still kept
                // when its children carry values.
                if  (detalhe.SaldoInicial != 0 || detalhe.Creditos != 0 || detalhe.Debitos != 0 || detalhe.SaldoAtual != 0)
                {
                    detalhes.Add(detalhe);
                }
            }
            balanceteDTO.Detalhes = detalhes;
        }

        private void removeContasDeGrauSuperior(BalanceteDTO balancete, int idGrau)
        {
            // Keeps accounts whose Grau is at most the requested grade. Because this runs after
            // the roll-up, the remaining parents still include the totals of the removed deeper
            // accounts.
            var grau = new GrauDeContaContabilRepository().ConsultaGrau(idGrau).Grau;
            balancete.Detalhes = balancete.Detalhes.Where(d => d.Grau <= grau).ToList();
        }

        /// <summary>
        /// Post-order recursion: each child is completed before its totals are added to the
        /// parent's own values. The SaldoAtual accumulated in the loop is replaced at the end. For
        /// example, a parent with own zeros and children (SI 10, D 5, C 2) and (SI 0, D 0, C 3)
        /// ends with SI 10, D 5, C 5, SaldoAtual 10.
        /// </summary>
        private void calculaDetalhe(BalanceteDTO balancete, BalanceteDTO.Detalhe detalhe)
        {
            var filhos = balancete.Detalhes.Where(d => d.IdContaMae == detalhe.IdConta).ToList();
            foreach (var filho in filhos)
            {
                calculaDetalhe(balancete, filho);
                detalhe.SaldoInicial += filho.SaldoInicial;
                detalhe.Debitos += filho.Debitos;
                detalhe.Creditos += filho.Creditos;
                detalhe.SaldoAtual += filho.SaldoAtual;
            }
            detalhe.SaldoAtual = detalhe.SaldoInicial + detalhe.Debitos - detalhe.Creditos;
        }

        /// <summary>
        /// Consolidated initial balance of one account; a positive Valor means a net debit.
        /// </summary>
        private class Saldo
        {
            public int IdContaContabil { get; set; }
            public decimal Valor { get; set; }
        }

        /// <summary>
        /// Debit and credit totals of one account within a date window.
        /// </summary>
        private class Movimento
        {
            public int IdContaContabil { get; set; }
            public decimal ValorDebitos { get; set; }
            public decimal ValorCreditos { get; set; }
        }


        private System.Linq.IQueryable<BalanceteDTO.Detalhe> QueryContas
        {
            get
            {
                // Ordering by Classificacao sets the output order, and the later Where filters
                // preserve it.
                var queryContas = from conta in Db.GetTable<Domain.entity.ContaIRPFEntity>().OrderBy(conta => conta.Classificacao)
                                  select new BalanceteDTO.Detalhe
                                  {
                                      CodigoReduzidoConta = conta.CodigoReduzido,
                                      ClassificacaoConta = conta.Classificacao,
                                      Grau = conta.Grau,
                                      IdContaMae = conta.IdContaMae,
                                      Natureza = conta.Natureza,
                                      IdConta = conta.Id,
                                      NomeConta = conta.Nome
                                  };

                return queryContas;
            }
        }
    }
}
