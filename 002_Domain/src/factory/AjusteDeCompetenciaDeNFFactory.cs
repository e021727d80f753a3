/*
 * Builds an AjusteDeCompetenciaDeNF from a service-invoice revenue entry. It copies the company,
 * document number and history, and moves the reference date to the first day of its month, with
 * the adjusted date starting equal to it. The adjusted entry receives the revenue partidas that
 * have no client or supplier. It then adds either the tax entry's partidas that carry a business
 * unit or, when no tax entry is given, one computed debit per applicable tax. Credit and debit
 * totals are summed last, over every partida in the adjusted entry.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Domain.bo;
using Domain.entity;

namespace Domain.factory
{
    public class AjusteDeCompetenciaDeNFFactory
    {
        public AjusteDeCompetenciaDeNF Cria(LancamentoContabilBO lancamentoDaReceita, LancamentoContabilBO lancamentoDosImpostos, IEnumerable<Imposto> impostos)
        {
            // Any other Origem is rejected before anything is built; DataReferencia must also have
            // a value, or .Value throws.
            if (lancamentoDaReceita.Origem != "NotaFiscalDeServicosReceita")
                throw new Exception("Operação disponível apenas para lançamentos de receitas originados em notas fiscais de serviços!");

            var ajuste = new AjusteDeCompetenciaDeNF();

            ajuste.DataDeReferenciaOriginal = new DateTime(lancamentoDaReceita.DataReferencia.Value.Year, lancamentoDaReceita.DataReferencia.Value.Month, 1);
            ajuste.DataDeReferenciaAjustada = ajuste.DataDeReferenciaOriginal;
            ajuste.IdEmpresa = lancamentoDaReceita.IdEmpresa;
            ajuste.NomeDaEmpresa = lancamentoDaReceita.NomeDaEmpresa;
            ajuste.IdLancamento = lancamentoDaReceita.Id;
            ajuste.NumeroDocumento = lancamentoDaReceita.NumeroDocumento;
            ajuste.Observacoes = lancamentoDaReceita.Historico;
            ajuste.LancamentoAjustado = new LancamentoContabilBO();

            // Keeps the partidas whose IdClienteFornecedor is null or 0; this list is reused below
            // for the totals and for the business unit.
            var partidasDaReceita = lancamentoDaReceita.Partidas.Where(p => (!p.IdClienteFornecedor.HasValue || p.IdClienteFornecedor == 0)).ToList();
            ajuste.LancamentoAjustado.AdicionaPartidas(partidasDaReceita);

            if (lancamentoDosImpostos != null)
            {
                var partidasDosImpostos = lancamentoDosImpostos.Partidas.Where(p => p.IdUnidadeDeNegocios.HasValue).ToList();
                ajuste.LancamentoAjustado.AdicionaPartidas(partidasDosImpostos);
            }
            else
            {
                // The first revenue partida that has a business unit, or null; when it is null,
                // the tax partidas get no unit and an empty unit name.
                var partidaDaReceitaComUnidadeDeNegocios = partidasDaReceita.Where(p => p.IdUnidadeDeNegocios.HasValue).FirstOrDefault();

                var totalDaReceita = partidasDaReceita
                                        .Where(p => p.ValorCredito.HasValue)
                                        .Select(p => p.ValorCredito.Value)
                                        .Sum();

                var totalDeDespesasComDadosAuxiliaresDeContasContabeisApuraveis = partidasDaReceita
                                                                                    .Where(p => p.ValorDebito.HasValue && (!p.IdClienteFornecedor.HasValue || p.IdClienteFornecedor == 0))
                                                                                    .Select(p => p.ValorDebito.Value)
                                                                                    .Sum();

                // Example: credits of 1000.00 and debits of 200.00 give 1200.00, and an Aliquota
                // of 5 then yields a tax debit of 60.00.
                var totalApuravel = totalDaReceita + totalDeDespesasComDadosAuxiliaresDeContasContabeisApuraveis;

                foreach (var imposto in impostos)
                {
                    // Taxes with a zero rate or no debit account code are skipped; for the rest
                    // IdContaContabilDebito must have a value, or .Value throws.
                    if (imposto.Aliquota == 0m || imposto.CodigoReduzidoContaContabilDebito == 0) continue;

                    var partida = new LancamentoContabilBO.Partida();
                    partida.CodigoReduzidoDaContaContabil = imposto.CodigoReduzidoContaContabilDebito;
                    partida.ExigeCentroDeCustos = false;
                    partida.ExigeUnidadeDeNegocios = true;
                    partida.IdContaContabil = imposto.IdContaContabilDebito.Value;
                    partida.IdUnidadeDeNegocios = partidaDaReceitaComUnidadeDeNegocios?.IdUnidadeDeNegocios;
                    partida.NomeDaContaContabil = string.Format("{0} - {1}", imposto.CodigoReduzidoContaContabilDebito, imposto.NomeContaContabilDebito);
                    partida.NomeDaUnidadeOuCentro = (partidaDaReceitaComUnidadeDeNegocios == null) ? string.Empty : partidaDaReceitaComUnidadeDeNegocios.NomeDaUnidadeOuCentro;
                    // Math.Round without a mode rounds midpoints to even, so 0.125 becomes 0.12.
                    partida.ValorDebito = Math.Round(totalApuravel * imposto.Aliquota / 100m, 2);

                    ajuste.LancamentoAjustado.Partidas.Add(partida);
                }
            }

            ajuste.LancamentoAjustado.TotalCreditos = ajuste.LancamentoAjustado.Partidas.Where(p => p.ValorCredito.HasValue).Select(p => p.ValorCredito.Value).Sum();
            ajuste.LancamentoAjustado.TotalDebitos = ajuste.LancamentoAjustado.Partidas.Where(p => p.ValorDebito.HasValue).Select(p => p.ValorDebito.Value).Sum();

            return ajuste;
        }
    }
}
