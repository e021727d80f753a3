/*
 * Reads, validates, deletes and generates scheduled obligations through the LINQ to SQL context Db
 * and the DAO classes. The list methods filter ObrigacaoAgendada rows, order them by scheduled
 * date and then Id, and pass the query to montaObrigacoesProxy or montaObrigacoes. Salva rejects a
 * second schedule of the same obligation for the same client in the same calendar month.
 * CriaObrigacoesAgendadas expands each active recurring obligation's client assignments into due
 * dates through calculaVencimentos and its two date helpers. It indexes existing records by Chave,
 * so only missing keys are inserted, all in one final SubmitChanges.
 */
using BusinessObjects.dao;
using Domain.bo;
using Domain.entity;
using Domain.proxy;
using TypeExtension = RENRAVO.Infra.TypeExtension;
using System;
using System.Collections.Generic;
using System.Data.Linq;
using System.Linq;

namespace BusinessObjects.repository
{
    public partial class ObrigacaoAgendadaRepository : RepositoryBase
    {
        public List<ObrigacaoAgendadaProxy> ListaObrigacoesAgendadas(DateTime dataInicial, DateTime dataFinal, int? idUsuario)
        {
            // Both date bounds are inclusive, and only the two open states are kept. A null
            // idUsuario disables the user filter, so every user's obligations are returned.
            IOrderedQueryable<ObrigacaoAgendada> tabelaQuery = Db.GetTable<ObrigacaoAgendada>().Where(o => o.DataAgendada >= dataInicial 
                && (o.Situacao == "Em aberto" || o.Situacao == "Em andamento") 
                && o.DataAgendada <= dataFinal && (idUsuario == null || o.IdUsuario == idUsuario))
                .OrderBy(o => o.DataAgendada).ThenBy(o => o.Id);

            return montaObrigacoesProxy(tabelaQuery);
        }

        public List<ObrigacaoAgendadaProxy> ListaObrigacoesAgendadas(IEnumerable<int> idsObrigacoes)
        {
            // An empty id collection yields an empty list. Ids with no matching row are silently
            // absent from the result.
            IOrderedQueryable<ObrigacaoAgendada> tabelaQuery = Db.GetTable<ObrigacaoAgendada>().Where(o => idsObrigacoes.Contains(o.Id))
                .OrderBy(o => o.DataAgendada).ThenBy(o => o.Id);

            return montaObrigacoesProxy(tabelaQuery);
        }

        public List<ObrigacaoAgendadaBO> ListaObrigacoesParaNotificacaoDeUsuarios()
        {
            // The join keys are anonymous objects. The scheduled side supplies constants Avisar =
            // true and Ativo = true, so a row matches only when its obligation is active and has
            // at least one of the two notify flags set. Rows without an obligation or a user are
            // then dropped by the Where.
            IQueryable<ObrigacaoAgendada> tabelaQuery = Db.GetTable<ObrigacaoAgendada>().Join(Db.GetTable<Obrigacao>(), obrigacaoAgendada => new { IdObrigacao = obrigacaoAgendada.IdObrigacao.Value, Avisar = true, Ativo = true }, 
                    obrigacao => new { IdObrigacao = obrigacao.Id, Avisar = (obrigacao.AvisarUsuario == true) || (obrigacao.AvisarUsuarioAposVencimento == true), Ativo = obrigacao.Ativo },
                    (obrigacaoAgendada, obrigacao) => new { obrigacaoAgendada, obrigacao }).Where(h1 => h1.obrigacaoAgendada.IdObrigacao != null && h1.obrigacaoAgendada.IdUsuario != null && 
                        ((h1.obrigacaoAgendada.Situacao == "Em aberto") || (h1.obrigacaoAgendada.Situacao == "Em andamento")))
                        .OrderBy(h1 => h1.obrigacaoAgendada.DataAgendada).ThenBy(h1 => h1.obrigacaoAgendada.Id).Select(h1 => h1.obrigacaoAgendada);

            return montaObrigacoes(tabelaQuery);
        }

