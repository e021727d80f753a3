/*
 * Builds a fixed-width text export of the accounting entries for one company and date range. It
 * loads the entries and their postings, then files each posting under its entry as a debit or a
 * credit. For each entry it can export, it emits one "L" detail line per debit/credit pairing,
 * each followed by "H" lines that carry the entry's trimmed history in 50-character slices. A
 * single counter numbers every detail and history line in output order. montaDetalhe adds to the
 * entry count and total value on the export object, so the "C" batch header is built last and
 * inserted at the front.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using RENRAVO.Infra.TypeExtension;
using BusinessObjects.dao;
using Domain.entity;

namespace BusinessObjects.exportador
{
    public class ExportadorDeLancamentosContabeisCordilheira
    {
        public ExportacaoContabil Exporta(ExportacaoContabil exportacao)
        {
            // Numbering starts at 2, so the first detail line gets 00002. The header inserted at
            // index 0 takes no value from this counter.
            int sequencia = 2;

            // The output list, count and total are reset, so reusing an export object does not add
            // to a previous run's results.
            exportacao.Lancamentos = new List<string>();
            exportacao.NumeroDeLancamentos = 0;
            exportacao.ValorTotal = 0.0M;

            // Entries are keyed by Id so each posting can find its entry; ToDictionary throws if
            // two entries share an Id.
            Dictionary<int, LancamentoContabil> lancamentos = new LancamentoContabilDAO().Lista(exportacao.IdEmpresa, exportacao.DataInicial, exportacao.DataFinal).ToDictionary(lancamento => lancamento.Id);

            List<PartidaContabil> partidas = new PartidaContabilDAO().Lista(exportacao.IdEmpresa, exportacao.DataInicial, exportacao.DataFinal);

            foreach (PartidaContabil partida in partidas)
            {
                // Postings whose entry is not among the loaded entries are dropped.
                if (! lancamentos.ContainsKey(partida.IdLancamento))
                {
                    continue;
                }

                LancamentoContabil lancamento = lancamentos[partida.IdLancamento];

                // Any nature other than the exact string "DEBITO" counts as a credit.
                if (partida.Natureza == "DEBITO")
                {
                    if (lancamento.Debitos == null)
                    {
                        lancamento.Debitos = new List<PartidaContabil>();
                    }

                    lancamento.Debitos.Add(partida);
                }
                else
                {
                    if (lancamento.Creditos == null)
                    {
                        lancamento.Creditos = new List<PartidaContabil>();
                    }

                    lancamento.Creditos.Add(partida);
                }
            }

            // Output follows the dictionary's enumeration order; postings inside an entry keep the
            // order the DAO returned them in.
            foreach (LancamentoContabil lancamento in lancamentos.Values)
            {
                if (lancamento.IsPrevisao)
                {
                    continue;
                }

                // Entries from these two origins are not exported.
                if (lancamento.Origem == "Rateio" || lancamento.Origem == "RateioPorCapacidade")
                    continue;

                // An entry needs at least one debit and one credit to form a pair.
                if (lancamento.Debitos == null || lancamento.Creditos == null)
                {
                    continue;
                }

                // Many debits against many credits cannot be paired one to one, so such entries
                // are skipped.
                if (lancamento.Debitos.Count > 1 && lancamento.Creditos.Count > 1)
                {
                    continue;
                }

                if (lancamento.Debitos.Count == 1 &&
                    lancamento.Creditos.Count == 1)
                {
                    string detalhe = montaDetalhe(lancamento, lancamento.Debitos[0], lancamento.Creditos[0], exportacao, sequencia++);

                    exportacao.Lancamentos.Add(detalhe);

                    exportacao.Lancamentos.Add(montaHistoricoEspecial(lancamento, 0, sequencia++));
                    // Each extra slice is added only when the trimmed history reaches past the
                    // previous one. For example, 120 characters give H lines at offsets 0, 50 and
                    // 100, of 50, 50 and 20 characters. Text past 150 characters is not exported.
                    if (lancamento.Historico.Trim().Length > 50)
                    {
                        exportacao.Lancamentos.Add(montaHistoricoEspecial(lancamento, 50, sequencia++));
                    }
                    if (lancamento.Historico.Trim().Length > 100)
                    {
                        exportacao.Lancamentos.Add(montaHistoricoEspecial(lancamento, 100, sequencia++));
                    }
                    continue;
                }

                // Each debit is paired with the single credit. montaDetalhe takes the smaller of
                // the two values, so debits of 60 and 40 against a credit of 100 export 60 and 40.
                if (lancamento.Debitos.Count > 1)
                {
                    foreach (PartidaContabil partidaDebito in lancamento.Debitos)
                    {
                        string detalhe = montaDetalhe(lancamento, partidaDebito, lancamento.Creditos[0], exportacao, sequencia++);

                        exportacao.Lancamentos.Add(detalhe);

                        exportacao.Lancamentos.Add(montaHistoricoEspecial(lancamento, 0, sequencia++));
                        if (lancamento.Historico.Trim().Length > 50)
                        {
                            exportacao.Lancamentos.Add(montaHistoricoEspecial(lancamento, 50, sequencia++));
                        }
                        if (lancamento.Historico.Trim().Length > 100)
                        {
                            exportacao.Lancamentos.Add(montaHistoricoEspecial(lancamento, 100, sequencia++));
                        }
                    }

                    continue;
                }

                // Only one case is left here: one debit against several credits, with each credit
                // paired with that debit.
                foreach (PartidaContabil partidaCredito in lancamento.Creditos)
                {
                    string detalhe = montaDetalhe(lancamento, lancamento.Debitos[0], partidaCredito, exportacao, sequencia++);

                    exportacao.Lancamentos.Add(detalhe);

                    exportacao.Lancamentos.Add(montaHistoricoEspecial(lancamento, 0, sequencia++));
                    if (lancamento.Historico.Trim().Length > 50)
                    {
                        exportacao.Lancamentos.Add(montaHistoricoEspecial(lancamento, 50, sequencia++));
                    }
                    if (lancamento.Historico.Trim().Length > 100)
                    {
                        exportacao.Lancamentos.Add(montaHistoricoEspecial(lancamento, 100, sequencia++));
                    }
                    continue;
                }

            }

            // The header goes in last because it needs the final total, and Insert(0) places it
            // before all detail lines.
            exportacao.Lancamentos.Insert(0, montaCapaDeLote(exportacao));

            return exportacao;
        }

        private string montaDetalhe(LancamentoContabil lancamento, PartidaContabil debito, PartidaContabil credito, ExportacaoContabil exportacao, int sequencia)
        {
            // The smaller of the two posting values is the amount for this pair, so a pairing
            // never exceeds either side.
            decimal valor = Math.Min(debito.Valor, credito.Valor);

            exportacao.NumeroDeLancamentos++;
            exportacao.ValorTotal += valor;

            // Daily batches put eight zeros in the date field; any other batch type puts the
            // entry's reference date as ddMMyyyy.
            String tipoDeLote = (exportacao.TipoDeLote == "Diário") ? "00000000" : (String.Format("{0:ddMMyyyy}", lancamento.DataReferencia));

            // The first six-digit account field comes from the debit posting and the second from
            // the credit posting.
            String contaCredito = debito.CodigoReduzidoDaContaContabil.Formatted("000000");
            String contaDebito = credito.CodigoReduzidoDaContaContabil.Formatted("000000");

            String zeros = string.Empty.PadRight(25);

            String valorFormatado = valor.Formatted("0000000000000.00");

            String contabilClassificationDebit = debito.ClassificacaoDaContaContabil;
            String contabilClassificationCredit = credito.ClassificacaoDaContaContabil;

            String sequenciaFormatada = sequencia.Formatted("00000");

            // Any comma the format produced is removed, so the amount field holds digits only,
            // with the cents implied.
            valorFormatado = valorFormatado.Replace(",", "");
            // Dots are removed and the classification is padded to 14 characters; a longer value
            // is not cut, which would shift every later field.
            contabilClassificationDebit = contabilClassificationDebit.Replace(".", "").Trim().PadRight(14);
            contabilClassificationCredit = contabilClassificationCredit.Replace(".", "").Trim().PadRight(14);

            // The layout is: record type L, date field, two account codes, filler, amount, filler,
            // the two classifications and the five-digit sequence.
            String strDetalhe = "L" + tipoDeLote + contaCredito + contaDebito + "000" + zeros + valorFormatado + "000" + contabilClassificationDebit + contabilClassificationCredit + sequenciaFormatada;

            return strDetalhe;
        }

        private string montaHistoricoEspecial(LancamentoContabil lancamento, int startIndex, int sequencia)
        {
            // Callers pass only 0, or an offset below the trimmed length, so the substring below
            // stays in range.
            int length = lancamento.Historico.Trim().Length;
            int numeroDeCaracteres;

            // The last slice takes what remains. For example, a length of 70 at offset 50 gives 20
            // characters, which are then padded to 50.
            if ((startIndex + 50) > length)
            {
                numeroDeCaracteres = length - startIndex;
            }
            else
            {
                numeroDeCaracteres = 50;
            }
            String historico = lancamento.Historico.Trim().Substring(startIndex, numeroDeCaracteres);

            String zeros = string.Empty.PadRight(44);

            String sequenciaFormatada = sequencia.Formatted("00000");

            if (historico.Length < 50)
            {
                historico = historico.PadRight(50);
            }

            // The line is: record type H, 50 characters of history, 44 spaces, then the five-digit
            // sequence.
            return "H" + historico + zeros + sequenciaFormatada;
        }

        private string montaCapaDeLote(ExportacaoContabil exportacao)
        {
            // A daily batch is dated DataInicial. Any other type is dated with what
            // MyDate.UltimoDiaDoMes returns for DataFinal's month and year.
            DateTime dataDoLote = ((exportacao.TipoDeLote == "Diário")) ? exportacao.DataInicial : MyDate.UltimoDiaDoMes(exportacao.DataFinal.Month, exportacao.DataFinal.Year);

            String qualLote = (exportacao.TipoDeLote == "Diário") ? "D" : "M";

            String dataFormatada = String.Format("{0:ddMMyyyy}", dataDoLote);

            String valorTotal = exportacao.ValorTotal.Formatted("0000000000000.00");

            String reservadoParaExpansao = string.Empty.PadRight(20);

            String codigoModulo = "OUT";

            String motivo = string.Empty.PadRight(10);

            String zeros = string.Empty.PadRight(37);

            String numeroDaRemessa = "00001";

            // As in the detail lines, a comma decimal separator is removed from the total.
            valorTotal = valorTotal.Replace(",", "");

            // The header is: C, batch kind D or M, date, total, reserved space, module code,
            // reason, filler and a fixed remittance number.
            String strCapaDeLote = "C" + qualLote + dataFormatada + valorTotal + reservadoParaExpansao + codigoModulo + motivo + zeros + numeroDaRemessa;

            return strCapaDeLote;
        }
    }
}
