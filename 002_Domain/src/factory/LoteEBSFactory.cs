/*
 * Turns a cash-book DTO into fixed-width text lines: a 'C' batch header first, then for each
 * detail with an inflow or outflow one 'L' entry line followed by one to three 'H' history lines.
 * Cria drives the loop, and montaLancamento and montaHistoricoEspecial format each line.
 * montaCapaDeLote formats the header last because it needs the valorTotal that montaLancamento
 * accumulates. When values fit their fields every line is 100 characters and ends in a five-digit
 * sequence number, the header's being fixed at 00001.
 */
using System;
using System.Collections.Generic;
using System.Globalization;

namespace Domain.factory
{
    public class LoteEBSFactory
    {
        private const string registroTipoL = "L";
        private const string registroTipoH = "H";
        private const string registroTipoC = "C";

        private const string loteTipoMensal = "M";
        private const string historicoZero = "000";
        private const string centroDeCustosZero = "000";
        private const string origemLote = "OUT";
        private const string sequenciaLote = "00001";

        /// <summary>
        /// Running sum of entry values, written into the header. It is kept on the instance and
        /// reset at the start of each Cria.
        /// </summary>
        private Decimal valorTotal = 0;

        public List<String> Cria(Domain.dto.LivroCaixa livroCaixa, DateTime dataLote)
        {
            List<String> lancamentos = new List<String>();
            valorTotal = 0;

            // Numbering starts at 2 because the header always carries 00001; every line built, H
            // lines included, takes the next number.
            int sequencia = 2;

            String lancamento;

            foreach (var detalhe in livroCaixa.Detalhes)
            {
                // Details with neither value are skipped and use no sequence number.
                if (!detalhe.ValorEntrada.HasValue && !detalhe.ValorSaida.HasValue)
                {
                    continue;
                }

                lancamento = montaLancamento(detalhe, sequencia++);
                lancamentos.Add(lancamento);
                
                // History is written in 50-character chunks of the trimmed text, at most three, so
                // anything past 150 characters is dropped; 120 characters give chunks 0–49, 50–99
                // and 100–119. An empty history still yields one H line of blanks.
                lancamentos.Add(montaHistoricoEspecial(detalhe, 0, sequencia++));
                if (detalhe.Historico.Trim().Length > 50)
                {
                    lancamentos.Add(montaHistoricoEspecial(detalhe, 50, sequencia++));
                }
                if (detalhe.Historico.Trim().Length > 100)
                {
                    lancamentos.Add(montaHistoricoEspecial(detalhe, 100, sequencia++));
                }
            }

            // The header goes in at index 0 only after the loop, since its total is complete only
            // once every entry has added to valorTotal.
            lancamentos.Insert(0, montaCapaDeLote(dataLote));

            return lancamentos;
        }

