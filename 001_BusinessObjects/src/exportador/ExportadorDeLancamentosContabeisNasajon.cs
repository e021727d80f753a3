/*
 * Builds a fixed-width accounting export. It gathers a company's ledger entries in the requested
 * date range that come from financial movements, title receipts, or cash or settlement advances,
 * then attaches their parts. It keeps only entries that touch the chosen accounts and renders each
 * as one or more text lines into exportacao.Lancamentos. Exporta loads the account-mapping flag
 * into a field that both line builders read, so they depend on Exporta having set it first. Each
 * line builder increments exportacao.NumeroDeLancamentos, while Exporta adds each written entry's
 * value to ValorTotal once.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Domain.entity;
using RENRAVO.Infra.TypeExtension;
using BusinessObjects.dataContext;
using BusinessObjects.repository;
using BusinessObjects.dao;

namespace BusinessObjects.exportador
{
    public class ExportadorDeLancamentosContabeisNasajon
    {
        /// <summary>
        /// Set on each Exporta call from a system parameter; when true, lines print the destination
        /// account classification instead of the part's own classification.
        /// </summary>
        bool utilizarMapeamentoDeContas;

        /// <summary>
        /// Resets the export's line list and totals before refilling them, and returns the same
        /// object it received.
        /// </summary>
        public ExportacaoContabil Exporta(ExportacaoContabil exportacao)
        {
            var db = WorkingUnit.GetDb();
            exportacao.Lancamentos = new List<string>();
            exportacao.NumeroDeLancamentos = 0;
            exportacao.ValorTotal = 0;

            utilizarMapeamentoDeContas = new ParametroDeSistemaRepository().ValorDeParametroAsBool("MAPEAR_CONTAS_CONTABEIS_PARA_EXPORTACAO");

            // Selects entries from financial movements or title receipts for the company, with
            // both ends of the date range inclusive.
            var lancamentosQuery = db.LancamentosContabeis
                .Where(lancamento => lancamento.IdEmpresa == exportacao.IdEmpresa
                    && lancamento.DataReferencia >= exportacao.DataInicial
                    && lancamento.DataReferencia <= exportacao.DataFinal
                    && (
                        lancamento.Origem == "MovimentacaoFinanceira"
                        || lancamento.Origem == "RecebimentoDeTitulo"
                    )
                );

            // Advance entries are included only when the joined advance has type Baixa or
            // Dinheiro.
            var lancamentosQueryAdiantamentos =
                from lancamento in db.LancamentosContabeis
                join adiantamento in db.GetTable<Adiantamento>() on lancamento.IdOrigem equals adiantamento.Id
                where
                    lancamento.IdEmpresa == exportacao.IdEmpresa
                    && lancamento.DataReferencia >= exportacao.DataInicial
                    && lancamento.DataReferencia <= exportacao.DataFinal
                    && lancamento.Origem == "Adiantamento"
                    && (
                        adiantamento.Tipo == "Baixa"
                        || adiantamento.Tipo == "Dinheiro"
                    )
                select lancamento;

            // Union drops entries found by both queries, and sorting by reference date gives the
            // output its chronological order.
            var lancamentos = 
                    lancamentosQuery
                    .Union(lancamentosQueryAdiantamentos)
                    .OrderBy(l => l.DataReferencia)
                    .ToList();

            // Parts for all entries are loaded in one call and grouped by entry id, so the loop
            // below looks them up instead of querying once per entry.
            var idsLancamentos = (from l in lancamentos select l.Id).ToList();
            var partidas = new PartidaContabilDAO().Lista(idsLancamentos);
            var lookup = partidas.ToLookup(partida => partida.IdLancamento);

            foreach (LancamentoContabil lancamento in lancamentos)
            {
                List<PartidaContabil> partidasDoLancamento = lookup[lancamento.Id].ToList();
                // An entry qualifies if at least one of its parts posts to a requested account;
                // all of its parts are then kept, not only the matching ones.
                IEnumerable<PartidaContabil> pertencemAContasDestino = from p in partidasDoLancamento where exportacao.IdsContasContabeis.Contains(p.IdContaContabil) select p;
                if (pertencemAContasDestino.Any())
                {
                    // With mapping on, an entry is skipped, and its Partidas are not assigned
                    // here, when any of its parts lacks a destination classification.
                    if (utilizarMapeamentoDeContas)
                    {
                        var contasNaoMapeadas = partidasDoLancamento.Where(p => String.IsNullOrEmpty(p.ClassificacaoDaContaContabilDeDestino));
                        if (contasNaoMapeadas.Any())
                            continue;
                    }

                    lancamento.Partidas = partidasDoLancamento;
                }
            }

            // Keeps only entries whose Partidas list holds at least one part.
            lancamentos = (from l in lancamentos where l.Partidas.Any() select l).ToList();

            foreach (LancamentoContabil lancamento in lancamentos)
            {
                // Forecast entries and the two apportionment origins are never written or added to
                // the total.
                if (lancamento.IsPrevisao)
                    continue;
                if (lancamento.Origem == "Rateio")
                    continue;
                if (lancamento.Origem == "RateioPorCapacidade")
                    continue;

                exportacao.ValorTotal += lancamento.Valor;
                // A two-part entry becomes one line carrying both the debit and credit accounts;
                // any other count writes one line per part, each with that part's own value.
                if (lancamento.Partidas.Count == 2)
                    exportacao.Lancamentos.Add(montaPartidaDobrada(lancamento, exportacao));
                else
                {
                    foreach (PartidaContabil partida in lancamento.Partidas)
                        exportacao.Lancamentos.Add(montaPartidaSimples(lancamento, partida, exportacao));
                }
            }

            return exportacao;
        }

        /// <summary>
        /// Writes one record for a two-part entry: a 4-character ddMM date, a 16-character debit
        /// account, a 16-character credit account, 10 blanks, a 50-character history, a
        /// 14-character value and a trailing "0", for 111 characters in all.
        /// </summary>
        private string montaPartidaDobrada(LancamentoContabil lancamento, ExportacaoContabil exportacao)
        {
            exportacao.NumeroDeLancamentos++;
            //## HISTORICO ##
            var historico = lancamento.Historico.Split(50);

            // If the first part is DEBITO it is the debit side, otherwise the second part is; the
            // credit side is chosen the same way by checking for CREDITO.
            PartidaContabil partidaOriginDebit = lancamento.Partidas[0].Natureza == "DEBITO" ? lancamento.Partidas[0] : lancamento.Partidas[1];
            PartidaContabil partidaOriginCredit = lancamento.Partidas[0].Natureza == "CREDITO" ? lancamento.Partidas[0] : lancamento.Partidas[1];

            string item1 = lancamento.DataReferencia.ToString("ddMM");
            string item2 = utilizarMapeamentoDeContas ? partidaOriginDebit.ClassificacaoDaContaContabilDeDestino.Replace(".", "").PadLeft(16) : partidaOriginDebit.ClassificacaoDaContaContabil.Replace(".", "").PadLeft(16);
            string item3 = utilizarMapeamentoDeContas ? partidaOriginCredit.ClassificacaoDaContaContabilDeDestino.Replace(".", "").PadLeft(16) : partidaOriginCredit.ClassificacaoDaContaContabil.Replace(".", "").PadLeft(16);
            string item4 = new string(' ', 10);
            // Formats the value with two decimals, padded left to 14 characters; for example,
            // 1234.5 becomes 1234.50 after 7 spaces, using the current culture's decimal
            // separator.
            string item5 = lancamento.Valor.ToString("0.00").PadLeft(14);

            var strbLinha = new StringBuilder();

            strbLinha.Append(item1);
            strbLinha.Append(item2);
            strbLinha.Append(item3);
            strbLinha.Append(item4);
            strbLinha.Append(historico.ElementAt(0).PadRight(50));
            strbLinha.Append(item5);
            strbLinha.Append("0");

            // Each further history piece goes on a continuation line of 46 blanks plus 65
            // characters, which gives 111 characters and matches the main record width; pieces
            // after the third are not written.
            if (historico.Count() > 1)
            {
                strbLinha.Append("\r\n");
                strbLinha.Append(new string(' ', 46));
                strbLinha.Append(historico.ElementAt(1).PadRight(65));
            }
            if (historico.Count() > 2)
            {
                strbLinha.Append("\r\n");
                strbLinha.Append(new string(' ', 46));
                strbLinha.Append(historico.ElementAt(2).PadRight(65));
            }

            string result = strbLinha.ToString();
            return result;
        }

        /// <summary>
        /// Writes one record for a single part, using the two-part layout but with the part's own
        /// value.
        /// </summary>
        private string montaPartidaSimples(LancamentoContabil lancamento, PartidaContabil partida, ExportacaoContabil exportacao)
        {
            exportacao.NumeroDeLancamentos++;

            var historico = lancamento.Historico.Split(50);

            string item1 = lancamento.DataReferencia.ToString("ddMM");
            string item2 = utilizarMapeamentoDeContas ? partida.ClassificacaoDaContaContabilDeDestino.Replace(".", "").PadLeft(16) : partida.ClassificacaoDaContaContabil.Replace(".", "").PadLeft(16);
            // The account fills only the column that matches the part's nature and the other
            // column stays blank; a part that is neither DEBITO nor CREDITO leaves both columns
            // blank.
            string item3 = partida.Natureza == "DEBITO" ? item2 : new string(' ', 16);
            string item4 = partida.Natureza == "CREDITO" ? item2 : new string(' ', 16);
            string item5 = new string(' ', 10);
            string item6 = partida.Valor.ToString("0.00").PadLeft(14);

            var strbLinha = new StringBuilder();

            strbLinha.Append(item1);
            strbLinha.Append(item3);
            strbLinha.Append(item4);
            strbLinha.Append(item5);
            strbLinha.Append(historico.ElementAt(0).PadRight(50));
            strbLinha.Append(item6);
            strbLinha.Append("0");

            if (historico.Count() > 1)
            {
                strbLinha.Append("\r\n");
                strbLinha.Append(new string(' ', 46));
                strbLinha.Append(historico.ElementAt(1).PadRight(65));
            }
            if (historico.Count() > 2)
            {
                strbLinha.Append("\r\n");
                strbLinha.Append(new string(' ', 46));
                strbLinha.Append(historico.ElementAt(2).PadRight(65));
            }

            string result = strbLinha.ToString();
            return result;
        }
    }

}
