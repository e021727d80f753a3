/*
 * Turns an SGML-style OFX statement into XML, then reads its transactions and its ledger balance.
 * As in the OFC parser, Parse keeps only the lines with the tags it reads, trims them, wraps them
 * in an OFX root and closes open leaf tags before XmlDocument loads the text. Each STMTTRN becomes
 * one LancamentoBancarioDTO, and BALAMT inside LEDGERBAL sets Saldo. Records build up in an
 * instance field across repeated Parse calls on one object.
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
    public class OFXParser
    {
        private readonly string enderecoArquivo;

        private readonly List<LancamentoBancarioDTO> transacoes = new List<LancamentoBancarioDTO>();

        public OFXParser(string enderecoArquivo)
        {
            Saldo = 0;
            this.enderecoArquivo = enderecoArquivo;
        }

        public decimal Saldo { get; set; }

        public List<LancamentoBancarioDTO> Parse()
        {

            // The LEDGERBAL opening and closing lines are kept so that BALAMT stays nested inside
            // it. The STMTTRN pairs likewise give each transaction its own element.
            var lines = System.IO.File.ReadAllLines(enderecoArquivo, Encoding.Default)
                             .Where(line =>
                                    line.Contains("<STMTTRN>") ||
                                    line.Contains("<DTPOSTED>") ||
                                    line.Contains("<TRNAMT>") ||
                                    line.Contains("<FITID>") ||
                                    line.Contains("<MEMO>") ||
                                    line.Contains("</STMTTRN>") ||
                                    line.Contains("<LEDGERBAL>") ||
                                    line.Contains("<BALAMT>") ||
                                    line.Contains("</LEDGERBAL>")
                 )
                        .Select(line => line.Trim()).ToList();

            lines.Insert(0, "<OFX>");
            lines.Add("</OFX>");

            var sb = new StringBuilder();
            foreach (var line in lines)
            {
                var tempLine = line;

                if (tempLine.StartsWith("<DTPOSTED>") && !tempLine.Contains("</DTPOSTED>"))
                    tempLine += "</DTPOSTED>";

                if (tempLine.StartsWith("<TRNAMT>") && !tempLine.Contains("</TRNAMT>"))
                    tempLine += "</TRNAMT>";

                if (tempLine.StartsWith("<FITID>") && !tempLine.Contains("</FITID>"))
                    tempLine += "</FITID>";

                // MEMO text is escaped so that & or < in a description cannot break XML loading.
                if (tempLine.StartsWith("<MEMO>") && !tempLine.Contains("</MEMO>"))
                    tempLine = "<MEMO>" + System.Security.SecurityElement.Escape(tempLine.Substring("<MEMO>".Length)) + "</MEMO>";

                // The closing tag is added on the same line, which makes BALAMT a leaf child of
                // LEDGERBAL.
                if (tempLine.StartsWith("<BALAMT>") && !tempLine.Contains("</BALAMT>"))
                    tempLine += "</BALAMT>";

                sb.AppendLine(tempLine);
            }

            using (var xmlStream = GenerateStreamFromString(sb.ToString()))
            {
                var xml = new XmlDocument();
                // Turning off the resolver stops external DTDs and entities from being fetched.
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
                            // Only the first eight characters are parsed as yyyyMMdd, so any time
                            // or zone suffix is ignored. A shorter value makes Substring throw.
                            transacao.Data = DateTime.ParseExact(child.InnerText.Substring(0, 8), "yyyyMMdd", new CultureInfo("en-US"), DateTimeStyles.None);
                        }

                        if (child.Name == "TRNAMT")
                        {
                            // A dot selects en-US, otherwise pt-BR: "-150,00" gives -150.00.
                            transacao.Valor = child.InnerText.Contains(".") ? decimal.Parse(child.InnerText, new CultureInfo("en-US")) : decimal.Parse(child.InnerText, new CultureInfo("pt-BR"));

                        }

                        if (child.Name == "FITID")
                        {
                            // Documento holds at most the first 50 characters of FITID.
                            transacao.Documento = System.Convert.ToString(child.InnerText.Substring(0, Math.Min(child.InnerText.Length, 50)));
                        }

                        if (child.Name == "MEMO")
                        {
                            transacao.Historico = System.Convert.ToString(child.InnerText);
                        }
                    }

                    // A STMTTRN that lacks some child leaves that DTO property unset.
                    transacoes.Add(transacao);
                }

                // When no LEDGERBAL exists, Saldo keeps its current value, which the constructor
                // sets to 0.
                var saldosXml = xml.SelectNodes("//LEDGERBAL");
                if (saldosXml.Count > 0)
                {
                    // Every LEDGERBAL is visited, so the last BALAMT in the file sets Saldo.
                    // BALAMT is parsed with en-US when it holds a dot, else with pt-BR.
                    foreach (XmlNode saldoXml in saldosXml)
                    {
                        foreach (XmlNode child in saldoXml.ChildNodes)
                        {
                            if (child.Name == "BALAMT")
                            {
                                Saldo = child.InnerText.Contains(".") ? decimal.Parse(child.InnerText, new CultureInfo("en-US")) : decimal.Parse(child.InnerText, new CultureInfo("pt-BR"));
                            }
                        }
                    }


                }
            }

            return transacoes;
        }

        private Stream GenerateStreamFromString(string s)
        {
            // The writer is flushed but not disposed, because disposing it would close the stream.
            // Rewinding lets Load read from the start.
            var stream = new MemoryStream();
            var writer = new StreamWriter(stream);
            writer.Write(s);
            writer.Flush();
            stream.Position = 0;
            return stream;
        }

    }
}
