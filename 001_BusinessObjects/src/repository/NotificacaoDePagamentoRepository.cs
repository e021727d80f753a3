/*
 * Inserts a batch of payment notifications with a single submit. It then copies each row's
 * generated Id and TimeStamp back to the business object it came from. Known foreign key failures
 * are turned into user-facing messages.
 */
using System;
using System.Collections.Generic;
using System.Data.Linq;
using System.Linq;
using System.Linq.Expressions;
using Domain.adapter;
using Domain.bo;
using Domain.entity;
using Domain.interfaces;
using RENRAVO.Infra.TypeExtension;

namespace BusinessObjects.repository
{
    public class NotificacaoDePagamentoRepository : RepositoryBase
    {
        public void Inclui(IEnumerable<NotificacaoDePagamentoBO> notificacoes)
        {
            try
            {
                var adapter = new NotificacaoDePagamentoAdapter();
                var tabela = Db.GetTable<NotificacaoDePagamentoEntity>();
                // The database fills Id and TimeStamp only at submit, so each business object is
                // paired with its entity to copy those values back afterwards.
                var pares = new List<Par>();
                foreach (var notificacao in notificacoes)
                {
                    var entidade = new NotificacaoDePagamentoEntity();
                    adapter.Adapta(notificacao, entidade);
                    tabela.InsertOnSubmit(entidade);
                    pares.Add(new Par(notificacao, entidade));
                }
                // One submit covers the whole batch, so if it throws, no business object receives
                // an Id.
                Db.SubmitChanges();
                foreach (var par in pares)
                {
                    (par.Objeto1 as NotificacaoDePagamentoBO).Id = (par.Objeto2 as NotificacaoDePagamentoEntity).Id;
                    (par.Objeto1 as NotificacaoDePagamentoBO).TimeStamp = (par.Objeto2 as NotificacaoDePagamentoEntity).TimeStamp;
                }
            }
            catch (Exception ex)
            {
                // The match ignores case because the message is upper-cased first. Any other
                // failure is rethrown by the bare throw below with its original stack.
                if (ex.Message.ToUpper().Contains("NOTIFICACAODEPAGAMENTO_FK01")) throw new Exception("Empresa não cadastrada!");
                if (ex.Message.ToUpper().Contains("NOTIFICACAODEPAGAMENTO_FK02")) throw new Exception("Fornecedor não cadastrado!");
                throw;
            }
        }
    }
}
