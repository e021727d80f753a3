/*
 * Reads a QIF bank statement line by line and turns its records into LancamentoBancarioDTO
 * objects. A D line opens a new record and sets its date, T, N, P and M lines fill the amount,
 * document and description of that current record, and a line holding only ^ appends the record to
 * the list. The list is an instance field, so a second Parse on the same object appends to the
 * list returned before.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Domain.dto;

namespace SelleZa.financeiro
{
    public class QIFParser
    {
        private readonly string enderecoArquivo;

        private readonly List<LancamentoBancarioDTO> transacoes = new List<LancamentoBancarioDTO>();

        public QIFParser(string enderecoArquivo)
        {
            this.enderecoArquivo = enderecoArquivo;
        }

        public decimal Saldo { get; set; }

        public List<LancamentoBancarioDTO> Parse()
        {
            // Stays null until the first D line, so T, N, P and M lines that come before any D
            // line have no record to write to.
            LancamentoBancarioDTO transacao = null;

            using (var leitor = new StreamReader(enderecoArquivo))
            {
                string linha;
                while ((linha = leitor.ReadLine()) != null)
                {
                    linha = linha.Trim();
                    if (!string.IsNullOrEmpty(linha))
                    {
                        if (linha.StartsWith("D"))
                        {
                            transacao = new LancamentoBancarioDTO();
                            var data = (linha.Substring(1, linha.Length - 1));
                            // The apostrophe becomes a slash, so "D25/12'23" and "D25/12/23" are
                            // both read as dd/MM/yy, while a value with no slash, such as
                            // "12252023", is read as MMddyyyy.
                            data = data.Replace("'", "/");
                            transacao.Data = data.Contains("/") ? DateTime.ParseExact(data, "dd/MM/yy", new System.Globalization.CultureInfo("pt-BR"), System.Globalization.DateTimeStyles.None) : DateTime.ParseExact(data, "MMddyyyy", new System.Globalization.CultureInfo("en-US"), System.Globalization.DateTimeStyles.None);
                        }
                        else if (linha.StartsWith("T"))
                        {
                            // Example: "T-1.234,56" gives "-1.234,56". Its last dot comes before
                            // its last comma, so pt-BR parses it as -1234.56.
                            string valor = (linha.Substring(1, linha.Length - 1));
                            // A dot after the last comma selects en-US parsing, and otherwise
                            // pt-BR reads a comma as the decimal mark.
                            transacao.Valor = valor.LastIndexOf('.') > valor.LastIndexOf(',') ? decimal.Parse(valor, new System.Globalization.CultureInfo("en-US")) : decimal.Parse(valor, new System.Globalization.CultureInfo("pt-BR"));

                        }
                        else if (linha.StartsWith("N"))
                        {
                            transacao.Documento = linha.Substring(1, linha.Length - 1);
                        }
                        else if (linha.StartsWith("P") || linha.StartsWith("M"))
                        {
                            // P and M write the same field, so when a record has both, the later
                            // line wins.
                            transacao.Historico = linha.Substring(1, linha.Length - 1);
                        }
                        else if (linha == "^" && transacao != null)
                        {
                            transacoes.Add(transacao);
                        }
                    }
                }
            }

            return transacoes;
        }

    }
}
