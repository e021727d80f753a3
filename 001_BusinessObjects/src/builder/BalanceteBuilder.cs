/*
 * Builds a trial balance from the accounting tables. One row is created per chart account, and the
 * opening balances and period debits and credits for the selected companies are attached to each
 * row. Only entries whose account falls in an allowed results-statement group are used. The
 * amounts are then rolled up the account tree, and rows are filtered by balance and by grade.
 * Finally, balance signs are flipped for debit-nature accounts. MontaBalancete runs these steps in
 * a fixed order on a single BalanceteDTO that all the private helpers share.
 */
using System;
using System.Collections.Generic;
using System.Data.SqlTypes;
using System.Linq;
using Domain.dto;
using Domain.entity;

namespace BusinessObjects.builder {

    public class BalanceteBuilder : BuilderBase {
        /// <summary>
        /// Deferred query with one row for every account, sorted by Classificacao; it is not
        /// filtered by company or group, so accounts with no entries still appear. Nothing runs
        /// against the database until MontaBalancete calls ToList.
        /// </summary>
        private IQueryable<BalanceteDTO.Detalhe> QueryDetalhes {
            get {
                var contasOrdenadas = Db.GetTable<ContaContabil>()
                    .OrderBy(conta => conta.Classificacao);

                var queryDetalhes = from conta in contasOrdenadas
                                    select new BalanceteDTO.Detalhe {
                                        CodigoReduzidoConta = conta.CodigoReduzido,
                                        ClassificacaoConta = conta.Classificacao,
                                        Grau = conta.Grau,
                                        IdContaMae = conta.IdContaMae,
                                        Natureza = conta.Natureza,
                                        IdConta = conta.Id,
                                        NomeConta = conta.Nome
                                    };

                return queryDetalhes;
            }
        }

        /// <summary>
        /// The steps must stay in this order. Totals are rolled up over the full tree before any
        /// row is removed, so parents kept by the grade or zero-balance filters still include their
        /// removed descendants. Signs are flipped only after all sums are done.
        /// </summary>
        public BalanceteDTO MontaBalancete(FiltroDoBalanceteDTO filtro) {
            // Missing dates are replaced with the widest range SQL Server datetime accepts. This
            // changes the caller's filter object in place.
            filtro.DataInicial = filtro.DataInicial ?? SqlDateTime.MinValue.Value;
            filtro.DataFinal = filtro.DataFinal ?? SqlDateTime.MaxValue.Value;

            var balanceteDTO = new BalanceteDTO();

            balanceteDTO.Detalhes = QueryDetalhes.ToList();

            if (filtro.DataInicial.HasValue) {
                IQueryable<Saldo> querySaldos = recuperaSaldosIniciais(filtro);
                carregaSaldosIniciais(balanceteDTO, querySaldos);
            }

            var queryMovimentos = recuperaMovimentos(filtro);
            carregaMovimentos(balanceteDTO, queryMovimentos);

            calculaBalancete(balanceteDTO);

            if (!filtro.IncluirContasSemSaldo) removeContasSemSaldo(balanceteDTO);

            removeContasDeGrauSuperior(balanceteDTO, filtro.IdGrau);

            inverteSinal(balanceteDTO);

            return balanceteDTO;
        }

        /// <summary>
        /// Lists the results-statement groups whose accounts may contribute entries. Six groups are
        /// always included. A seventh is added only when the criterion exactly matches one of the
        /// two texts below; any other value adds nothing.
        /// </summary>
        private List<string> gruposDoDRE(string criterioDeApuracaoDoResultado) {
            var retorno = new List<string>();

            retorno.Add("DEDUÇÕES DA RECEITA BRUTA");
            retorno.Add("DESPESAS");
            retorno.Add("DESPESAS NÃO OPERACIONAIS");
            retorno.Add("NÃO SE APLICA");
            retorno.Add("RECEITA BRUTA");
            retorno.Add("RECEITAS NÃO OPERACIONAIS");

            if( criterioDeApuracaoDoResultado == "Custos de Produção")
                retorno.Add("CUSTOS");

            if( criterioDeApuracaoDoResultado == "Custos dos Produtos Vendidos")
                retorno.Add("CUSTOS DOS PRODUTOS VENDIDOS");

            return retorno;
        }

