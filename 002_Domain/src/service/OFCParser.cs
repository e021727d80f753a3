/*
 * Turns an SGML-style OFC statement into XML, then reads its transactions and its ledger balance.
 * Parse keeps only the lines holding the tags it uses, trims them, wraps them in an OFC root and
 * closes leaf tags left open, so XmlDocument can load the text. Each STMTTRN element becomes one
 * LancamentoBancarioDTO, and the first LEDGER value sets Saldo. The list is an instance field, so
 * calling Parse again appends to the list returned before.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Xml;
using System.Globalization;
using Domain.dto;

namespace Domain.service
{
    public class OFCParser
    {
        private readonly string enderecoArquivo;

        private readonly List<LancamentoBancarioDTO> transacoes = new List<LancamentoBancarioDTO>();

        public OFCParser(string enderecoArquivo)
        {
            this.enderecoArquivo = enderecoArquivo;
        }

        public decimal Saldo { get; set; }

        public List<LancamentoBancarioDTO> Parse()
        {

            // Every other line is dropped. A value on a line without one of these tags is lost,
            // and unclosed header tags never reach the XML parser.
            var lines = System.IO.File.ReadAllLines(enderecoArquivo, Encoding.Default)
                             .Where(line =>
                                    line.Contains("<LEDGER>") ||
                                    line.Contains("<STMTTRN>") ||
                                    line.Contains("<DTPOSTED>") ||
                                    line.Contains("<TRNAMT>") ||
                                    line.Contains("<FITID>") ||
                                    line.Contains("<MEMO>") ||
                                    line.Contains("</STMTTRN>")
                 )
                             .Select(line => line.Trim()).ToList();

            lines.Insert(0, "<OFC>");
            lines.Add("</OFC>");

            var sb = new StringBuilder();
            foreach (var line in lines)
            {
                var tempLine = line;

                if (tempLine.StartsWith("<LEDGER>") && !tempLine.Contains("</LEDGER>"))
                    tempLine += "</LEDGER>";

                if (tempLine.StartsWith("<DTPOSTED>") && !tempLine.Contains("</DTPOSTED>"))
                    tempLine += "</DTPOSTED>";

                if (tempLine.StartsWith("<TRNAMT>") && !tempLine.Contains("</TRNAMT>"))
                    tempLine += "</TRNAMT>";

                if (tempLine.StartsWith("<FITID>") && !tempLine.Contains("</FITID>"))
                    tempLine += "</FITID>";

                // MEMO text is escaped so that characters such as & or < in a description do not
                // break XML loading. A MEMO line that already has a closing tag is left as it is.
                if (tempLine.StartsWith("<MEMO>") && !tempLine.Contains("</MEMO>"))
                    tempLine = "<MEMO>" + System.Security.SecurityElement.Escape(tempLine.Substring("<MEMO>".Length)) + "</MEMO>";

                sb.AppendLine(tempLine);
            }

            using (var xmlStream = generateStreamFromString(sb.ToString()))
            {
                var xml = new XmlDocument();
                // With no resolver set, external DTDs and entities are not fetched while loading.
                xml.XmlResolver = null;
                xml.Load(xmlStream);

                var transacoesXml = xml.SelectNodes("//STMTTRN");

                foreach (XmlNode transacaoXml in transacoesXml)
                {
                    var transacao = new LancamentoBancarioDTO();
                    foreach (XmlNode child in transacaoXml.ChildNodes)
                    {
                        if (child.Name == "DTPOSTED")
                        {
                            // ParseExact needs exactly eight digits here, unlike the OFX parser,
                            // which cuts longer values down to eight.
                            transacao.Data = DateTime.ParseExact(child.InnerText, "yyyyMMdd", new CultureInfo("en-US"), DateTimeStyles.None);
                        }

                        if (child.Name == "TRNAMT")
                        {
                            // A dot selects en-US, otherwise pt-BR: "-150,00" parses as -150.00
                            // and "1234.56" as 1234.56.
                            transacao.Valor = child.InnerText.Contains(".") ? decimal.Parse(child.InnerText, new CultureInfo("en-US")) : decimal.Parse(child.InnerText, new CultureInfo("pt-BR"));
                        }

                        if (child.Name == "FITID")
                        {
                            transacao.Documento = System.Convert.ToString(child.InnerText);
                        }

                        if (child.Name == "MEMO")
                        {
                            transacao.Historico = System.Convert.ToString(child.InnerText);
                        }
                    }

                    transacoes.Add(transacao);
                }

                var saldosXml = xml.SelectNodes("//LEDGER");
                if (saldosXml.Count > 0)
                {
                    var saldoXml = saldosXml[0];

                    // Only the first LEDGER is read, and its first child is the text inside it.
                    // When no LEDGER exists, Saldo keeps its previous value.
                    Saldo = saldoXml.ChildNodes[0].InnerText.Contains(".") ? decimal.Parse(saldoXml.ChildNodes[0].InnerText, new CultureInfo("en-US")) : decimal.Parse(saldoXml.ChildNodes[0].InnerText, new CultureInfo("pt-BR"));
                }
            }

            return transacoes;
        }

        private Stream generateStreamFromString(string s)
        {
            // The writer is flushed but not disposed, since disposing it would close the stream.
            // The position is reset so Load reads from the start.
            var stream = new MemoryStream();
            var writer = new StreamWriter(stream);
            writer.Write(s);
            writer.Flush();
            stream.Position = 0;
            return stream;
        }

    }
}
