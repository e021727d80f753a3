/*
 * Loads and saves scheduled obligations, filling each one with names taken from the client,
 * obligation and user tables. Consulta and both Lista overloads build a query over the scheduled
 * rows and pass it to join. join runs the query once, copies the looked-up fields into each entity
 * and returns them as a list. Salva inserts rows with Id 0 and otherwise passes them to attach
 * before submitting.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Domain.entity;

namespace BusinessObjects.dao
{
    public class ObrigacaoAgendadaDAO : DAO<ObrigacaoAgendada>
    {
        public ObrigacaoAgendada Consulta(int idObrigacaoAgendada)
        {
            // The filter by id runs before join, so join reads only rows with this id;
            // FirstOrDefault gives null when there are none.
            return join(db.GetTable<ObrigacaoAgendada>().Where(o => o.Id == idObrigacaoAgendada)).FirstOrDefault();
        }

        /// <summary>
        /// Every scheduled obligation up to the final date (inclusive, by day).
        /// </summary>
        public List<ObrigacaoAgendada> Lista(DateTime dataFinal)
        {
            // Comparing .Date on both sides drops the time of day, so a row scheduled late on the
            // final day is kept even when dataFinal carries an earlier hour.
            var query = db.GetTable<ObrigacaoAgendada>()
                .Where(o => o.DataAgendada.Date <= dataFinal.Date)
                .OrderBy(o => o.DataAgendada).ThenBy(o => o.Id);
            return join(query);
        }

        /// <summary>
        /// The obligation of a client scheduled between the two dates (inclusive, by day), leaving
        /// out the given id, so a row can be saved again without clashing with itself.
        /// </summary>
        public List<ObrigacaoAgendada> Lista(int idCliente, int idObrigacao, DateTime dataInicial, DateTime dataFinal, int idExcluido)
        {
            // All five conditions must hold; ordering by date and then by Id keeps rows scheduled
            // at the same moment in a stable order.
            var query = db.GetTable<ObrigacaoAgendada>()
                .Where(o => o.IdCliente == idCliente
                         && o.IdObrigacao == idObrigacao
                         && o.DataAgendada.Date >= dataInicial.Date
                         && o.DataAgendada.Date <= dataFinal.Date
                         && o.Id != idExcluido)
                .OrderBy(o => o.DataAgendada).ThenBy(o => o.Id);
            return join(query);
        }

        public ObrigacaoAgendada Salva(ObrigacaoAgendada obrigacaoAgendada)
        {
            if (obrigacaoAgendada.Id == 0)
            {
                db.GetTable<ObrigacaoAgendada>().InsertOnSubmit(obrigacaoAgendada);
            }
            else
            {
                attach(obrigacaoAgendada);
            }
            db.SubmitChanges();
            return obrigacaoAgendada;
        }

        /// <summary>
        /// Left joins: names of a missing client, obligation or user stay empty.
        /// </summary>
        private List<ObrigacaoAgendada> join(IQueryable<ObrigacaoAgendada> obrigacoesAgendadas)
        {
            var query = from agendada in obrigacoesAgendadas
                        join cliente in db.GetTable<ClienteFornecedorEntity>() on agendada.IdCliente equals cliente.Id into clientes
                        from cliente in clientes.DefaultIfEmpty()
                        join obrigacao in db.GetTable<Obrigacao>() on agendada.IdObrigacao equals (int?)obrigacao.Id into obrigacoes
                        from obrigacao in obrigacoes.DefaultIfEmpty()
                        join usuario in db.GetTable<Usuario>() on agendada.IdUsuario equals (int?)usuario.Id into usuarios
                        from usuario in usuarios.DefaultIfEmpty()
                        select new
                        {
                            agendada,
                            nomeDoCliente = cliente.Nome,
                            cnpj = cliente.Cnpj,
                            cpf = cliente.Cpf,
                            juridica = (bool?)cliente.Juridica,
                            tipo = obrigacao.Tipo,
                            documentoObrigatorio = (bool?)obrigacao.DocumentoObrigatorio,
                            nomeDoUsuario = usuario.Nome
                        };
            var lista = new List<ObrigacaoAgendada>();
            foreach (var row in query)
            {
                row.agendada.NomeDoCliente = row.nomeDoCliente;
                // Only a client marked juridica gets the CNPJ; a natural person or a missing
                // client (juridica null) gets the CPF, which is null for a missing client.
                row.agendada.CnpjCpfDoCliente = row.juridica == true ? row.cnpj : row.cpf;
                row.agendada.TipoDeObrigacao = row.tipo;
                // A missing obligation counts as not requiring a document.
                row.agendada.DocumentoObrigatorio = row.documentoObrigatorio ?? false;
                row.agendada.NomeDoUsuario = row.nomeDoUsuario;
                lista.Add(row.agendada);
            }
            return lista;
        }
    }
}
