/*
 * Reads and writes obligation notifications through the LINQ to SQL context Db. The three listing
 * methods filter by the date part of DataEnvio, inclusive at both ends. Two of them also split the
 * results by whether IdUsuario is null (clients) or set (users), and all three hand the unexecuted
 * query to montaNotificacoes. Salva inserts when the Id is 0 and otherwise updates an existing
 * row, while Inclui queues a batch of inserts. Both write methods go through
 * NotificacaoDeObrigacaoAdapter and end with a single SubmitChanges.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Domain.bo;
using Domain.entity;
using System.Data.Linq;
using Domain.adapter;

namespace BusinessObjects.repository
{
    public partial class NotificacaoDeObrigacaoRepository : RepositoryBase
    {        
        public List<NotificacaoDeObrigacaoBO> ListaNotificacoes(DateTime dataInicial, DateTime dataFinal)
        {
            // Only the date part of DataEnvio is compared, so a send at 23:59 on dataFinal's day
            // still matches a dataFinal of 00:00 that day.
            var q = Db.GetTable<NotificacaoDeObrigacao>().Where(notificacao => notificacao.DataEnvio.Date >= dataInicial && notificacao.DataEnvio.Date <= dataFinal);

            return montaNotificacoes(q);
        }

        public List<NotificacaoDeObrigacaoBO> ListaNotificacoesDeClientes(DateTime dataInicial, DateTime dataFinal)
        {
            var q = Db.GetTable<NotificacaoDeObrigacao>()
                .Where(notificacao => notificacao.DataEnvio.Date >= dataInicial && notificacao.DataEnvio.Date <= dataFinal && notificacao.IdUsuario == null);

            return montaNotificacoes(q);
        }

        public List<NotificacaoDeObrigacaoBO> ListaNotificacoesDeUsuarios(DateTime dataInicial, DateTime dataFinal)
        {
            var q = Db.GetTable<NotificacaoDeObrigacao>()
                .Where(notificacao => notificacao.DataEnvio.Date >= dataInicial && notificacao.DataEnvio.Date <= dataFinal && notificacao.IdUsuario != null);

            return montaNotificacoes(q);
        }

        public void Salva(NotificacaoDeObrigacaoBO notificacao)
        {
            NotificacaoDeObrigacao notificacaoDeObrigacao;

            // An Id of 0 is treated as a new record; any other value must already exist in the
            // table.
            if (notificacao.Id == 0)
            {
                notificacaoDeObrigacao = new NotificacaoDeObrigacao();
                new NotificacaoDeObrigacaoAdapter().Adapta(notificacao, notificacaoDeObrigacao);
                Db.GetTable<NotificacaoDeObrigacao>().InsertOnSubmit(notificacaoDeObrigacao);
            }
            else
            {
                // FirstOrDefault yields null when no row has this Id, which is turned into an
                // exception instead of a silent insert.
                notificacaoDeObrigacao = Db.GetTable<NotificacaoDeObrigacao>().Cast<NotificacaoDeObrigacao>().Where(n => n.Id == notificacao.Id).FirstOrDefault();
                if (notificacaoDeObrigacao == null)
                    throw new Exception("Notificação inexistente!");
                else
                    new NotificacaoDeObrigacaoAdapter().Adapta(notificacao, notificacaoDeObrigacao);
            }
            // One SubmitChanges sends either the queued insert or the changes to the tracked
            // entity.
            Db.SubmitChanges();
        }

        public void Inclui(IEnumerable<NotificacaoDeObrigacaoBO> notificacoes)
        {
            foreach (NotificacaoDeObrigacaoBO notificacao in notificacoes)
            {
                NotificacaoDeObrigacao notificacaoDeObrigacao = new NotificacaoDeObrigacao();
                new NotificacaoDeObrigacaoAdapter().Adapta(notificacao, notificacaoDeObrigacao);
                Db.GetTable<NotificacaoDeObrigacao>().InsertOnSubmit(notificacaoDeObrigacao);
            }
            // All queued inserts go out in one SubmitChanges, which LINQ to SQL runs in a
            // transaction, so a failure keeps none of them; with an empty input nothing is sent.
            Db.SubmitChanges();
        }
    }
}