        public ObrigacaoAgendada Salva(ObrigacaoAgendada obrigacaoAgendada)
        {
            // The duplicate check spans the whole month of DataAgendada. For example, day 15 of
            // month 2 gives a window from day 1 to the last day of month 2.
            DateTime dataInicial = new DateTime(obrigacaoAgendada.DataAgendada.Year, obrigacaoAgendada.DataAgendada.Month, 1);
            DateTime dataFinal = TypeExtension.MyDate.UltimoDiaDoMes(obrigacaoAgendada.DataAgendada.Month, obrigacaoAgendada.DataAgendada.Year);
            // IdObrigacao.Value throws when the obligation is unset. The record's own Id is also
            // passed to the DAO query.
            List<ObrigacaoAgendada> lista = new ObrigacaoAgendadaDAO().Lista(obrigacaoAgendada.IdCliente, obrigacaoAgendada.IdObrigacao.Value, dataInicial, dataFinal, obrigacaoAgendada.Id);

            if (lista.Any())
            {
                ObrigacaoAgendada primeiraObrigacaoAgendada = lista.First();
                // Only the first match decides the message, naming its user or noting that none is
                // assigned.
                string mensagem = (!primeiraObrigacaoAgendada.IdUsuario.HasValue) ? "Obrigação já consta na agenda, mas sem usuário designado!" : string.Format("Obrigação já consta na agenda de {0}!", primeiraObrigacaoAgendada.NomeDoUsuario);
                throw new Exception(mensagem);
            }

            // Saving runs only when no other schedule was found in the month window.
            new ObrigacaoAgendadaDAO().Salva(obrigacaoAgendada);

            return obrigacaoAgendada;
        }

        public void ExcluiObrigacao(int idObrigacao)
        {      
            ObrigacaoAgendada obrigacaoAgendada;

            try
            {
                // A missing row raises an exception inside the try. Its message has no "_FK", so
                // the catch rethrows it unchanged.
                obrigacaoAgendada = Db.GetTable<ObrigacaoAgendada>().Cast<ObrigacaoAgendada>().Where(o => o.Id == idObrigacao).FirstOrDefault();

                if (obrigacaoAgendada == null)
                {
                    throw new Exception("Obrigação inexistente!");
                }

                Db.GetTable<ObrigacaoAgendada>().DeleteOnSubmit(obrigacaoAgendada);
                Db.SubmitChanges();
            }
            catch (Exception exception)
            {
                // Foreign-key violations are recognised only by the "_FK" substring in the
                // database error message, compared case-insensitively.
                if (exception.Message.ToUpper().Contains("_FK"))
                {
                    throw new Exception("Exclusão não permitida!");
                }
                
                // A bare throw keeps the original exception and stack trace for every other error.
                throw;
            }

        }

        public void ExcluiObrigacoesAgendadas(IEnumerable<int> idsObrigacoes)
        {
            List<ObrigacaoAgendada> obrigacoesAgendada;

            try
            {
                obrigacoesAgendada = Db.GetTable<ObrigacaoAgendada>().Cast<ObrigacaoAgendada>().Where(o => idsObrigacoes.Contains(o.Id)).ToList();

                // Duplicate ids in the input also trigger this. For example, ids {5, 5} load one
                // row against a count of 2, so the method throws even though row 5 exists.
                if (obrigacoesAgendada.Count != idsObrigacoes.Count())
                {
                    throw new Exception("Uma ou mais obrigações agendadas não foram encontradas!");
                }

                // Nothing is deleted unless every id was found, and all deletions are committed by
                // one SubmitChanges.
                Db.GetTable<ObrigacaoAgendada>().DeleteAllOnSubmit(obrigacoesAgendada);
                Db.SubmitChanges();
            }
            catch (Exception exception)
            {
                if (exception.Message.ToUpper().Contains("_FK"))
                {
                    throw new Exception("Exclusão não permitida!");
                }

                throw;
            }
        }

