/*
 * Builds the read models of scheduled obligations. queryObrigacoes is the shared projection: it
 * left-joins client, obligation and user onto any filtered query and stays unexecuted, so
 * montaObrigacoes and montaObrigacoesProxy decide when it runs and which shape comes back.
 * ListaObrigacoesParaNotificacaoDeClientes supplies a filter and an order, then hands its query to
 * montaObrigacoes. ListaResumos groups the table per client on its own.
 */
using System.Collections.Generic;
using System.Linq;
using Domain.bo;
using Domain.entity;
using Domain.proxy;

namespace BusinessObjects.repository
{
    public partial class ObrigacaoAgendadaRepository
    {
        /// <summary>
        /// Scheduled obligations with their client, obligation and user, in the order of the
        /// query. The client document is the CNPJ of a company or the CPF of a person.
        /// </summary>
        private IQueryable<ObrigacaoAgendadaBO> queryObrigacoes(IQueryable<ObrigacaoAgendada> obrigacoesAgendadas)
        {
            // All three joins are left joins, so a scheduled obligation keeps its row when its
            // client, obligation or user is absent. The null checks below then give null names,
            // null type and null initial day, month and year, and false for DocumentoObrigatorio.
            // No ordering is added here.
            return from agendada in obrigacoesAgendadas
                   join cliente in Db.GetTable<ClienteFornecedorEntity>() on agendada.IdCliente equals cliente.Id into clientes
                   from cliente in clientes.DefaultIfEmpty()
                   join obrigacao in Db.GetTable<Obrigacao>() on agendada.IdObrigacao equals (int?)obrigacao.Id into obrigacoes
                   from obrigacao in obrigacoes.DefaultIfEmpty()
                   join usuario in Db.GetTable<Usuario>() on agendada.IdUsuario equals (int?)usuario.Id into usuarios
                   from usuario in usuarios.DefaultIfEmpty()
                   select new ObrigacaoAgendadaBO
                   {
                       Id = agendada.Id,
                       TimeStamp = agendada.TimeStamp,
                       IdCliente = agendada.IdCliente,
                       IdObrigacao = agendada.IdObrigacao,
                       IdUsuario = agendada.IdUsuario,
                       DataAgendada = agendada.DataAgendada,
                       Nome = agendada.Nome,
                       Situacao = agendada.Situacao,
                       NumeroDocumento = agendada.NumeroDocumento,
                       DataDaUltimaAtualizacao = agendada.DataDaUltimaAtualizacao,
                       Observacao = agendada.Observacao,
                       TipoDeObrigacao = obrigacao == null ? null : obrigacao.Tipo,
                       NomeDoCliente = cliente == null ? null : cliente.Nome,
                       CnpjCpfDoCliente = cliente == null ? null : (cliente.Juridica ? cliente.Cnpj : cliente.Cpf),
                       NomeDoUsuario = usuario == null ? null : usuario.Nome,
                       DocumentoObrigatorio = obrigacao != null && obrigacao.DocumentoObrigatorio,
                       DiaInicialDaObrigacao = obrigacao == null ? (int?)null : obrigacao.Dia,
                       MesInicialDaObrigacao = obrigacao == null ? (int?)null : obrigacao.MesInicial,
                       AnoInicialDaObrigacao = obrigacao == null ? (int?)null : obrigacao.AnoInicial
                   };
        }

        /// <summary>
        /// Runs the shared query and returns full business objects. An empty input gives an empty
        /// list.
        /// </summary>
        private List<ObrigacaoAgendadaBO> montaObrigacoes(IQueryable<ObrigacaoAgendada> obrigacoesAgendadas)
        {
            return queryObrigacoes(obrigacoesAgendadas).ToList();
        }

        /// <summary>
        /// Same rows as montaObrigacoes, reduced to the list columns.
        /// </summary>
        private List<ObrigacaoAgendadaProxy> montaObrigacoesProxy(IQueryable<ObrigacaoAgendada> obrigacoesAgendadas)
        {
            // The first ToList runs the database query, and the Select after it builds the proxies
            // in memory. The proxies keep only the list columns and drop the ids of client,
            // obligation and user, the observation and the initial date parts.
            return queryObrigacoes(obrigacoesAgendadas).ToList().Select(o => new ObrigacaoAgendadaProxy
            {
                Id = o.Id,
                DataAgendada = o.DataAgendada,
                Nome = o.Nome,
                Situacao = o.Situacao,
                NumeroDocumento = o.NumeroDocumento,
                DataDaUltimaAtualizacao = o.DataDaUltimaAtualizacao,
                TipoDeObrigacao = o.TipoDeObrigacao,
                NomeDoCliente = o.NomeDoCliente,
                CnpjCpfDoCliente = o.CnpjCpfDoCliente,
                NomeDoUsuario = o.NomeDoUsuario
            }).ToList();
        }
        /// <summary>
        /// Open or in-progress scheduled obligations whose obligation is active and notifies the
        /// client before or after the due date, by date.
        /// </summary>
        public List<ObrigacaoAgendadaBO> ListaObrigacoesParaNotificacaoDeClientes()
        {
            // The inner join with Obrigacao drops scheduled obligations whose obligation is
            // missing, unlike the left join in queryObrigacoes. Only the situations "Em aberto"
            // and "Em andamento" pass, compared as exact strings. Ties on DataAgendada are ordered
            // by Id.
            IQueryable<ObrigacaoAgendada> tabelaQuery = from obrigacaoAgendada in Db.GetTable<ObrigacaoAgendada>()
                                                        join obrigacao in Db.GetTable<Obrigacao>() on obrigacaoAgendada.IdObrigacao equals (int?)obrigacao.Id
                                                        where obrigacao.Ativo && (obrigacao.AvisarCliente || obrigacao.AvisarClienteAposVencimento)
                                                              && (obrigacaoAgendada.Situacao == "Em aberto" || obrigacaoAgendada.Situacao == "Em andamento")
                                                        orderby obrigacaoAgendada.DataAgendada, obrigacaoAgendada.Id
                                                        select obrigacaoAgendada;

            // The filtered query is only composed here. It runs inside montaObrigacoes together
            // with the joins of queryObrigacoes.
            return montaObrigacoes(tabelaQuery);
        }

        /// <summary>
        /// One row per client with scheduled obligations: its name, document and the date of its
        /// last scheduled obligation, by name.
        /// </summary>
        public List<Domain.dto.ResumoDeObrigacoesAgendadasDTO> ListaResumos()
        {
            // Rows are grouped by IdCliente first, and the client is then joined to the group key
            // with an inner join. So clients without scheduled obligations give no row, and
            // neither do groups whose client row no longer exists.
            var query = from obrigacaoAgendada in Db.GetTable<ObrigacaoAgendada>()
                        group obrigacaoAgendada by obrigacaoAgendada.IdCliente into grupo
                        join cliente in Db.GetTable<ClienteFornecedorEntity>() on grupo.Key equals cliente.Id
                        orderby cliente.Nome
                        select new Domain.dto.ResumoDeObrigacoesAgendadasDTO
                        {
                            // The client document is Cnpj when the client is Juridica and Cpf
                            // otherwise.
                            IdCliente = grupo.Key,
                            NomeDoCliente = cliente.Nome,
                            CnpjCpf = cliente.Juridica ? cliente.Cnpj : cliente.Cpf,
                            DataFinal = grupo.Max(o => (System.DateTime?)o.DataAgendada)
                        };

            return query.ToList();
        }
    }
}
