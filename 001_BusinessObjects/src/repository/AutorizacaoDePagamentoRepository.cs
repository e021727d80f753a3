/*
 * Builds a year, month and day tree from the distinct reference dates of payment authorizations.
 * It also saves an authorization with its items, and deletes, authorizes or revokes authorizations
 * by Id. Saving runs in two steps: the header is inserted or updated first, so a new authorization
 * has its Id before its items are matched, inserted or deleted under that Id. Foreign-key failures
 * on either step are turned into readable messages, and other errors pass through unchanged.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Domain.entity;
using Domain.bo;
using System.Transactions;
using Domain.adapter;
using System.Linq.Expressions;
using Domain.dto;

namespace BusinessObjects.repository
{
    public partial class AutorizacaoDePagamentoRepository : RepositoryBase
    {
        /// <summary>
        /// Each distinct date becomes one day leaf. For example, two authorizations on the same day
        /// give a single day node, and a year with dates in two months gets one year node with two
        /// month children.
        /// </summary>
        public AutorizacoesDePagamentoTree CarregaArvoreDeDatas()
        {
            AutorizacoesDePagamentoTree tree = new AutorizacoesDePagamentoTree();

            tree.RootNode = new AutorizacoesDePagamentoTree.Node();
            tree.RootNode.Nodes = new List<AutorizacoesDePagamentoTree.Node>();

            // Grouping on year, month and day removes duplicate dates, so only the date parts
            // leave the query, not whole rows.
            var autorizacoes = Db.GetTable<AutorizacaoDePagamentoEntity>()
                .Select(autorizacao => new { Ano = autorizacao.DataDeReferencia.Year, Mes = autorizacao.DataDeReferencia.Month, Dia = autorizacao.DataDeReferencia.Day })
                .GroupBy(grupo => new { Ano = grupo.Ano, Mes = grupo.Mes, Dia = grupo.Dia })
                .Select(grupo => new { Ano = grupo.Key.Ano, Mes = grupo.Key.Mes, Dia = grupo.Key.Dia })
                .OrderBy(grupo => grupo.Ano).ThenBy(grupo => grupo.Mes).ThenBy(grupo => grupo.Dia).ToList();

            AutorizacoesDePagamentoTree.Node nodeAno = null;
            AutorizacoesDePagamentoTree.Node nodeMes = null;

            foreach (var autorizacao in autorizacoes)
            {
                // Only the previous year and month nodes are compared, so the rows must arrive
                // ordered by date. The query orders them by year, month and day for this reason.
                if (nodeAno == null || autorizacao.Ano != nodeAno.Id)
                {
                    nodeAno = new AutorizacoesDePagamentoTree.Node(autorizacao.Ano);
                    tree.RootNode.Nodes.Add(nodeAno);

                    // Clearing the month node on a new year matters when the same month number
                    // repeats across years. Say month 12 of one year is followed by month 12 of
                    // the next: without this reset, the month comparison would match and the day
                    // would land under the old year.
                    nodeMes = null;
                }

                if (nodeMes == null || autorizacao.Mes != nodeMes.Id)
                {
                    nodeMes = new AutorizacoesDePagamentoTree.Node(autorizacao.Mes);
                    nodeAno.Nodes.Add(nodeMes);
                }

                // Every row adds a new day node, because grouping already made each day unique
                // within its month.
                AutorizacoesDePagamentoTree.Node nodeDia = new AutorizacoesDePagamentoTree.Node(autorizacao.Dia);
                nodeMes.Nodes.Add(nodeDia);
            }


            return tree;
        }
        /// <summary>
        /// The header must be saved first. For a new authorization, salvaItens needs the generated
        /// Id, both to load existing items and to link the items it saves.
        /// </summary>
        public void SalvaAutorizacao(AutorizacaoDePagamentoBO autorizacao)
        {
            salvaAutorizacao(autorizacao);

            salvaItens(autorizacao);
        }
        public void ExcluiAutorizacoes(IEnumerable<int> idsAutorizacoes)
        {
            // Ids that match no row are ignored, and an empty list deletes nothing.
            var autorizacoes = Db.GetTable<AutorizacaoDePagamentoEntity>().Where(a => idsAutorizacoes.Contains(a.Id)).ToList();

            Db.GetTable<AutorizacaoDePagamentoEntity>().DeleteAllOnSubmit(autorizacoes);

            Db.SubmitChanges();
        }
        public void AutorizaPagamentos(IEnumerable<int> idsAutorizacoes)
        {
            var autorizacoes = Db.GetTable<AutorizacaoDePagamentoEntity>().Where(a => idsAutorizacoes.Contains(a.Id)).ToList();

            // Flags are changed on the loaded entities, and a single SubmitChanges writes them
            // all. DesautorizaPagamentos works the same way with false.
            foreach (AutorizacaoDePagamentoEntity autorizacao in autorizacoes)
                autorizacao.PagamentoAutorizado = true;

            Db.SubmitChanges();
        }
        public void DesautorizaPagamentos(IEnumerable<int> idsAutorizacoes)
        {
            var autorizacoes = Db.GetTable<AutorizacaoDePagamentoEntity>().Where(a => idsAutorizacoes.Contains(a.Id)).ToList();

            foreach (AutorizacaoDePagamentoEntity autorizacao in autorizacoes)
                autorizacao.PagamentoAutorizado = false;

            Db.SubmitChanges();
        }

        private void salvaAutorizacao(AutorizacaoDePagamentoBO autorizacao)
        {
            try
            {
                // Id 0 marks a new authorization to insert. Any other Id loads the stored row and
                // overwrites it through the adapter.
                if (autorizacao.Id == 0)
                {
                    AutorizacaoDePagamentoEntity autorizacaoDB = new AutorizacaoDePagamentoEntity();
                    new AutorizacaoDePagamentoAdapter().Adapta(autorizacao, autorizacaoDB);
                    Db.GetTable<AutorizacaoDePagamentoEntity>().InsertOnSubmit(autorizacaoDB);

                    Db.SubmitChanges();

                    autorizacao.Id = autorizacaoDB.Id;
                    autorizacao.TimeStamp = autorizacaoDB.TimeStamp;
                }
                else
                {
                    AutorizacaoDePagamentoEntity autorizacaoDB = Db.GetTable<AutorizacaoDePagamentoEntity>().Cast<AutorizacaoDePagamentoEntity>().Where(a => a.Id == autorizacao.Id).FirstOrDefault();

                    // A nonzero Id with no stored row throws here. This message contains no
                    // constraint name, so the catch below rethrows it as is.
                    if (autorizacaoDB == null)
                        throw new Exception(string.Format("Autorização não encontrada!"));

                    new AutorizacaoDePagamentoAdapter().Adapta(autorizacao, autorizacaoDB);
                    Db.SubmitChanges();

                    // TimeStamp is copied back after the update so the caller's object holds the
                    // value from this save.
                    autorizacao.TimeStamp = autorizacaoDB.TimeStamp;
                }
            }
            catch (Exception Ex)
            {
                // Only the first foreign key of the authorization is mapped to a message.
                // Everything else is rethrown.
                if (Ex.Message.ToUpper().Contains("AUTORIZACAODEPAGAMENTO_FK01"))
                    throw new Exception("Conta corrente não encontrada!");
                else
                    throw;
            }
        }
        private void salvaItens(AutorizacaoDePagamentoBO autorizacao)
        {
            try
            {
                // Stored items are keyed by Id, and each matched one is removed below. Whatever is
                // left after the loop is no longer in the business object and gets deleted.
                Dictionary<int, ItemDeAutorizacaoDePagamentoEntity> itensDB = Db.GetTable<ItemDeAutorizacaoDePagamentoEntity>().Where(i => i.IdAutorizacao == autorizacao.Id).ToDictionary(i => i.Id);

                List<ItemDeAutorizacaoDePagamentoEntity> itemsDb = new List<ItemDeAutorizacaoDePagamentoEntity>();

                foreach (AutorizacaoDePagamentoBO.Item item in autorizacao.Itens)
                {
                    ItemDeAutorizacaoDePagamentoEntity itemDB;

                    // An item whose Id is 0, or not among this authorization's stored items, is
                    // inserted as new.
                    if (itensDB.ContainsKey(item.Id))
                    {
                        itemDB = itensDB[item.Id];
                        itensDB.Remove(item.Id);
                    }
                    else
                    {
                        itemDB = new ItemDeAutorizacaoDePagamentoEntity();
                        Db.GetTable<ItemDeAutorizacaoDePagamentoEntity>().InsertOnSubmit(itemDB);
                    }

                    // The authorization Id passed here links each item, new or existing, to its
                    // header.
                    new AutorizacaoDePagamentoAdapter().Adapta(item, itemDB, autorizacao.Id);
                    // itemsDb is filled in the same order as autorizacao.Itens, so index i refers
                    // to the same item in both lists after submit.
                    itemsDb.Add(itemDB);
                }

                if (itensDB.Any())
                    Db.GetTable<ItemDeAutorizacaoDePagamentoEntity>().DeleteAllOnSubmit(itensDB.Values);

                Db.SubmitChanges();

                // Generated Ids are copied back by position. For example, items [existing 7, new]
                // end up with Ids [7, the newly generated Id].
                for (int i = 0; i < autorizacao.Itens.Count; i++)
                    autorizacao.Itens[i].Id = itemsDb[i].Id;
            }
            catch (Exception Ex)
            {
                // Both foreign keys of the item table are mapped, to a missing authorization and a
                // missing payable. Other errors are rethrown.
                if (Ex.Message.ToUpper().Contains("ITEMDEAUTORIZACAODEPAGAMENTO_FK01"))
                    throw new Exception("Autorização inexistente!");
                else if (Ex.Message.ToUpper().Contains("ITEMDEAUTORIZACAODEPAGAMENTO_FK02"))
                    throw new Exception("Conta a pagar inexistente!");
                else
                    throw;
            }
        }
    }
}