        /// <summary>
        /// A null idsClientes processes every client assignment. Otherwise only the listed clients
        /// are scheduled.
        /// </summary>
        public void CriaObrigacoesAgendadas(DateTime dataInicial, DateTime dataFinal, List<int> idsClientes)
        {
            List<Obrigacao> obrigacoes = new ObrigacaoDAO().ListaObrigacoesRecorrentesAtivas();
            List<int> idsObrigacoes = obrigacoes.Select(obrigacao => obrigacao.Id).ToList();
            ILookup<int, ClienteObrigacao> atribuicoes = new ClienteObrigacaoDAO().Lista(idsObrigacoes).ToLookup(a => a.IdObrigacao);
            Dictionary<string, ObrigacaoAgendada> obrigacoesCriadas = new Dictionary<string, ObrigacaoAgendada>();
            // When existing records share a Chave, the first one read is kept.
            List<ObrigacaoAgendada> lista = new ObrigacaoAgendadaDAO().Lista(dataFinal);

            foreach (ObrigacaoAgendada obricacaoAgendada in lista)
            {
                if (!obrigacoesCriadas.ContainsKey(obricacaoAgendada.Chave))
                    obrigacoesCriadas.Add(obricacaoAgendada.Chave, obricacaoAgendada);
            }

            foreach (Obrigacao obrigacao in obrigacoes)
            {
                // Obligations with no client assignment produce nothing.
                if(atribuicoes.Contains(obrigacao.Id))
                {
                    IEnumerable<ClienteObrigacao> atribuicoesDaObrigacao = atribuicoes[obrigacao.Id];

                    foreach (ClienteObrigacao atribuicao in atribuicoesDaObrigacao)
                    {
                        if (idsClientes != null && !idsClientes.Contains(atribuicao.IdCliente))
                            continue;

                        List<DateTime> vencimentos = calculaVencimentos(obrigacao, atribuicao, dataInicial, dataFinal);

                        if (vencimentos.Any())
                        {
                            foreach (DateTime vencimento in vencimentos)
                            {
                                // This key must be built the same way as the Chave of existing
                                // records, or duplicates would be inserted.
                                string chave = new ObrigacaoAgendada().MontaChave(atribuicao.IdObrigacao, atribuicao.IdCliente, vencimento);

                                // An already scheduled due date is not recreated. It is flagged
                                // IsChecked and takes the assignment's current user.
                                if (obrigacoesCriadas.ContainsKey(chave))
                                {
                                    ObrigacaoAgendada obrigacaoCriada = obrigacoesCriadas[chave];
                                    obrigacaoCriada.IsChecked = true;
                                    obrigacaoCriada.IdUsuario = atribuicao.IdUsuario;
                                    continue;
                                }

                                ObrigacaoAgendada obrigacaoParaCriar = new ObrigacaoAgendada();
                                obrigacaoParaCriar.DataAgendada = vencimento;
                                obrigacaoParaCriar.DocumentoObrigatorio = obrigacao.DocumentoObrigatorio;
                                obrigacaoParaCriar.IdCliente = atribuicao.IdCliente;
                                obrigacaoParaCriar.IdObrigacao = atribuicao.IdObrigacao;
                                obrigacaoParaCriar.IdUsuario = atribuicao.IdUsuario;
                                obrigacaoParaCriar.NomeDoCliente = atribuicao.NomeDoCliente;
                                obrigacaoParaCriar.NomeDoUsuario = atribuicao.NomeDoUsuario;
                                obrigacaoParaCriar.Nome = obrigacao.Nome;
                                obrigacaoParaCriar.TipoDeObrigacao = obrigacao.Tipo;
                                obrigacaoParaCriar.Situacao = "Em aberto";
                                Db.GetTable<ObrigacaoAgendada>().InsertOnSubmit(obrigacaoParaCriar);
                            }
                        }
                    }
                }                
            }

            // Every insert queued in the loops is sent in this single call.
            Db.SubmitChanges();
        }

