using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Data.Common;
using System.Linq;
using BusinessObjects.dataContext;
using Domain.bo;
using Domain.dto;
using Domain.entity;

namespace BusinessObjects.repository
{
    public class TransacaoRealizadaRepository : RepositoryBase
    {
        /// <summary>
        /// Each read of this property builds a new command on the working unit's connection and
        /// enlists it in that unit's transaction, so the insert commits or rolls back with it. The
        /// nine parameters are only declared here; adapta must fill them before each execution.
        /// </summary>
        private DbCommand InsertCommand
        {
            get
            {
                var db = WorkingUnit.GetDb();
                var command = db.Connection.CreateCommand();

                command.Transaction = db.Transaction;
                command.CommandText =
@"insert into TransacaoRealizada (dataEHora, tela, transacao, ip, nomeDoComputador, nomeDoUsuario, duracao, idOrigem, descricao) values (@dataEHora, @tela, @transacao, @ip, @nomeDoComputador, @nomeDoUsuario, @duracao, @idOrigem, @descricao);";

                command.AddParameter("@dataEHora");
                command.AddParameter("@tela");
                command.AddParameter("@transacao");
                command.AddParameter("@ip");
                command.AddParameter("@nomeDoComputador");
                command.AddParameter("@nomeDoUsuario");
                command.AddParameter("@duracao");
                command.AddParameter("@idOrigem");
                command.AddParameter("@descricao");

                return command;
            }
        }

        /// <summary>
        /// Groups by user, screen and transaction, so the query yields one row per distinct
        /// combination rather than one per logged transaction.
        /// </summary>
        private IQueryable<GrupoUsuarioTelaTransacao> QueryGrupos
        {
            get
            {
                var query = from t in Db.GetTable<TransacaoRealizada>()
                            group t by new
                                {
                                    t.NomeDoUsuario,
                                    t.Tela,
                                    t.Transacao
                                } into grupo
                            select new GrupoUsuarioTelaTransacao
                            {
                                NomeDoUsuario = grupo.Key.NomeDoUsuario,
                                Tela = grupo.Key.Tela,
                                Transacao = grupo.Key.Transacao
                            };

                return query;
            }
        }

        /// <summary>
        /// Flattens each row into the history DTO; the screen name is exposed as Entidade, which is
        /// the field ListaHistorico filters on for the screen.
        /// </summary>
        private IQueryable<HistoricoDeTransacoesDTO.HistoricoDTO> QueryHistorico
        {
            get
            {
                var query = from t in Db.GetTable<TransacaoRealizada>()
                            select new HistoricoDeTransacoesDTO.HistoricoDTO
                            {
                                DataEHora = t.DataEHora,
                                Duracao = t.Duracao,
                                Entidade = t.Tela,
                                IdOrigem = t.IdOrigem,
                                Ip = t.Ip,
                                NomeComputador = t.NomeDoComputador,
                                NomeUsuario = t.NomeDoUsuario,
                                Transacao = t.Transacao
                            };

                return query;
            }
        }

        /// <summary>
        /// Returns every transaction for one screen and origin id, oldest first.
        /// </summary>
        public List<TransacaoRealizada> Lista(string nomeDaTela, int idOrigem)
        {
            var transacoes = from transacao in Db.GetTable<TransacaoRealizada>()
                             where transacao.Tela == nomeDaTela && transacao.IdOrigem == idOrigem
                             orderby transacao.DataEHora
                             select transacao;

            return transacoes.ToList();
        }
        /// <summary>
        /// Like the overload above, but also keeps only rows whose transaction type is in
        /// tiposDeTransacoes; an empty collection matches nothing.
        /// </summary>
        public List<TransacaoRealizada> Lista(string nomeDaTela, int idOrigem, IEnumerable<string> tiposDeTransacoes)
        {
            var transacoes = from transacao in Db.GetTable<TransacaoRealizada>()
                             where transacao.Tela == nomeDaTela && transacao.IdOrigem == idOrigem && tiposDeTransacoes.Contains(transacao.Transacao)
                             orderby transacao.DataEHora
                             select transacao;

            return transacoes.ToList();
        }


        public FiltroTransacaoRealizadaDTO MontaFiltro()
        {
            var filtro = new FiltroTransacaoRealizadaDTO();

            filtro.Usuarios.Add("TODOS");
            filtro.Telas.Add("TODAS");
            filtro.Transacoes.Add("TODAS");

            var grupos = QueryGrupos.ToList();

            filtro.Usuarios.AddRange(grupos.Select(t => t.NomeDoUsuario).Distinct().OrderBy(n => n).ToArray());
            filtro.Telas.AddRange(grupos.Select(t => t.Tela).Distinct().OrderBy(n => n).ToArray());
            filtro.Transacoes.AddRange(grupos.Select(t => t.Transacao).Distinct().OrderBy(n => n).ToArray());

            // With both date flags set to today, the default filter shows only the current day's
            // transactions.
            filtro.DataInicial = DateTime.Today;
            filtro.DataFinal = DateTime.Today;

            filtro.HasDataInicial = true;
            filtro.HasDataFinal = true;

            filtro.Transacao = "TODAS";
            filtro.NomeUsuario = "TODOS";
            filtro.Tela = "TODAS";
            return filtro;
        }