        private IQueryable<Saldo> recuperaSaldosIniciais(FiltroDoBalanceteDTO filtro) {
            // Opening balance per account: only non-forecast entries dated strictly before
            // DataInicial count. Credits add and debits subtract, so debits of 300 and credits of
            // 100 give -200.
            var saldos = from partida in Db.GetTable<PartidaContabil>()
                         join conta in Db.GetTable<ContaContabil>() on partida.IdContaContabil equals conta.Id
                         where filtro.IdsEmpresas.Contains(partida.IdEmpresa)
                            && partida.DataReferencia < filtro.DataInicial
                            && (!(bool)partida.IsPrevisao)
                            && gruposDoDRE( filtro.CriterioDeApuracaoDoResultado).Contains( conta.GrupoDoDRE )
                         group partida by partida.IdContaContabil into grupo
                         select new Saldo {
                             IdContaContabil = grupo.Key,
                             Valor = grupo.Sum(p => p.Natureza == "CREDITO" ? p.Valor : -p.Valor)
                         };

            return saldos;
        }

        private IQueryable<Movimento> recuperaMovimentos(FiltroDoBalanceteDTO filtro) {
            // Period movement per account, with both date limits inclusive. Debits and credits are
            // summed separately, and an entry counts toward one or the other only by its Natureza
            // text.
            var movimentos = from partida in Db.GetTable<PartidaContabil>()
                             join conta in Db.GetTable<ContaContabil>() on partida.IdContaContabil equals conta.Id
                             where filtro.IdsEmpresas.Contains(partida.IdEmpresa)
                                && partida.DataReferencia >= filtro.DataInicial
                                && partida.DataReferencia <= filtro.DataFinal
                                && (!(bool)partida.IsPrevisao)
                                && gruposDoDRE( filtro.CriterioDeApuracaoDoResultado).Contains( conta.GrupoDoDRE )
                             group partida by partida.IdContaContabil into grupo
                             select new Movimento {
                                 IdContaContabil = grupo.Key,
                                 ValorDebitos = grupo.Sum(p => p.Natureza == "DEBITO" ? p.Valor : 0),
                                 ValorCreditos = grupo.Sum(p => p.Natureza == "CREDITO" ? p.Valor : 0)
                             };

            return movimentos;
        }

        private void carregaSaldosIniciais( BalanceteDTO balancete, IQueryable<Saldo> querySaldos) {
            // The query groups by account id, so each key is unique and ToDictionary cannot hit a
            // duplicate key. Accounts with no earlier entries keep whatever opening value their
            // row was created with.
            Dictionary<int, Saldo> dicionarioDeSaldos = querySaldos.ToDictionary(s => s.IdContaContabil);

            foreach (BalanceteDTO.Detalhe detalhe in balancete.Detalhes)
                if (dicionarioDeSaldos.ContainsKey(detalhe.IdConta))
                    detalhe.SaldoInicial = dicionarioDeSaldos[detalhe.IdConta].Valor;
        }

        private void carregaMovimentos(BalanceteDTO balancete, IQueryable<Movimento> queryMovimentos) {
            // Rows without movement in the period are left as they are, just as for opening
            // balances.
            Dictionary<int, Movimento> dicionarioDeMovimentos = queryMovimentos.ToDictionary(m => m.IdContaContabil);
            foreach (BalanceteDTO.Detalhe detalhe in balancete.Detalhes)
                if (dicionarioDeMovimentos.ContainsKey(detalhe.IdConta)) {
                    Movimento movimento = dicionarioDeMovimentos[detalhe.IdConta];
                    detalhe.Debitos = movimento.ValorDebitos;
                    detalhe.Creditos = movimento.ValorCreditos;
                }
        }

