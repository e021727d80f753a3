/*
 * Validates a batch of cash entries against the count and the entry and exit totals it declares.
 * It then validates each entry, including its accounting splits, whose values must add up to the
 * entry value. As in the forecast batch, a null, empty or null-containing list fails at once, and
 * all other problems go into one exception message. Two computed views, the distinct
 * ledger-account codes and the earliest day per bank account, are rebuilt on every read and kept
 * out of data-contract serialization.
 */
using System;
using System.Collections.Generic;
using System.Data.Linq;
using System.Text;
using System.ComponentModel;
using System.Linq;
using System.Runtime.Serialization;

namespace Domain.bo
{
    /// <summary>
    /// Batch of bank account entries, each carrying the accounting splits that must cover its
    /// value.
    /// </summary>
    public class LoteFinanceiro
    {
        public BindingList<Lancamento> Lancamentos { get; set; }

        public int QuantidadeDeLancamentos { get; set; }
        
        /// <summary>
        /// Compared with the sum of entries whose Natureza is exactly "ENTRADA";
        /// ValorTotalDasSaidas works the same way with "SAIDA".
        /// </summary>
        public decimal ValorTotalDasEntradas { get; set; }

        public decimal ValorTotalDasSaidas { get; set; }

        /// <summary>
        /// Rebuilt on each read and excluded from data-contract serialization, so it always
        /// reflects the current entries.
        /// </summary>
        [IgnoreDataMember]
        public List<int> CodigosDasContasContabeis
        {
            get
            {
                var codigos = new List<int>();

                if (Lancamentos == null)
                {
                    return codigos;
                }

                foreach (var lancamento in Lancamentos)
                {
                    // Entries without splits add no codes here; Lancamento.Valida is the check
                    // that reports them.
                    if (lancamento.PartidasContabeis == null) continue;

                    foreach (var partida in lancamento.PartidasContabeis)
                    {
                        codigos.Add(partida.CodigoReduzidoDaContaContabil);
                    }
                }

                // Duplicates are removed, and Distinct keeps the order of first appearance: splits
                // with codes 5, 7 and then 7, 9 give 5, 7, 9.
                return codigos.Distinct().ToList();
            }
        }

        /// <summary>
        /// Maps each bank account id to the earliest entry day in the batch, with the time of day
        /// dropped.
        /// </summary>
        [IgnoreDataMember]
        public Dictionary<int, DateTime> MenoresDatasPorContaCorrente
        {
            get
            {
                var menoresDatas = new Dictionary<int, DateTime>();

                if (Lancamentos == null)
                {
                    return menoresDatas;
                }

                // Example: two entries for account 3, on day 10 at 14:00 and on day 8 at 09:00,
                // give account 3 mapped to day 8 at midnight.
                var agrupados = from lancamento in Lancamentos
                                group lancamento by lancamento.IdContaCorrente into g
                                select new
                                {
                                    IdContaCorrente = g.Key,
                                    MenorData = g.Min(lancamento => lancamento.Data.Date)
                                };

                foreach (var item in agrupados)
                {
                    // Grouping yields one row per key, so Add never meets a duplicate key here.
                    menoresDatas.Add(item.IdContaCorrente, item.MenorData);
                }

                return menoresDatas;
            }
        }

        /// <summary>
        /// Same flow as the forecast batch: structural failures throw at once, and count, totals
        /// and per-entry errors are collected into a single exception.
        /// </summary>
        public void Valida()
        {
            var stringBuilder = new StringBuilder();

            if (Lancamentos == null || !Lancamentos.Any())
            {
                throw new Exception("Lote sem lançamentos!");
            }

            if (Lancamentos.Any(l => l == null))
            {
                throw new Exception("Lote possui um ou mais lançamentos nulos!");
            }

            if (Lancamentos.Count != QuantidadeDeLancamentos)
            {
                stringBuilder.AppendLine("Quantidade de lançamentos difere da declarada!");
            }

            // Matching is exact and case-sensitive. Example: entries of 100 ENTRADA, 30 SAIDA and
            // 20 SAIDA give entries 100 and exits 50, each compared with its declared total.
            var entradas = Lancamentos.Where(l => l.Natureza == "ENTRADA").Select(l => l.Valor).Sum();

            if (entradas != ValorTotalDasEntradas)
            {
                stringBuilder.AppendLine("Valor total das entradas difere do declarado!");
            }

            var saidas = Lancamentos.Where(l => l.Natureza == "SAIDA").Select(l => l.Valor).Sum();

            if (saidas != ValorTotalDasSaidas)
            {
                stringBuilder.AppendLine("Valor total das saídas difere do declarado!");
            }

            for (var i = 0; i < Lancamentos.Count; i++)
            {
                var lancamento = Lancamentos[i];

                try
                {
                    if (lancamento == null) continue;

                    lancamento.Valida();
                }
                catch (Exception e)
                {
                    // One-based numbering, so index 0 is reported as "Lançamento 1".
                    var campoSeq = string.Format("Lançamento {0} inválido:", (i + 1));

                    stringBuilder.AppendLine(campoSeq);

                    // The nested message already ends with a line break, so Append is enough.
                    stringBuilder.Append(e.Message);
                }
            }

            if (stringBuilder.Length > 0)
            {
                throw new Exception(stringBuilder.ToString());
            }
        }

        /// <summary>
        /// One bank account entry, either money in or money out, split over ledger accounts by
        /// PartidasContabeis.
        /// </summary>
        public class Lancamento
        {
            public int IdContaCorrente { get; set; }

            public DateTime Data { get; set; }

            public string Natureza { get; set; } // Entrada ou Saida

            public string NomeDoDepositanteOuFavorecido { get; set; }

