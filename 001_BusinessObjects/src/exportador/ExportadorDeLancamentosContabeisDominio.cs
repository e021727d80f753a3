/*
 * Builds a fixed-width accounting export as a list of text lines for one company and period,
 * stored on the ExportacaoContabil that is passed in and returned. Exporta writes a "01" file
 * header, then for each reference date a "02" batch header followed by one "03" line per entry,
 * and closes with a "99" trailer. Entries from recuperaPartidas are grouped by DataReferencia. A
 * per-file batch counter and a per-batch sequence counter number the lines. The export's line
 * count and debit total are reset and then accumulated on the same object.
 */
using Domain.entity;
using System.Collections.Generic;
using System.Linq;
using BusinessObjects.dataContext;
using BusinessObjects.repository;
using Domain.bo;
using RENRAVO.Infra.TypeExtension;
using System;

namespace BusinessObjects.exportador
{
    public partial class ExportadorDeLancamentosContabeisDominio
    {
        private readonly AppDataContext db = WorkingUnit.GetDb();

        /// <summary>
        /// Any earlier Lancamentos, count and total on the argument are discarded, so calling this
        /// twice on one object rebuilds the output rather than appending to it.
        /// </summary>
        public ExportacaoContabil Exporta(ExportacaoContabil exportacao)
        {
            exportacao.Lancamentos = new List<string>();
            exportacao.NumeroDeLancamentos = 0;
            exportacao.ValorTotal = 0;

            var cabecalhoDoArquivo = montaCabecalhoDoArquivo(exportacao);
            exportacao.Lancamentos.Add(cabecalhoDoArquivo);

            // ToLookup keeps groups in the order their dates first appear in the results, so batch
            // order follows the query order, not a sort done here.
            var partidasPorData = recuperaPartidas(exportacao.IdEmpresa, exportacao.DataInicial, exportacao.DataFinal, exportacao.Origens).ToLookup(p => p.DataReferencia);
            var numeroDoLote = 1;
            foreach (var partidas in partidasPorData)
            {
                var dataReferencia = partidas.Key;
                var cabecalhoLote = montaCabecalhoDoLote(exportacao, dataReferencia, numeroDoLote++);
                exportacao.Lancamentos.Add(cabecalhoLote);

                var partidasDaData = partidas.ToList();
                // Sequence restarts at 1 in every batch, while numeroDoLote keeps counting across
                // the whole file.
                var sequencia = 1;

                foreach (var partida in partidasDaData)
                {
                    var linhaDaPartida = carregaPartida(exportacao, partida, sequencia++);
                    exportacao.Lancamentos.Add(linhaDaPartida);
                    exportacao.NumeroDeLancamentos = exportacao.NumeroDeLancamentos + 1;
                    // Only DEBITO entries add to ValorTotal, so for balanced data it equals one
                    // side of the entries, not debits plus credits.
                    exportacao.ValorTotal = exportacao.ValorTotal + ((partida.Natureza == "DEBITO") ? partida.Valor : 0);
                }
            }

            var finalizadorDoArquivo = montaFinalizadorDoArquivo();
            exportacao.Lancamentos.Add(finalizadorDoArquivo);

            return exportacao;
        }

        private string montaCabecalhoDoArquivo(ExportacaoContabil exportacao)
        {
            var empresa = new EmpresaRepository().ConsultaEmpresa(exportacao.IdEmpresa);
            // The header needs the company's CNPJ, so a missing company stops the whole export
            // before any batch is built.
            if (empresa == null)
            {
                throw new Exception("Empresa não encontrada!");
            }

            var codigoDaEmpresa = exportacao.CodigoDaEmpresa.ToString("0000000");
            var cnpj = empresa.CnpjApenasNumeros;
            var inicioDoPeriodo = exportacao.DataInicial.ToString("dd/MM/yyyy");
            var fimDoPeriodo = exportacao.DataFinal.ToString("dd/MM/yyyy");

            return "01" + codigoDaEmpresa + cnpj + inicioDoPeriodo + fimDoPeriodo + "N0500000117";
        }

        private string montaCabecalhoDoLote(ExportacaoContabil exportacao, DateTime dataReferencia, int numeroDoLote)
        {
            var codigoDoLote = numeroDoLote.ToString("0000000");
            var dataDoLote = dataReferencia.ToString("dd/MM/yyyy");
            var nomeDoUsuario = exportacao.NomeDoUsuario.PadRight(30);
            var brancos = new string(' ', 100);

            return "02" + codigoDoLote + "V" + dataDoLote + nomeDoUsuario + brancos;
        }

        private string carregaPartida(ExportacaoContabil exportacao, Partida partida, int sequencia)
        {
            // The account code comes from ClassificacaoDestino when IsInt accepts it; otherwise
            // CodigoReduzido is used.
            var codigoReduzido = partida.ClassificacaoDestino.IsInt()
                    ? partida.ClassificacaoDestino.ToInt()
                    : partida.CodigoReduzido;

            var campo01 = sequencia.ToString("0000000");
            // The code fills the debit or the credit column and leaves the other as zeros; any
            // nature other than DEBITO or CREDITO leaves both as zeros.
            var campo02 = (partida.Natureza == "DEBITO") ? codigoReduzido.ToString("0000000") : "0000000";
            var campo03 = (partida.Natureza == "CREDITO") ? codigoReduzido.ToString("0000000") : "0000000";
            string campo04;

            // The decimal separator is removed whichever culture produced it, leaving 15 digits in
            // cents, e.g. 12.5 becomes "0000000000012.50" and then "000000000001250".
            campo04 = partida.Valor.ToString("0000000000000.00").Replace(".", "").Replace(",", "");
            var campo05 = "0000000";
            // PadRight only pads to 512 characters and does not cut text that is already longer.
            var campo06 = partida.Historico.PadRight(512);
            var campo07 = exportacao.CodigoDaFilial.ToString("0000000");
            var campo08 = new string(' ', 100);

            return "03" + campo01 + campo02 + campo03 + campo04 + campo05 + campo06 + campo07 + campo08;
        }

        private string montaFinalizadorDoArquivo()
        {
            // The trailer is "99" followed by 98 nines, giving 100 characters.
            var brancos = new string('9', 98);
            return "99" + brancos;
        }

        private class Partida
        {
            public DateTime DataReferencia { get; set; }
            public string Natureza { get; set; }
            public int CodigoReduzido { get; set; }
            public string ClassificacaoDestino { get; set; }
            public decimal Valor { get; set; }
            public string Historico { get; set; }
        }
    }
}
