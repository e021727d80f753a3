using System;
using System.Collections.Generic;
using System.Linq;
using RENRAVO.Infra.TypeExtension;
using BusinessObjects.dataContext;
using Domain.entity;

namespace BusinessObjects.exportador
{
    /// <summary>
    /// Writes the company's service invoices of a month as fixed-width lines for the Cordilheira
    /// accounting system, in the style of ExportadorDeLancamentosContabeisCordilheira: one "N"
    /// line per invoice.
    /// </summary>
    public class ExportadorDeNotasFiscaisDeServicosCordilheira
    {
        /// <summary>
        /// The invoices issued in the reference month and not cancelled, by number. Each line holds
        /// the series (3), number (8), issue date (ddMMyyyy), client CNPJ/CPF digits (14), client
        /// name (50), gross value, withheld taxes and net value (15 digits each, 2 decimals, no
        /// separator). The count, the gross total and the run date are set on the export.
        /// </summary>
        public ExportacaoDeNotasFiscaisDeServicos Exporta(ExportacaoDeNotasFiscaisDeServicos exportacao)
        {
            var db = WorkingUnit.GetDb();
            var inicio = new DateTime(exportacao.AnoDeReferencia, exportacao.MesDeReferencia, 1);
            var fim = inicio.AddMonths(1);

            var notas = db.NotasFiscaisDeServicos
                          .Where(n => n.IdEmpresa == exportacao.IdEmpresa
                                   && n.DataDeEmissao >= inicio
                                   && n.DataDeEmissao < fim
                                   && n.DataDoCancelamento == null)
                          .OrderBy(n => n.NumeroDaNota)
                          .ToList();

            exportacao.NotasFiscais = new List<string>();
            exportacao.NumeroDeNotas = 0;
            exportacao.ValorTotal = 0;

            foreach (var nota in notas)
            {
                exportacao.NotasFiscais.Add(montaLinha(nota));
                exportacao.NumeroDeNotas++;
                exportacao.ValorTotal += nota.ValorTotalBruto;
            }

            exportacao.DataDeRealizacao = DateTime.Now;
            return exportacao;
        }

        private string montaLinha(NotaFiscalDeServicos nota)
        {
            var serie = (nota.Serie ?? string.Empty).Trim().PadRight(3).Substring(0, 3);
            var numero = nota.NumeroDaNota.ToString("00000000");
            var data = nota.DataDeEmissao.ToString("ddMMyyyy");
            var documento = (nota.CnpjCpfDoCliente ?? string.Empty).RemoveNonNumericChars().PadLeft(14, '0');
            var nome = (nota.NomeDoCliente ?? string.Empty).Trim().PadRight(50).Substring(0, 50);
            return "N" + serie + numero + data + documento + nome + formataValor(nota.ValorTotalBruto) + formataValor(nota.ValorImpostosRetidos) + formataValor(nota.ValorTotalLiquido);
        }

        private static string formataValor(decimal valor)
        {
            return valor.ToString("0000000000000.00").Replace(".", "").Replace(",", "");
        }
    }
}