            public string Descricao { get; set; }

            public string NumeroDoDocumento { get; set; }

            public decimal Valor { get; set; }

            public BindingList<PartidaContabil> PartidasContabeis { get; set; }

            /// <summary>
            /// These members are excluded from data-contract serialization, so they hold only
            /// values set inside the process.
            /// </summary>
            [IgnoreDataMember]
            public object Entity { get; set; }

            [IgnoreDataMember]
            public int Id { get; set; }

            [IgnoreDataMember]
            public int IdAnoAgricola { get; set; }

            [IgnoreDataMember]
            public int IdContaContabil { get; set; }

            public void Valida()
            {
                var stringBuilder = new StringBuilder();

                if (IdContaCorrente == 0)
                {
                    stringBuilder.AppendLine("- Identificador da conta corrente não informado!");
                }

                // Dates are compared by day, from one year before today up to 30 days after it.
                DateTime dataMinimaDeLancamento = DateTime.Today.AddYears(-1);

                if (Data.Date < dataMinimaDeLancamento)
                {
                    stringBuilder.AppendLine(String.Format("- Data inferior à mínima permitida ({0})!", dataMinimaDeLancamento.ToString("dd/MM/yyyy")));
                }

                DateTime dataMaximaDeLancamento = DateTime.Today.AddDays(30);

                if (Data.Date > dataMaximaDeLancamento)
                {
                    stringBuilder.AppendLine(String.Format("- Data superior à máxima permitida ({0})!", dataMaximaDeLancamento.ToString("dd/MM/yyyy")));
                }

                if (Valor == 0)
                {
                    stringBuilder.AppendLine("- Valor zero!");
                }

                if (Valor < 0)
                {
                    stringBuilder.AppendLine("- Valor negativo!");
                }

                // Description is required: null, empty and whitespace-only all fail, and the
                // trimmed length must not exceed 150.
                if (Descricao == null || Descricao.Trim().Length == 0)
                {
                    stringBuilder.AppendLine("- Descrição nula ou vazia!");
                }

                if (Descricao != null && Descricao.Trim().Length > 150)
                {
                    stringBuilder.AppendLine("- Descrição contém mais que 150 caracteres!");
                }

                if (Natureza == null)
                {
                    stringBuilder.AppendLine("- Natureza nula!");
                }

                // This check trims and ignores case, so " entrada " passes here even though the
                // batch totals count only exact "ENTRADA".
                if (Natureza != null && Natureza.Trim().ToUpper() != "ENTRADA" && Natureza.Trim().ToUpper() != "SAIDA")
                {
                    stringBuilder.AppendLine(String.Format("- Natureza desconhecida. Valores permitidos: {0} e {1}!", "ENTRADA", "SAIDA"));
                }

                // Name is required, and its trimmed length must not exceed 60.
                if (NomeDoDepositanteOuFavorecido == null || NomeDoDepositanteOuFavorecido.Trim().Length == 0)
                {
                    stringBuilder.AppendLine("- Nome do depositante ou favorecido nulo ou vazio!");
                }

                if (NomeDoDepositanteOuFavorecido != null && NomeDoDepositanteOuFavorecido.Trim().Length > 60)
                {
                    stringBuilder.AppendLine("- Nome do depositante ou favorecido contém mais que 60 caracteres!");
                }

                if (NumeroDoDocumento != null && NumeroDoDocumento.Trim().Length > 50)
                {
                    stringBuilder.AppendLine("- Número do documento contém mais que 50 caracteres!");
                }

                // Only the wording of the split messages depends on this: exact "SAIDA" gives
                // "débito", and any other value gives "crédito".
                var strDebitoOuCredito = Natureza == "SAIDA" ? "débito" : "crédito";

                if (PartidasContabeis == null)
                {
                    stringBuilder.AppendLine(String.Format("- Não contém o(s) {0}(s)!", strDebitoOuCredito));
                }
                else
                {
                    // These rules apply only when the list exists; an empty list passes the first
                    // two checks and then fails the sum unless Valor is zero.
                    if (PartidasContabeis.Any(p => p.CodigoReduzidoDaContaContabil == 0))
                    {
                        stringBuilder.AppendLine(String.Format("- Contém {0}(s) sem código da conta contábil!", strDebitoOuCredito));
                    }

                    if (PartidasContabeis.Any(p => p.Valor == 0))
                    {
                        stringBuilder.AppendLine(String.Format("- Contém {0}(s) com valor zero!", strDebitoOuCredito));
                    }

                    // Example: Valor 100 with splits 60 and 40 passes; splits 60 and 30 add the
                    // mismatch line.
                    if (PartidasContabeis.Sum(p => p.Valor) != Valor)
                    {
                        stringBuilder.AppendLine(String.Format("- Valor do(s) {0}(s) difere do valor do lançamento!", strDebitoOuCredito));
                    }
                }

                if (stringBuilder.Length > 0)
                {
                    throw new Exception(stringBuilder.ToString());
                }
            }
        }

        /// <summary>
        /// One ledger-account share of an entry. Its code is required and its value must be
        /// non-zero; the three nullable ids are optional.
        /// </summary>
        public class PartidaContabil
        {
            public int CodigoReduzidoDaContaContabil { get; set; }
            
            public int? IdUnidadeDeNegocios { get; set; }
            
            public int? IdCentroDeCustos { get; set; }
            
            public int? IdContrato { get; set; }
            
            public decimal Valor { get; set; }

            /// <summary>
            /// Excluded from data-contract serialization, like the other computed or internal ids.
            /// </summary>
            [IgnoreDataMember]
            public int IdContaContabil { get; set; }
        }
    }
}