        public HistoricoDeTransacoesDTO ListaHistorico(FiltroTransacaoRealizadaDTO filtro)
        {
            var dto = new HistoricoDeTransacoesDTO();

            var query = QueryHistorico;

            // Each criterion narrows the query only when it differs from its sentinel, so a filter
            // left at the defaults applies no user, screen or transaction restriction.
            if (filtro.NomeUsuario != "TODOS")
                query = query.Where(c => c.NomeUsuario == filtro.NomeUsuario);

            if (filtro.Tela != "TODAS")
                query = query.Where(c => c.Entidade == filtro.Tela);

            // Comparing only the date parts makes both bounds inclusive of whole days. For
            // example, DataFinal at 10:00 still keeps a row logged at 23:59 that same day.
            if (filtro.HasDataInicial)
                query = query.Where(c => c.DataEHora.Date >= filtro.DataInicial.Date);

            if (filtro.HasDataFinal)
                query = query.Where(c => c.DataEHora.Date <= filtro.DataFinal.Date);

            if (filtro.Transacao != "TODAS")
                query = query.Where(c => c.Transacao == filtro.Transacao);

            query = query.OrderBy(c => c.DataEHora);

            dto.Historicos = new BindingList<HistoricoDeTransacoesDTO.HistoricoDTO>(query.ToList());

            return dto;
        }

        /// <summary>
        /// Returns the highest Id in the table; any exception from the query is turned into 0
        /// instead of propagating.
        /// </summary>
        public int ConsultaIdDaUltimaTransacao()
        {       
            int? id;
            try
            {
                id = (from transacao in Db.GetTable<TransacaoRealizada>()
                      select transacao.Id).Max();
            }
            catch (Exception)
            {
                id = 0;
            }
            return id.Value;
        }
        /// <summary>
        /// Inserts and submits immediately through the data context, so the change is sent as soon
        /// as this returns.
        /// </summary>
        public void Salva(TransacaoRealizada transacao)
        {
            Db.GetTable<TransacaoRealizada>().InsertOnSubmit(transacao);
            Db.SubmitChanges();
        }

        public void Salva(IEnumerable<TransacaoRealizada> transacoes)
        {
            Db.GetTable<TransacaoRealizada>().InsertAllOnSubmit(transacoes);
            Db.SubmitChanges();
        }

        /// <summary>
        /// Uses the raw command, so the row joins the working unit's open transaction and nothing
        /// is committed here.
        /// </summary>
        public void Salva(TransacaoRealizadaBO transacao)
        {
            var command = InsertCommand;

            adapta(transacao, command);

            command.ExecuteNonQuery();
        }

        /// <summary>
        /// One command is reused for the whole sequence; adapta overwrites all nine parameter
        /// values before each ExecuteNonQuery, so every row is a separate insert in the same
        /// transaction.
        /// </summary>
        public void Salva(IEnumerable<TransacaoRealizadaBO> transacoes)
        {
            var command = InsertCommand;

            foreach (TransacaoRealizadaBO transacao in transacoes)
            {
                adapta(transacao, command);
                command.ExecuteNonQuery();
            }
        }

        /// <summary>
        /// Copies every business object field into the matching parameter declared by
        /// InsertCommand; the parameter names must match those in its SQL text.
        /// </summary>
        private void adapta(TransacaoRealizadaBO transacao, DbCommand command)
        {
            command.SetParameter("@dataEHora", transacao.DataEHora);
            command.SetParameter("@tela", transacao.Tela);
            command.SetParameter("@transacao", transacao.Transacao);
            command.SetParameter("@ip", transacao.Ip);
            command.SetParameter("@nomeDoComputador", transacao.NomeDoComputador);
            command.SetParameter("@nomeDoUsuario", transacao.NomeDoUsuario);
            command.SetParameter("@duracao", transacao.Duracao);
            command.SetParameter("@idOrigem", transacao.IdOrigem);
            command.SetParameter("@descricao", transacao.Descricao);

        }

        /// <summary>
        /// Private projection used only by QueryGrupos to carry the grouping key out of the query.
        /// </summary>
        private class GrupoUsuarioTelaTransacao
        {
            public string NomeDoUsuario { get; set; }
            public string Tela { get; set; }
            public string Transacao { get; set; }
        }
    }
}