        private List<System.DateTime> calculaVencimentos(Obrigacao obrigacao, ClienteObrigacao atribuicao, DateTime dataInicial, DateTime dataFinal)
        {
            try
            {
                List<DateTime> datas = new List<DateTime>();
                // PrazoPorCliente switches both the starting month/year and the day to the client
                // assignment. Its nullable values throw when empty, and the catch below wraps that
                // error.
                TypeExtension.MyMonthAndYear monthYear = (obrigacao.PrazoPorCliente) ? new TypeExtension.MyMonthAndYear(atribuicao.MesInicial.Value, atribuicao.AnoInicial.Value) : new TypeExtension.MyMonthAndYear(obrigacao.MesInicial, obrigacao.AnoInicial);
                int? dia = (obrigacao.PrazoPorCliente) ? atribuicao.Dia : obrigacao.Dia;
                DateTime vencimento = (obrigacao.DiaUtil) ? calculaVencimentoDiaUtil(obrigacao, monthYear.Month, monthYear.Year) : calculaVencimentoDiaFixo(obrigacao, dia.Value, monthYear.Month, monthYear.Year);

                // Dates are generated from the starting month, not from dataInicial, stepping
                // Incremento months each time. For example, start month 1 with Incremento 3 gives
                // months 1, 4, 7 and 10 until a date passes dataFinal.
                while (vencimento <= dataFinal)
                {
                    datas.Add(vencimento);
                    monthYear.AddMonths(obrigacao.Incremento);
                    vencimento = (obrigacao.DiaUtil) ? calculaVencimentoDiaUtil(obrigacao, monthYear.Month, monthYear.Year) : calculaVencimentoDiaFixo(obrigacao, dia.Value, monthYear.Month, monthYear.Year);
                }

                // Dates generated before dataInicial are discarded only here.
                return datas.Where(v => v >= dataInicial).OrderBy(v => v).ToList();
            }
            catch (Exception exception)
            {
                // The original error is kept as the inner exception, and the message names the
                // obligation and the client.
                throw new Exception(string.Format("Não foi possível calcular os vencimentos da obrigação {0} do cliente {1}!", obrigacao.Nome, atribuicao.NomeDoCliente), exception);
            }
        }

        private DateTime calculaVencimentoDiaFixo(Obrigacao obrigacao, int diaPadrao, int mes, int ano)
        {
            int ultimoDiaDoMes = TypeExtension.MyDate.UltimoDiaDoMes(mes, ano).Day;
            // The day is clamped to the month's length. For example, day 31 in a 30-day month
            // becomes day 30.
            int dia = (diaPadrao <= ultimoDiaDoMes) ? diaPadrao : ultimoDiaDoMes;
            DateTime dataVencimento = new DateTime(ano, mes, dia);

            if (!new TypeExtension.MyDate().IsDiaUtil(dataVencimento))
            {
                // A date that is not a business day moves to the previous business day when
                // AnteciparDiasNaoUteis is set, and otherwise to the next one.
                dataVencimento = (obrigacao.AnteciparDiasNaoUteis) ? TypeExtension.MyDate.DiaUtilAnterior(dataVencimento) : TypeExtension.MyDate.ProximoDiaUtil(dataVencimento);
            }

            return dataVencimento;
        }

        private DateTime calculaVencimentoDiaUtil(Obrigacao obrigacao, int mes, int ano)
        {
            // In business-day mode, a Dia of 30 always means the last business day of the month.
            if (obrigacao.Dia == 30)
                return TypeExtension.MyDate.UltimoDiaUtilDoMes(mes, ano);

            DateTime dataVencimento = new TypeExtension.MyDate().DiaUtil(obrigacao.Dia, mes, ano);
            
            // A business-day ordinal beyond the month's business days is capped at the last
            // business day.
            if (dataVencimento > TypeExtension.MyDate.UltimoDiaUtilDoMes(mes, ano))
                dataVencimento = TypeExtension.MyDate.UltimoDiaUtilDoMes(mes, ano);

            return dataVencimento;
        }
    }
}