        private void calculaBalancete(BalanceteDTO balancete) {
            // Only root accounts (no parent) start a recursion. An account whose parent id does
            // not match any row is never reached and keeps only its own figures.
            List<BalanceteDTO.Detalhe> contasNivelUm = balancete.Detalhes
                .Where(d => d.IdContaMae == null)
                .ToList();

            foreach (BalanceteDTO.Detalhe contaNivelUm in contasNivelUm) {
                calculaDetalhe(balancete, contaNivelUm);
            }
        }

        /// <summary>
        /// Debit-nature accounts are computed with credit-positive signs, so their balances come
        /// out negative; negating them shows them positive. For example, -200 becomes 200. Debitos
        /// and Creditos are left unchanged.
        /// </summary>
        private void inverteSinal( BalanceteDTO balanceteDTO ) {
            foreach( BalanceteDTO.Detalhe detalhe in balanceteDTO.Detalhes ) {
                if (detalhe.Natureza == "DEVEDORA") {
                    detalhe.SaldoInicial = -detalhe.SaldoInicial;
                    detalhe.SaldoAtual = -detalhe.SaldoAtual;
                }
            }
        }

        private void removeContasSemSaldo(BalanceteDTO balanceteDTO) {
            var detalhesComSaldo = new List<BalanceteDTO.Detalhe>();
            // A row is kept if any of its four amounts is nonzero. Because this runs after the
            // roll-up, a parent with nonzero totals stays even if its own entries are zero.
            foreach (BalanceteDTO.Detalhe detalhe in balanceteDTO.Detalhes)
                if (detalhe.SaldoInicial != 0 || detalhe.Creditos != 0 || detalhe.Debitos != 0 || detalhe.SaldoAtual != 0)
                    detalhesComSaldo.Add(detalhe);

            balanceteDTO.Detalhes = detalhesComSaldo;
        }

        private void removeContasDeGrauSuperior( BalanceteDTO balancete, int idGrau ) {
            // Looks up the numeric grade for the selected grade id. Rows with a grade higher than
            // that number are dropped.
            int grau = new repository.GrauDeContaContabilRepository().ConsultaGrau( idGrau ).Grau;
            balancete.Detalhes = balancete.Detalhes.Where( d => d.Grau <= grau ).ToList();
        }

        /// <summary>
        /// Post-order recursion: each child is fully totalled before its figures are added to the
        /// parent. Children are found by scanning every row, so each call does a full pass over the
        /// list.
        /// </summary>
        private void calculaDetalhe(BalanceteDTO balancete, BalanceteDTO.Detalhe detalhe) {
            var contasFilhas = balancete.Detalhes.Where(d => d.IdContaMae == detalhe.IdConta).ToList();

            foreach (BalanceteDTO.Detalhe contaFilha in contasFilhas) {
                calculaDetalhe(balancete, contaFilha);

                detalhe.SaldoInicial += contaFilha.SaldoInicial;
                detalhe.Debitos += contaFilha.Debitos;
                detalhe.Creditos += contaFilha.Creditos;
                detalhe.SaldoAtual += contaFilha.SaldoAtual;
            }

            // Recomputes the balance from the accumulated totals, replacing the SaldoAtual sum
            // added in the loop. For example, opening 100, debits 30 and credits 50 give 120.
            detalhe.SaldoAtual = detalhe.SaldoInicial - detalhe.Debitos + detalhe.Creditos;
        }

        /// <summary>
        /// Projection target for the opening-balance query, holding one signed total per account.
        /// </summary>
        private class Saldo {
            public int IdContaContabil { get; set; }

            public decimal Valor { get; set; }
        }

        /// <summary>
        /// Projection target for the period query, holding debit and credit totals per account,
        /// both as positive sums.
        /// </summary>
        private class Movimento {
            public int IdContaContabil { get; set; }

            public decimal ValorDebitos { get; set; }

            public decimal ValorCreditos { get; set; }
        }
    }

}