        private String montaLancamento(Domain.dto.LivroCaixa.Detalhe detalhe, int sequencia)
        {
            // When both values are present the inflow wins. An inflow makes a CREDITO with the
            // detail's own account in the credit slot and the counterpart in the debit slot; an
            // outflow alone swaps the slots.
            String jvNaturezaLancamento = detalhe.ValorEntrada.HasValue ? "CREDITO" : "DEBITO";
            // Inflows and outflows are added alike as given, with no sign for their nature.
            valorTotal += detalhe.ValorEntrada.HasValue ? detalhe.ValorEntrada.Value : detalhe.ValorSaida.Value;

            String lfDataLancamento = detalhe.DataReferencia.ToString("ddMMyyyy");

            String lfCodigoReduzidoDeb = jvNaturezaLancamento == "DEBITO" ? detalhe.CodigoReduzidoDaContaContabil.ToString("000000") : detalhe.CodigoReduzidoDaContraPartida.ToString("000000");
            String lfCodigoReduzidoCred = jvNaturezaLancamento == "CREDITO" ? detalhe.CodigoReduzidoDaContaContabil.ToString("000000") : detalhe.CodigoReduzidoDaContraPartida.ToString("000000");

            // Twenty-five blanks fill the second-history field.
            String vciSegundoHistorico = String.Empty.PadRight(25);

            // InvariantCulture keeps '.' as the decimal separator whatever the current culture, so
            // the Replace below finds it; a negative value or one of 10^13 or more gives more than
            // 15 digits and lengthens the line.
            String jvValor = detalhe.ValorEntrada.HasValue ? detalhe.ValorEntrada.Value.ToString("0000000000000.00", CultureInfo.InvariantCulture) : detalhe.ValorSaida.Value.ToString("0000000000000.00", CultureInfo.InvariantCulture);

            String jvcClassificacaoContabilDebito = jvNaturezaLancamento == "DEBITO" ? detalhe.ClassificacaoContabil : detalhe.ClassificacaoDaContraPartida;
            String jvcClassificacaoContabilCredito = jvNaturezaLancamento == "CREDITO" ? detalhe.ClassificacaoContabil : detalhe.ClassificacaoDaContraPartida;
            
            String numeroSequencia = sequencia.ToString("00000");

            // This removes the decimal separator, leaving 15 implied-cent
            // digits. For example, 1234.5 gives "000000000123450".
            jvValor = jvValor.Replace(".", "");
            // Classifications lose their dots, are trimmed and padded to 14 characters; a longer
            // one is not cut.
            jvcClassificacaoContabilDebito = jvcClassificacaoContabilDebito.Replace(".", "").Trim().PadRight(14);
            jvcClassificacaoContabilCredito = jvcClassificacaoContabilCredito.Replace(".", "").Trim().PadRight(14);

            // Widths 1+8+6+6+3+25+15+3+14+14+5 add up to 100.
            return registroTipoL +
                                   lfDataLancamento +
                                   lfCodigoReduzidoDeb +
                                   lfCodigoReduzidoCred +
                                   historicoZero +
                                   vciSegundoHistorico +
                                   jvValor +
                                   centroDeCustosZero +
                                   jvcClassificacaoContabilDebito +
                                   jvcClassificacaoContabilCredito +
                                   numeroSequencia;
        }

        private String montaHistoricoEspecial(Domain.dto.LivroCaixa.Detalhe detalhe, int startIndex, int sequencia)
        {
            int length = detalhe.Historico.Trim().Length;
            // count is whatever remains after startIndex, capped at 50; it can be 0 only for the
            // first chunk of an empty history.
            int count = (startIndex + 50 > length) ? length - startIndex : 50;

            String lcTodoHistorico = detalhe.Historico.Trim().Substring(startIndex, count);
            String vciNaoUtilizado = "".PadRight(44);
            String vciSequencia = sequencia.ToString("00000");
            
            // A short last chunk is padded so the line is 1+50+44+5 = 100 characters.
            if (lcTodoHistorico.Length < 50)
            {
                lcTodoHistorico = lcTodoHistorico.PadRight(50);
            }

            return registroTipoH + lcTodoHistorico + vciNaoUtilizado + vciSequencia;
        }

        private String montaCapaDeLote(DateTime dataLote)
        {
            String jvDataLote = dataLote.ToString("ddMMyyyy");
            // Uses the same 15-digit implied-cent layout as entry values, so a total of 80 becomes
            // 000000000008000.
            String jvTotalDeLancamento = valorTotal.ToString("0000000000000.00", CultureInfo.InvariantCulture);
            String vcTipoDeRetorno = "".PadRight(20);
            String vcProgramaOrigemLote = "".PadRight(10);
            String vcRestoDoRegistro = "".PadRight(37);

            jvTotalDeLancamento = jvTotalDeLancamento.Replace(".", "");

            // Widths 1+1+8+15+20+3+10+37+5 add up to 100.
            return registroTipoC + 
                                   loteTipoMensal +
                                   jvDataLote +
                                   jvTotalDeLancamento +
                                   vcTipoDeRetorno +
                                   origemLote +
                                   vcProgramaOrigemLote +
                                   vcRestoDoRegistro +
                                   sequenciaLote;
        }
    }
}
