/*
 * Merges and rebalances accounting entry lines in two shapes: PartidaContabil lines, whose side is
 * the Natureza text "DEBITO" or "CREDITO" and whose Valor is mirrored into the non-null one of
 * ValorDebito/ValorCredito, and LancamentoContabilBO.Partida lines, whose side is whichever of
 * ValorDebito/ValorCredito is non-null. ConsolidaLancamentos sums the entries' Valor and passes
 * each entry's lines to ConsolidaPartidas, which merges lines sharing the same account, cost
 * center, business unit and client/supplier, then reorders the list with debits first. The
 * Recalcula methods scale each side's lines to add up to the entry's Valor, rounding to two
 * decimals and putting the rounding remainder on the last line. The Ajusta methods only apply that
 * remainder. The class holds no state, and every method changes the lists or objects it is given
 * in place.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.ComponentModel;
using Domain.entity;
using Domain.bo;
using Domain.type;

namespace Domain.service
{
    public class LancamentoContabilFacilities
    {
        /// <summary>
        /// Returns null for an empty list. IdAnoAgricola and IdEmpresa are copied from the first
        /// entry only, and later entries are not compared against them. Valor is a running sum, so
        /// entries of 100 and 50 give 150.
        /// </summary>
        public LancamentoContabil ConsolidaLancamentos(List<LancamentoContabil> lancamentos)
        {
            if (lancamentos.Count == 0)
                return null;

            LancamentoContabil consolidado = null;
            foreach (LancamentoContabil lancamento in lancamentos)
            {
                if (consolidado == null)
                {
                    consolidado = new LancamentoContabil();
                    consolidado.IdAnoAgricola = lancamento.IdAnoAgricola;
                    consolidado.IdEmpresa = lancamento.IdEmpresa;
                    consolidado.Partidas = new List<PartidaContabil>();
                }

                consolidado.Valor += lancamento.Valor;

                // Lines from every entry are merged into the same consolidado.Partidas list, so
                // equal lines from different entries end up as one line.
                new LancamentoContabilFacilities().ConsolidaPartidas(consolidado.Partidas, lancamento.Partidas);
            }
            return consolidado;
        }

        /// <summary>
        /// The BO counterpart of the method above. Partidas is not assigned here, so the merge
        /// below writes into whatever collection the new object already holds.
        /// </summary>
        public LancamentoContabilBO ConsolidaLancamentos(List<LancamentoContabilBO> lancamentos)
        {
            if (lancamentos.Count == 0)
                return null;

            LancamentoContabilBO consolidado = null;
            foreach (LancamentoContabilBO lancamento in lancamentos)
            {
                if (consolidado == null)
                {
                    consolidado = new LancamentoContabilBO();
                    consolidado.IdAnoAgricola = lancamento.IdAnoAgricola;
                    consolidado.IdEmpresa = lancamento.IdEmpresa;
                    // Valor starts at zero so that the first += adds to a known base.
                    consolidado.Valor = 0;
                }

                consolidado.Valor += lancamento.Valor;

                new LancamentoContabilFacilities().ConsolidaPartidas(consolidado.Partidas, lancamento.Partidas);
            }
            return consolidado;
        }
        
        /// <summary>
        /// Lines are matched on Natureza plus the four ids. When several existing lines could
        /// match, only the first is used.
        /// </summary>
        public void ConsolidaPartidas(List<PartidaContabil> partidasConsolidadas, List<PartidaContabil> partidas)
        {
            foreach (PartidaContabil partida in partidas)
            {
                PartidaContabil partidaConsolidada = partidasConsolidadas.Where(p =>
                    p.Natureza == partida.Natureza &&
                    p.IdContaContabil == partida.IdContaContabil &&
                    p.IdCentroDeCusto == partida.IdCentroDeCusto &&
                    p.IdUnidadeDeNegocio == partida.IdUnidadeDeNegocio &&
                    p.IdClienteFornecedor == partida.IdClienteFornecedor).FirstOrDefault();

                if (partidaConsolidada == null)
                {
                    // An unmatched line is copied rather than added as is, so later merges change
                    // the copy and not the caller's line. Id 0 and a null TimeStamp keep the copy
                    // from carrying the source record's identity.
                    partidaConsolidada = partida.Clone();
                    partidaConsolidada.Id = 0;
                    partidaConsolidada.TimeStamp = null;
                    partidasConsolidadas.Add(partidaConsolidada);
                }
                else
                {
                    // Valor is summed and then mirrored into whichever side field was already
                    // non-null. For example, two DEBITO lines of 30 and 20 on the same keys become
                    // one line with Valor 50 and ValorDebito 50.
                    partidaConsolidada.Valor += partida.Valor;
                    partidaConsolidada.ValorDebito = partidaConsolidada.ValorDebito == null ? null : (decimal?)partidaConsolidada.Valor;
                    partidaConsolidada.ValorCredito = partidaConsolidada.ValorCredito == null ? null : (decimal?)partidaConsolidada.Valor;
                }
            }

            // Only lines whose Natureza is exactly "DEBITO" or "CREDITO" survive the rebuild; any
            // other value is dropped from the list. Lines that were already in the list before
            // this call are reordered too.
            List<PartidaContabil> debitos = partidasConsolidadas.Where(partida => partida.Natureza == "DEBITO").ToList();
            List<PartidaContabil> creditos = partidasConsolidadas.Where(partida => partida.Natureza == "CREDITO").ToList();

            partidasConsolidadas.Clear();
            partidasConsolidadas.AddRange(debitos);
            partidasConsolidadas.AddRange(creditos);

        }

        /// <summary>
        /// Two lines match when both have a null ValorDebito, or when both have a null ValorCredito
        /// and at least one has a debit. A line holding only a debit therefore never merges with a
        /// line holding only a credit.
        /// </summary>
        public void ConsolidaPartidas(BindingList<LancamentoContabilBO.Partida> partidasConsolidadas, IEnumerable<LancamentoContabilBO.Partida> partidas)
        {
            foreach (LancamentoContabilBO.Partida partida in partidas)
            {
                LancamentoContabilBO.Partida partidaConsolidada = partidasConsolidadas.Where(p =>
                    ((
                        p.ValorDebito == null && partida.ValorDebito == null
                     ) 
                     ||
                     (
                        (p.ValorDebito != null || partida.ValorDebito != null)
                        &&
                        p.ValorCredito == null && partida.ValorCredito == null
                     ))
                     &&
                    p.IdContaContabil == partida.IdContaContabil &&
                    p.IdCentroDeCustos == partida.IdCentroDeCustos &&
                    p.IdUnidadeDeNegocios == partida.IdUnidadeDeNegocios &&
                    p.IdClienteFornecedor == partida.IdClienteFornecedor).FirstOrDefault();

                if (partidaConsolidada == null)
                {
                    partidaConsolidada = partida.Clone();
                    partidaConsolidada.Id = 0;
                    partidaConsolidada.TimeStamp = null;
                    partidasConsolidadas.Add(partidaConsolidada);
                }
                else
                {
                    // The side is chosen from the consolidated line. Lifted nullable addition
                    // turns the sum into null if the added value is null.
                    if (partidaConsolidada.ValorDebito != null)
                        partidaConsolidada.ValorDebito += partida.ValorDebito;
                    else
                        partidaConsolidada.ValorCredito += partida.ValorCredito;
                }
            }

            // A line with both values null falls into neither list and is dropped. A line with
            // both values set is added twice.
            List<LancamentoContabilBO.Partida> debitos = partidasConsolidadas.Where(partida => partida.ValorDebito != null).ToList();
            List<LancamentoContabilBO.Partida> creditos = partidasConsolidadas.Where(partida => partida.ValorCredito != null).ToList();

            // BindingList has no AddRange, so the list is refilled with one Add per line, and each
            // Add raises its own ListChanged notification.
            partidasConsolidadas.Clear();

            foreach (var debito in debitos)
                partidasConsolidadas.Add(debito);
            foreach (var credito in creditos)
                partidasConsolidadas.Add(credito);

        }

        /// <summary>
        /// Same matching, merge and debit-first ordering as the BindingList overload above, applied
        /// to a plain List.
        /// </summary>
        public void ConsolidaPartidas(List<LancamentoContabilBO.Partida> partidasConsolidadas, IEnumerable<LancamentoContabilBO.Partida> partidas)
        {
            foreach (LancamentoContabilBO.Partida partida in partidas)
            {
                LancamentoContabilBO.Partida partidaConsolidada = partidasConsolidadas.Where(p =>
                    ((
                        p.ValorDebito == null && partida.ValorDebito == null
                     )
                     ||
                     (
                        (p.ValorDebito != null || partida.ValorDebito != null)
                        &&
                        p.ValorCredito == null && partida.ValorCredito == null
                     ))
                     &&
                    p.IdContaContabil == partida.IdContaContabil &&
                    p.IdCentroDeCustos == partida.IdCentroDeCustos &&
                    p.IdUnidadeDeNegocios == partida.IdUnidadeDeNegocios &&
                    p.IdClienteFornecedor == partida.IdClienteFornecedor).FirstOrDefault();

                if (partidaConsolidada == null)
                {
                    partidaConsolidada = partida.Clone();
                    partidaConsolidada.Id = 0;
                    partidaConsolidada.TimeStamp = null;
                    partidasConsolidadas.Add(partidaConsolidada);
                }
                else
                {
                    if (partidaConsolidada.ValorDebito != null)
                        partidaConsolidada.ValorDebito += partida.ValorDebito;
                    else
                        partidaConsolidada.ValorCredito += partida.ValorCredito;
                }
            }

            List<LancamentoContabilBO.Partida> debitos = partidasConsolidadas.Where(partida => partida.ValorDebito != null).ToList();
            List<LancamentoContabilBO.Partida> creditos = partidasConsolidadas.Where(partida => partida.ValorCredito != null).ToList();

            partidasConsolidadas.Clear();

            foreach (var debito in debitos)
                partidasConsolidadas.Add(debito);
            foreach (var credito in creditos)
                partidasConsolidadas.Add(credito);

        }

        /// <summary>
        /// Deleted and summary lines are left out, so they keep their values. Debits and credits
        /// are scaled separately, so each side ends up totalling lancamento.Valor.
        /// </summary>
        public void RecalculaPartidas(LancamentoContabil lancamento)
        {
            List<PartidaContabil> debitos = lancamento.Partidas.Where(p => p.State != State.DELETED && p.Natureza == "DEBITO" && !p.IsSummary).ToList();
            List<PartidaContabil> creditos = lancamento.Partidas.Where(p => p.State != State.DELETED && p.Natureza == "CREDITO" && !p.IsSummary).ToList();

            RecalculaPartidas(debitos, lancamento.Valor);
            RecalculaPartidas(creditos, lancamento.Valor);
        }
        /// <summary>
        /// Unlike the entity version, no state or summary filter is applied. The side lists are
        /// built from non-null values, which keeps the casts in RecalculaDebitos and
        /// RecalculaCreditos from failing.
        /// </summary>
        public void RecalculaPartidas(LancamentoContabilBO lancamento)
        {
            List<LancamentoContabilBO.Partida> debitos = lancamento.Partidas.Where(p => p.ValorDebito != null).ToList();
            List<LancamentoContabilBO.Partida> creditos = lancamento.Partidas.Where(p => p.ValorCredito != null).ToList();

            RecalculaDebitos(debitos, (decimal)lancamento.Valor);
            RecalculaCreditos(creditos, (decimal)lancamento.Valor);
        }

        /// <summary>
        /// Does not rescale. It only puts the gap between each side's total and lancamento.Valor
        /// onto that side's last active line.
        /// </summary>
        public void AjustaPartidas(LancamentoContabil lancamento)
        {
            List<PartidaContabil> debitos = lancamento.Partidas.Where(p => p.State != State.DELETED && p.Natureza == "DEBITO" && !p.IsSummary).ToList();
            List<PartidaContabil> creditos = lancamento.Partidas.Where(p => p.State != State.DELETED && p.Natureza == "CREDITO" && !p.IsSummary).ToList();

            AjustaPartidas(debitos, lancamento.Valor);
            AjustaPartidas(creditos, lancamento.Valor);
        }

        /// <summary>
        /// The method does nothing for an empty list or a zero reference, so existing values stay
        /// as they are.
        /// </summary>
        public void RecalculaPartidas(List<PartidaContabil> partidas, decimal valorDeReferencia)
        {
            if (!partidas.Any())
                return;

            if (valorDeReferencia == 0)
                return;

            decimal valorTotalDasPartidas = partidas.Select(p => p.Valor).Sum();

            foreach (PartidaContabil partida in partidas)
            {
                // Each line keeps its share of the old total. Lines of 1, 1 and 1 with a reference
                // of 100 become 33.33 each. Math.Round with no mode argument rounds midpoints to
                // even. When the old total is zero, every line is set to 0 and the whole reference
                // goes to the last line below.
                partida.Valor = valorTotalDasPartidas == 0 ? 0 : Math.Round(partida.Valor / valorTotalDasPartidas * valorDeReferencia, 2);
                partida.ValorDebito = partida.ValorDebito == null ? null : (decimal?)partida.Valor;
                partida.ValorCredito = partida.ValorCredito == null ? null : (decimal?)partida.Valor;
            }

            // Reajusta total das partidas em decorrência de erro de arredondamento
            valorTotalDasPartidas = partidas.Select(p => p.Valor).Sum();
            decimal diferença = valorDeReferencia - valorTotalDasPartidas;
            if (diferença == 0)
                return;

            // The remainder goes to the last line in list order. In the example above the sum is
            // 99.99, so the last line becomes 33.34.
            PartidaContabil partidaAAjustar = partidas.Last();
            partidaAAjustar.Valor += diferença;
            partidaAAjustar.ValorDebito = partidaAAjustar.ValorDebito == null ? null : (decimal?)partidaAAjustar.Valor;
            partidaAAjustar.ValorCredito = partidaAAjustar.ValorCredito == null ? null : (decimal?)partidaAAjustar.Valor;
        }

        /// <summary>
        /// Same proportional scaling as RecalculaPartidas, but applied to ValorDebito only. The
        /// cast throws if any line has a null ValorDebito, so callers must pass debit lines only.
        /// </summary>
        public void RecalculaDebitos(List<LancamentoContabilBO.Partida> debitos, decimal valorDeReferencia)
        {
            if (!debitos.Any())
                return;

            if (valorDeReferencia == 0)
                return;

            decimal valorTotalDasPartidas = debitos.Select(p => (decimal)p.ValorDebito).Sum();

            foreach (LancamentoContabilBO.Partida debito in debitos)
            {
                debito.ValorDebito = valorTotalDasPartidas == 0 ? 0 : Math.Round((decimal)debito.ValorDebito / valorTotalDasPartidas * valorDeReferencia, 2);
            }

            // Reajusta total das partidas em decorrência de erro de arredondamento
            valorTotalDasPartidas = debitos.Select(p => (decimal)p.ValorDebito).Sum();
            decimal diferença = valorDeReferencia - valorTotalDasPartidas;
            if (diferença == 0)
                return;

            LancamentoContabilBO.Partida debitoAAjustar = debitos.Last();
            debitoAAjustar.ValorDebito += diferença;
        }

        /// <summary>
        /// The credit mirror of RecalculaDebitos. Every line needs a non-null ValorCredito.
        /// </summary>
        public void RecalculaCreditos(List<LancamentoContabilBO.Partida> creditos, decimal valorDeReferencia)
        {
            if (!creditos.Any())
                return;

            if (valorDeReferencia == 0)
                return;

            decimal valorTotalDasPartidas = creditos.Select(p => (decimal)p.ValorCredito).Sum();

            foreach (LancamentoContabilBO.Partida credito in creditos)
            {
                credito.ValorCredito = valorTotalDasPartidas == 0 ? 0 : Math.Round((decimal)credito.ValorCredito / valorTotalDasPartidas * valorDeReferencia, 2);
            }

            // Reajusta total das partidas em decorrência de erro de arredondamento
            valorTotalDasPartidas = creditos.Select(p => (decimal)p.ValorCredito).Sum();
            decimal diferença = valorDeReferencia - valorTotalDasPartidas;
            if (diferença == 0)
                return;

            LancamentoContabilBO.Partida creditoAAjustar = creditos.Last();
            creditoAAjustar.ValorCredito += diferença;
        }

        /// <summary>
        /// There is no empty check. An empty list sums to 0, so a non-zero reference reaches
        /// Last(), which throws on an empty sequence. With lines of 40 and 50 and a reference of
        /// 100, the last line becomes 60.
        /// </summary>
        public void AjustaPartidas(List<PartidaContabil> partidas, decimal valorDeReferencia)
        {
            decimal valorTotalDasPartidas = partidas.Select(partida => partida.Valor).Sum();
            decimal diferença = valorDeReferencia - valorTotalDasPartidas;
            if (diferença == 0)
                return;

            PartidaContabil partidaAAjustar = partidas.Last();
            partidaAAjustar.Valor += diferença;
            partidaAAjustar.ValorDebito = partidaAAjustar.ValorDebito == null ? null : (decimal?)partidaAAjustar.Valor;
            partidaAAjustar.ValorCredito = partidaAAjustar.ValorCredito == null ? null : (decimal?)partidaAAjustar.Valor;
        }

        /// <summary>
        /// LINQ's Sum over nullable decimals skips nulls and returns 0 for no values, so the
        /// difference is never null here. The difference goes to the last line of the whole list,
        /// whatever side that line is on.
        /// </summary>
        public void AjustaDebitos(List<LancamentoContabilBO.Partida> partidas, decimal valorDeReferencia)
        {
            decimal? valorTotalDasPartidas = partidas.Where(partida => partida.ValorDebito != null).Select(partida => partida.ValorDebito).Sum();
            decimal? diferença = valorDeReferencia - valorTotalDasPartidas;
            if (diferença == 0 && diferença != null)
                return;

            LancamentoContabilBO.Partida partidaAAjustar = partidas.Last();
            partidaAAjustar.ValorDebito += diferença;
        }

        /// <summary>
        /// The credit mirror of AjustaDebitos. Only non-null ValorCredito values count toward the
        /// total.
        /// </summary>
        public void AjustaCreditos(List<LancamentoContabilBO.Partida> partidas, decimal valorDeReferencia)
        {
            decimal? valorTotalDasPartidas = partidas.Where(partida => partida.ValorCredito != null).Select(partida => partida.ValorCredito).Sum();
            decimal? diferença = valorDeReferencia - valorTotalDasPartidas;
            if (diferença == 0 && diferença != null)
                return;

            LancamentoContabilBO.Partida partidaAAjustar = partidas.Last();
            partidaAAjustar.ValorCredito += diferença;
        }

        /// <summary>
        /// Unlike the merge methods, the copies keep their Id and TimeStamp. The input list itself
        /// is not changed.
        /// </summary>
        public List<LancamentoContabilBO.Partida> ClonaPartidas(List<LancamentoContabilBO.Partida> partidas)
        {
            List<LancamentoContabilBO.Partida> novasPartidas = new List<LancamentoContabilBO.Partida>();
            foreach (LancamentoContabilBO.Partida partida in partidas)
            {
                novasPartidas.Add(partida.Clone());
            }
            return novasPartidas;
        }

        /// <summary>
        /// Summary lines keep their current State.
        /// </summary>
        public void AplicaState(List<PartidaContabil> partidas, State state)
        {
            foreach (PartidaContabil p in partidas)
            {
                if (!p.IsSummary)
                    p.State = state;
            }
        }

        /// <summary>
        /// Returns 0 when either argument is null. Otherwise it sums Valor over the active,
        /// non-summary DEBITO lines posted to the given account.
        /// </summary>
        public decimal ValorDespesasAReembolsar(ContaContabilBO contaDeDespesasAReembolsar, List<PartidaContabil> partidas)
        {
            if (contaDeDespesasAReembolsar == null)
                return 0;

            if (partidas == null)
                return 0;

            return partidas.Where(p => 
                !p.IsSummary && 
                p.State != State.DELETED &&
                p.Natureza == "DEBITO" && 
                p.IdContaContabil == contaDeDespesasAReembolsar.Id)
                .Select(p => p.Valor).Sum();
        }
        /// <summary>
        /// The BO lines carry no state or summary flag, so every line with a debit on the account
        /// is counted.
        /// </summary>
        public decimal ValorDespesasAReembolsar(ContaContabilBO contaDeDespesasAReembolsar, BindingList<LancamentoContabilBO.Partida> partidas)
        {
            if (contaDeDespesasAReembolsar == null)
                return 0;

            if (partidas == null)
                return 0;

            return partidas.Where(p => p.ValorDebito != null && p.IdContaContabil == contaDeDespesasAReembolsar.Id).Select(p => (decimal)p.ValorDebito).Sum();
        }
    }
}
