/*
 * Manages payroll events through DTOs. Lista and Consulta read events, ordered by code or picked
 * by id, left joined with their debit and credit ledger accounts, and return DTOs. Salva copies a
 * DTO onto a stored or new event, submits it and writes the Id and TimeStamp back, and Exclui
 * deletes by id and ignores unknown ids.
 */
using System.Collections.Generic;
using System.Linq;
using Domain.dto;
using Domain.entity;

namespace BusinessObjects.dao
{
    public class EventoDeFolhaDePagamentoDAO : DAO<EventoDeFolhaDePagamento>
    {
        public List<EventoDeFolhaDePagamentoDTO> Lista()
        {
            return join(db.GetTable<EventoDeFolhaDePagamento>().OrderBy(evento => evento.Codigo));
        }

        /// <summary>
        /// Null when no payroll event has this id.
        /// </summary>
        public EventoDeFolhaDePagamentoDTO Consulta(int id)
        {
            return join(db.GetTable<EventoDeFolhaDePagamento>().Where(evento => evento.Id == id)).FirstOrDefault();
        }

        /// <summary>
        /// The DTO is not a mapped type, so its columns are copied onto the stored event (or a new
        /// one) and the new Id and TimeStamp are copied back.
        /// </summary>
        public void Salva(EventoDeFolhaDePagamentoDTO eventoDTO)
        {
            var tabela = db.GetTable<EventoDeFolhaDePagamento>();
            // For a nonzero Id, First loads the stored row so the context tracks it and the copied
            // fields are saved as changes; an Id with no row makes First throw
            // InvalidOperationException.
            EventoDeFolhaDePagamento evento = eventoDTO.Id == 0
                ? new EventoDeFolhaDePagamento()
                : tabela.First(e => e.Id == eventoDTO.Id);

            // Only these seven columns come from the DTO; the account codes and names it carries
            // are display data and are not written.
            evento.IdContaContabilADebitar = eventoDTO.IdContaContabilADebitar;
            evento.IdContaContabilACreditar = eventoDTO.IdContaContabilACreditar;
            evento.Codigo = eventoDTO.Codigo;
            evento.Nome = eventoDTO.Nome;
            evento.Tipo = eventoDTO.Tipo;
            evento.Categoria = eventoDTO.Categoria;
            evento.Situacao = eventoDTO.Situacao;

            // A loaded row keeps its nonzero Id and is already tracked, so only a new event needs
            // InsertOnSubmit.
            if (evento.Id == 0)
            {
                tabela.InsertOnSubmit(evento);
            }
            db.SubmitChanges();

            // Copying back tells the caller what was saved: a DTO that came in with Id 0 leaves
            // with the Id the event holds after SubmitChanges, and every DTO gets the current
            // TimeStamp.
            eventoDTO.Id = evento.Id;
            eventoDTO.TimeStamp = evento.TimeStamp;
        }

        public void Exclui(int id)
        {
            var tabela = db.GetTable<EventoDeFolhaDePagamento>();
            var evento = tabela.FirstOrDefault(e => e.Id == id);
            if (evento == null)
            {
                return;
            }
            tabela.DeleteOnSubmit(evento);
            db.SubmitChanges();
        }

        /// <summary>
        /// Left joins with the debit and credit ledger accounts; the rows are read as entities and
        /// copied into DTOs in memory.
        /// </summary>
        private List<EventoDeFolhaDePagamentoDTO> join(IQueryable<EventoDeFolhaDePagamento> eventos)
        {
            // Both joins compare a nullable account id with the account key cast to int?, so an
            // event without a debit or credit account still comes back.
            var query = from evento in eventos
                        join debito in db.GetTable<ContaContabil>() on evento.IdContaContabilADebitar equals (int?)debito.Id into debitos
                        from debito in debitos.DefaultIfEmpty()
                        join credito in db.GetTable<ContaContabil>() on evento.IdContaContabilACreditar equals (int?)credito.Id into creditos
                        from credito in creditos.DefaultIfEmpty()
                        select new
                        {
                            evento,
                            codigoDebito = (int?)debito.CodigoReduzido,
                            nomeDebito = debito.Nome,
                            codigoCredito = (int?)credito.CodigoReduzido,
                            nomeCredito = credito.Nome
                        };
            var lista = new List<EventoDeFolhaDePagamentoDTO>();
            foreach (var row in query)
            {
                // A missing account gives a null code, turned into 0 here, and a null name; an
                // event with only a debit account, for example, gets
                // CodigoReduzidoDaContaContabilACreditar 0.
                lista.Add(new EventoDeFolhaDePagamentoDTO
                {
                    Id = row.evento.Id,
                    TimeStamp = row.evento.TimeStamp,
                    IdContaContabilADebitar = row.evento.IdContaContabilADebitar,
                    IdContaContabilACreditar = row.evento.IdContaContabilACreditar,
                    Codigo = row.evento.Codigo,
                    Nome = row.evento.Nome,
                    Tipo = row.evento.Tipo,
                    Categoria = row.evento.Categoria,
                    Situacao = row.evento.Situacao,
                    CodigoReduzidoDaContaContabilADebitar = row.codigoDebito ?? 0,
                    NomeDaContaContabilADebitar = row.nomeDebito,
                    CodigoReduzidoDaContaContabilACreditar = row.codigoCredito ?? 0,
                    NomeDaContaContabilACreditar = row.nomeCredito
                });
            }
            return lista;
        }
    }
}
