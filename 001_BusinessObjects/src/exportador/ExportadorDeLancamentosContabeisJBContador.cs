/*
 * Builds a semicolon-separated export of accounting entries for one company and date range, one
 * line per posting. Exporta resets the export's list and counters, loads the entries and their
 * postings with two DAO queries over the same company and dates, and attaches postings to entries
 * by entry Id. Forecasts and entries whose Origem is "Rateio" or "RateioPorCapacidade" are
 * skipped. Each remaining entry adds its Valor to ValorTotal and yields one line per posting
 * through montaDetalhe. The same exportacao object is filled in and returned.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using BusinessObjects.dao;
using Domain.entity;

namespace BusinessObjects.exportador
{
    public class ExportadorDeLancamentosContabeisJBContador
    {
        public ExportacaoContabil Exporta(ExportacaoContabil exportacao)
        {
            // Resetting these three means a reused exportacao starts empty instead of adding to an
            // earlier run.
            exportacao.Lancamentos = new List<String>();
            exportacao.NumeroDeLancamentos = 0;
            exportacao.ValorTotal = 0;

            List<LancamentoContabil> lancamentos = new LancamentoContabilDAO().Lista(exportacao.IdEmpresa, exportacao.DataInicial, exportacao.DataFinal);
            var todasAsPartidas = new PartidaContabilDAO().Lista(exportacao.IdEmpresa, exportacao.DataInicial, exportacao.DataFinal);
            // The postings are grouped once so each entry finds its own without a further query; a
            // lookup on an Id with no postings yields an empty sequence.
            var partidasAgrupadas = todasAsPartidas.ToLookup(partida => partida.IdLancamento);

            foreach (LancamentoContabil lancamento in lancamentos)
            {
                // An entry without postings gets an empty list, so it produces no lines, though
                // its Valor is still added to ValorTotal below.
                lancamento.Partidas = partidasAgrupadas[lancamento.Id].ToList();
            }

            foreach (LancamentoContabil lancamento in lancamentos)
            {
                // Skipped entries neither add to ValorTotal nor produce lines.
                if (lancamento.IsPrevisao || lancamento.Origem == "Rateio" || lancamento.Origem == "RateioPorCapacidade")
                    continue;
                // ValorTotal sums entry values, while each line carries the value of one posting.
                exportacao.ValorTotal += lancamento.Valor;
                foreach (PartidaContabil partida in lancamento.Partidas)
                {
                    String detalhe = this.montaDetalhe(lancamento, partida, exportacao);
                    exportacao.Lancamentos.Add(detalhe);
                }
            }
            return exportacao;
        }

        private String envolveComAspas(String texto)
        {
            // Used only for the text columns of a line; numeric columns are written without
            // quotes.
            return "'" + texto + "'";
        }

        private String montaDetalhe(LancamentoContabil lancamento, PartidaContabil partida, ExportacaoContabil exportacao)
        {
            // The counter rises once per line, so NumeroDeLancamentos counts postings written, not
            // entries.
            exportacao.NumeroDeLancamentos += 1;
            // For example, IdEmpresa 42 becomes "00042".
            String codEmpresa = exportacao.IdEmpresa.ToString("00000");
            // Day, month and four-digit year with no separators.
            String dataLctoCodaux = string.Format("{0:ddMMyyyy}", lancamento.DataReferencia);
            // A CREDITO posting puts its account code only in the credit column and a DEBITO
            // posting only in the debit one; for example, code 123 becomes "000123" and the other
            // side is "000000".
            String codDebito = (partida.Natureza == "CREDITO") ? "000000" : partida.CodigoReduzidoDaContaContabil.ToString("000000");
            String codCredito = (partida.Natureza == "DEBITO") ? "000000" : partida.CodigoReduzidoDaContaContabil.ToString("000000");
            // The decimal mark of ToString depends on the current culture, so a comma is turned
            // into a dot; for example, 1234.5 becomes "0000001234.50".
            String valorCodaux = partida.Valor.ToString("0000000000.00").Replace(',','.');
            String codHist = new String('0', 4);
            // PadRight pads to at least 200 characters but does not cut longer text.
            String descricaoHist = lancamento.Historico.PadRight(200);
            // The fields from here on are fixed fillers of spaces or zeros at set widths.
            String alfaADeb = new string(' ', 20);
            String alfaACred = new string(' ', 14);
            String tipoADeb = new string(' ', 1);
            String tipoACred = new string(' ', 1);
            String alfaBDeb = new string(' ', 20);
            String tipoBDeb = new string('0', 2);
            String tipoBCred = new string('0', 6);
            String tipoCDeb = new string(' ', 1);
            String alfaCDeb = new string(' ', 10);
            String tipoCCred = new string('0', 5);
            String tipoDDeb = new string('0', 8);
            String numBlocoH = new string(' ', 2);
            String codLinhaDeb = new string('0', 5);
            String codLinhaCred = new string('0', 5);
            String documento = new string('0', 5);
            // The entry Id, padded to 25 characters, is the only filler column carrying data.
            String vzCodiglp2 = lancamento.Id.ToString().PadRight(25);
            String codiglp2 = new string('0', 18);
            String lancamentoCSV = String.Empty;
            // Columns are appended in a fixed order, each followed by a semicolon except the last.
            lancamentoCSV += codEmpresa + ";";
            lancamentoCSV += dataLctoCodaux + ";";
            lancamentoCSV += codDebito + ";";
            lancamentoCSV += codCredito + ";";
            lancamentoCSV += valorCodaux + ";";
            lancamentoCSV += codHist + ";";
            lancamentoCSV += envolveComAspas(descricaoHist) + ";";
            lancamentoCSV += envolveComAspas(alfaADeb) + ";";
            lancamentoCSV += envolveComAspas(alfaACred) + ";";
            lancamentoCSV += envolveComAspas(tipoADeb) + ";";
            lancamentoCSV += envolveComAspas(tipoACred) + ";";
            lancamentoCSV += envolveComAspas(alfaBDeb) + ";";
            lancamentoCSV += tipoBDeb + ";";
            lancamentoCSV += tipoBCred + ";";
            lancamentoCSV += envolveComAspas(tipoCDeb) + ";";
            lancamentoCSV += envolveComAspas(alfaCDeb) + ";";
            lancamentoCSV += tipoCCred + ";";
            lancamentoCSV += tipoDDeb + ";";
            lancamentoCSV += envolveComAspas(numBlocoH) + ";";
            lancamentoCSV += codLinhaDeb + ";";
            lancamentoCSV += codLinhaCred + ";";
            lancamentoCSV += documento + ";";
            lancamentoCSV += envolveComAspas(vzCodiglp2) + ";";
            lancamentoCSV += codiglp2;
            return lancamentoCSV;
        }
    }
}
