/*
 * Reads and writes material requisitions through the shared Db table context: filtered listing,
 * loading one requisition with its items, stock movements and service orders, saving, status
 * changes and deletion. Saving runs in a fixed order: the header first, then the items, then the
 * service orders only when the origin is "Ordem de Serviço". Each step calls Db.SubmitChanges on
 * its own. The header's generated Id is copied back so the later steps can use it as their foreign
 * key. Database errors whose message names a foreign-key constraint are turned into Portuguese
 * messages; any other error is rethrown unchanged.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Data.Linq;
using Domain.bo;
using Domain.dto;
using Domain.entity;
using Domain.adapter;
using Domain.proxy;
using Domain.view;

namespace BusinessObjects.repository
{
    public partial class RequisicaoDeMaterialRepository : RepositoryBase
    {
        /// <summary>
        /// Builds one query that the provider runs as a whole, then hands it to
        /// montaRequisicoesProxy. If neither FiltrarComSaldo nor FiltrarSemSaldo is set, the
        /// balance clause is false for every row, so the list comes back empty.
        /// </summary>
        public List<RequisicaoDeMaterialProxy> ListaRequisicoes(FiltroDeRequisicoesDeMateriaisDTO filtro)
        {
            IQueryable<RequisicaoDeMaterial> requisicoes;
            List<string> situacoes = filtro.Situacoes;
            var tabelaDeRequisicoes = Db.GetTable<RequisicaoDeMaterial>();
            var tabelaDeQuantidadesARetirar = Db.GetTable<ViewQuantidadeARetirarPorRequisicao>();
            // This is an inner join, so a requisition with no row in
            // ViewQuantidadeARetirarPorRequisicao is left out whatever the filter says.
            var combinacao1 = tabelaDeRequisicoes.Join(tabelaDeQuantidadesARetirar, requisicao => requisicao.Id,
                                                       quantidadeARetirar => quantidadeARetirar.IdRequisicao,
                                                       (requisicao, quantidadeARetirar) => new { requisicao, quantidadeARetirar });
            // A date bound is applied only when its flag is set. When both balance flags are set,
            // rows with any QuantidadeARetirar pass. For example, 3 passes the first clause and 0
            // passes the second.
            var combinacao2 = combinacao1.Where(par => 
                                                situacoes.Contains(par.requisicao.Situacao) && 
                                                (!filtro.FiltrarDataInicial || par.requisicao.DataDeEmissao >= filtro.DataInicial) && 
                                                (!filtro.FiltrarDataFinal || par.requisicao.DataDeEmissao <= filtro.DataFinal) &&
                                                ((filtro.FiltrarComSaldo && par.quantidadeARetirar.QuantidadeARetirar > 0) ||
                                                 (filtro.FiltrarSemSaldo && par.quantidadeARetirar.QuantidadeARetirar <= 0)));
            // The joined quantity is used only for filtering and is dropped before the result is
            // built.
            requisicoes = combinacao2.Select(par => par.requisicao);
            return montaRequisicoesProxy(requisicoes);
        }

        /// <summary>
        /// Returns null when the Id does not exist. Otherwise it fills Itens, Movimentos, Ordens
        /// and Lavouras, so callers can rely on these lists being set.
        /// </summary>
        public RequisicaoDeMaterialBO ConsultaRequisicao(int idRequisicao)
        {
            var requisicoes = from r in Db.GetTable<RequisicaoDeMaterial>().Cast<RequisicaoDeMaterial>()
                              where r.Id == idRequisicao
                              select r;
            // montaRequisicoes takes the whole query, and FirstOrDefault picks the single match.
            var requisicao = montaRequisicoes(requisicoes).FirstOrDefault();
            if (requisicao == null)
                return null;

            var itens = (from i 
                     in Db.GetTable<ItemDeRequisicaoDeMaterial>()
                    where i.IdRequisicaoDeMaterial == idRequisicao
                    orderby i.Id
                    select i);
            requisicao.Itens = montaItens(itens);

            // Movements are linked to the requisition only by the text origin
            // "RequisicaoDeMateriais" plus IdOrigem, not by a foreign key.
            var movimentos = (from m 
                          in Db.GetTable<MovimentoDeEstoque>()
                          where (m.Origem == "RequisicaoDeMateriais" && m.IdOrigem == idRequisicao)
                          select m);
            requisicao.Movimentos = montaMovimentos(movimentos);

            // A "Direta" requisition gets empty order and crop lists instead of null, and the
            // order table is not queried.
            if (requisicao.Origem == "Direta")
            {
                requisicao.Ordens = new List<RequisicaoDeMaterialBO.Ordem>();
                requisicao.Lavouras = new List<RequisicaoDeMaterialBO.Lavoura>();
                return requisicao;
            }
            // The same ordered query feeds both montaOrdens and montaLavouras, so lavouras are
            // derived from the service order rows.
            var ordens = (from o
                          in Db.GetTable<OrdemDeServicoDeRequisicaoDeMaterial>()
                          where o.IdRequisicaoDeMaterial == idRequisicao
                          orderby o.Id
                          select o);
            requisicao.Ordens = montaOrdens(ordens);
            requisicao.Lavouras = montaLavouras(ordens);

            return requisicao;
        }

        public void SalvaRequisicao(RequisicaoDeMaterialBO requisicao)
        {
            // Must run first. For a new requisition it sets requisicao.Id, which salvaItens and
            // salvaOrdens use to link and load their rows.
            salvaRequisicao(requisicao);
            salvaItens(requisicao);
            // Orders are saved only for this exact origin text. For any other origin, the stored
            // orders are left as they are.
            if (requisicao.Origem == "Ordem de Serviço")
            {
                salvaOrdens(requisicao);
            }
        }

        /// <summary>
        /// Moves any status except "Encerrada" or "Aprovada" to "Aprovada" and records the
        /// approver. A missing Id or a blocked status throws before anything is written.
        /// </summary>
        public void AprovaRequisicao(int idRequisicao, int idAprovador)
        {
            var requisicao = (from r in Db.GetTable<RequisicaoDeMaterial>().Cast<RequisicaoDeMaterial>()
                              where r.Id == idRequisicao
                              select r).FirstOrDefault();

            if (requisicao == null)
                throw new Exception("Requisição não encontrada!");

            if (requisicao.Situacao == "Encerrada")
                throw new Exception("Requisição encerrada!");

            if (requisicao.Situacao == "Aprovada")
                throw new Exception("Requisição já aprovada!");

            requisicao.IdAprovador = idAprovador;
            requisicao.Situacao = "Aprovada";
            Db.SubmitChanges();
        }

        /// <summary>
        /// Only an "Aprovada" requisition can be closed. An already closed one gets its own
        /// message, and every other status gets "ainda não aprovada".
        /// </summary>
        public void EncerraRequisicao(int idRequisicao)
        {
            var requisicao = (from r in Db.GetTable<RequisicaoDeMaterial>().Cast<RequisicaoDeMaterial>()
                              where r.Id == idRequisicao
                              select r).FirstOrDefault();

            if (requisicao == null)
                throw new Exception("Requisição não encontrada!");

            if (requisicao.Situacao == "Encerrada")
                throw new Exception("Requisição já encerrada!");

            if (requisicao.Situacao != "Aprovada")
                throw new Exception("Requisição ainda não aprovada!");

            requisicao.Situacao = "Encerrada";
            Db.SubmitChanges();
        }

        /// <summary>
        /// Reopening is allowed only from "Encerrada" and always returns the requisition to
        /// "Aprovada", not to its status before approval.
        /// </summary>
        public void ReabreRequisicao(int idRequisicao)
        {
            var requisicao = (from r in Db.GetTable<RequisicaoDeMaterial>().Cast<RequisicaoDeMaterial>()
                              where r.Id == idRequisicao
                              select r).FirstOrDefault();

            if (requisicao == null)
                throw new Exception("Requisição não encontrada!");

            if (requisicao.Situacao != "Encerrada")
                throw new Exception("Requisição não encerrada!");

            requisicao.Situacao = "Aprovada";
            Db.SubmitChanges();
        }

        /// <summary>
        /// Deletes the header row only. The database blocks the delete when dependent rows exist,
        /// and that case is reported through the catch below.
        /// </summary>
        public void ExcluiRequisicao(int idRequisicao)
        {
            try
            {
                var requisicao = (from r in Db.GetTable<RequisicaoDeMaterial>().Cast<RequisicaoDeMaterial>()
                                  where r.Id == idRequisicao
                                  select r).FirstOrDefault();

                if (requisicao == null)
                    throw new Exception(string.Format("Requisição {0} não encontrada!", idRequisicao));

                Db.GetTable<RequisicaoDeMaterial>().DeleteOnSubmit(requisicao);
                Db.SubmitChanges();
            }
            catch (Exception e)
            {
                // Any error whose upper-cased message contains "_FK" is taken as a referenced row
                // and reported as existing history. The not-found exception above does not match
                // and is rethrown as is.
                if (e.Message.ToUpper().Contains("_FK"))
                    throw new Exception("A requisição possui histórico. Exclusão não permitida!");
                throw;
            }
        }

        /// <summary>
        /// Loads the matching movements, then deletes them in one submit. An empty id list matches
        /// no rows, so nothing is deleted.
        /// </summary>
        public void ExcluiMovimentos(IEnumerable<int> idsMovimentos)
        {
            var tabela = Db.GetTable<MovimentoDeEstoque>();
            // Contains on the id list is translated into the SQL query, so filtering runs in the
            // database.
            var movimentos = tabela.Where(movimento => idsMovimentos.Contains(movimento.Id)).ToList();
            tabela.DeleteAllOnSubmit(movimentos);
            Db.SubmitChanges();
        }

        /// <summary>
        /// Returns distinct requester names from requisitions issued in the last 180 days, sorted
        /// alphabetically. Distinct and OrderBy are part of the query, so the database removes
        /// duplicates.
        /// </summary>
        public List<string> ListaNomesDeRequisitantes()
        {
            var periodoParaConsulta = new TimeSpan(180, 0, 0, 0);
            // DateTime.Today has no time part, so the window starts at midnight 180 days ago. A
            // requisition issued on that day at any hour is included.
            DateTime data = DateTime.Today.Subtract(periodoParaConsulta);
            var requisicoes = 
                Db.GetTable<RequisicaoDeMaterial>()
                .Where(requisicao => requisicao.DataDeEmissao >= data)
                .Select(requisicao => requisicao.NomeRequisitante);
            var nomes = 
                requisicoes
                .Distinct()
                .OrderBy(r => r);
            return nomes.ToList();
        }

        /// <summary>
        /// Id 0 marks a new requisition to insert; any other Id updates the stored row. After
        /// submitting, the BO is refreshed from the stored row so the caller holds the current
        /// values.
        /// </summary>
        private void salvaRequisicao(RequisicaoDeMaterialBO requisicao)
        {
            try
            {
                if (requisicao.Id == 0)
                {
                    var novaRequisicao = new RequisicaoDeMaterial();
                    new RequisicaoDeMaterialAdapter().Adapta(requisicao, novaRequisicao);
                    Db.GetTable<RequisicaoDeMaterial>().InsertOnSubmit(novaRequisicao);
                    Db.SubmitChanges();
                    // Id and TimeStamp are read only after SubmitChanges, because the entity
                    // receives them during the submit.
                    requisicao.Id = novaRequisicao.Id;
                    requisicao.TimeStamp = novaRequisicao.TimeStamp;
                }
                else
                {
                    var requisicaoASerAlterada = (from r in Db.GetTable<RequisicaoDeMaterial>().Cast<RequisicaoDeMaterial>()
                                                  where r.Id == requisicao.Id
                                                  select r).FirstOrDefault();
                    // An Id that is not 0 but is missing from the table throws instead of being
                    // inserted.
                    if (requisicaoASerAlterada == null)
                        throw new Exception(string.Format("Requisição não encontrada!"));

                    new RequisicaoDeMaterialAdapter().Adapta(requisicao, requisicaoASerAlterada);
                    Db.SubmitChanges();
                    // The new TimeStamp has to be kept on the BO, or the next save of the same
                    // object would carry the old one.
                    requisicao.TimeStamp = requisicaoASerAlterada.TimeStamp;
                }
            }
            catch (Exception e)
            {
                // Constraint names are matched against the upper-cased message, so the check works
                // whatever the letter case of the database message.
                if (e.Message.ToUpper().Contains("REQUISICAODEMATERIAL_FK01"))
                    throw new Exception("Local de armazenagem não encontrado!");
                if (e.Message.ToUpper().Contains("REQUISICAODEMATERIAL_FK02"))
                    throw new Exception("Centro de custos não encontrado!");
                if (e.Message.ToUpper().Contains("REQUISICAODEMATERIAL_FK03"))
                    throw new Exception("Usuário aprovador não encontrado!");
                if (e.Message.ToUpper().Contains("REQUISICAODEMATERIAL_FK04"))
                    throw new Exception("Ano não encontrado!");
                throw;
            }
        }

        /// <summary>
        /// Syncs the stored items with requisicao.Itens by Id. A matching Id is updated, an Id not
        /// found creates a new row, and stored rows absent from the list are deleted. Example:
        /// stored 5, 6, 7 and list 5, 0, 7 give updates to 5 and 7, one insert, and a delete of 6.
        /// </summary>
        private void salvaItens(RequisicaoDeMaterialBO requisicao)
        {
            try
            {
                var dics = (from p in Db.GetTable<ItemDeRequisicaoDeMaterial>()
                            where p.IdRequisicaoDeMaterial == requisicao.Id
                            select p).ToDictionary(i => i.Id);
                var itens = new List<ItemDeRequisicaoDeMaterial>();
                ItemDeRequisicaoDeMaterial item;
                foreach (var itemDa in requisicao.Itens)
                {
                    // Removing the match means whatever is left in dics at the end is exactly the
                    // rows to delete. A repeated Id in the list matches only once, so its second
                    // entry becomes a new row.
                    if (dics.ContainsKey(itemDa.Id))
                    {
                        item = dics[itemDa.Id];
                        dics.Remove(itemDa.Id);
                    }
                    else
                    {
                        // The row is registered for insert before Adapta fills it. All changes are
                        // sent together in the single SubmitChanges below.
                        item = new ItemDeRequisicaoDeMaterial();
                        Db.GetTable<ItemDeRequisicaoDeMaterial>().InsertOnSubmit(item);
                    }
                    new RequisicaoDeMaterialAdapter().Adapta(requisicao.Id, itemDa, item);
                    itens.Add(item);
                }
                // Leftover rows are deleted in the same submit as the inserts and updates.
                if (dics.Any())
                {
                    var itemsASeremExcluidos = dics.Values;
                    Db.GetTable<ItemDeRequisicaoDeMaterial>().DeleteAllOnSubmit(itemsASeremExcluidos);
                }
                Db.SubmitChanges();
                // The entities were added to itens in the same order as requisicao.Itens, so index
                // i pairs each BO item with its entity. This copies back generated Ids and new
                // TimeStamps.
                for (int i = 0; i < requisicao.Itens.Count; i++)
                {
                    requisicao.Itens[i].Id = itens[i].Id;
                    requisicao.Itens[i].TimeStamp = itens[i].TimeStamp;
                }
            }
            catch (Exception e)
            {
                if (e.Message.ToUpper().Contains("ITEMDEREQUISICAODEMATERIAL_FK01"))
                    throw new Exception("Requisicaoção não encontrada!");
                if (e.Message.ToUpper().Contains("ITEMDEREQUISICAODEMATERIAL_FK02"))
                    throw new Exception("Item de estoque não encontrado!");
                if (e.Message.ToUpper().Contains("ITEMDEREQUISICAODEMATERIAL_FK03"))
                    throw new Exception("Unidade de medida não encontrada!");
                if (e.Message.ToUpper().Contains("ITEMDEREQUISICAODEMATERIAL_FK04"))
                    throw new Exception("Item de imobilizado não encontrado!");
                if (e.Message.ToUpper().Contains("ITEMDEREQUISICAODEMATERIAL_FK05"))
                    throw new Exception("Conta contábil não encontrada!");
                throw;
            }
        }

        /// <summary>
        /// Follows the same sync pattern as salvaItens, for the service orders linked to the
        /// requisition.
        /// </summary>
        private void salvaOrdens(RequisicaoDeMaterialBO requisicao)
        {
            try
            {
                var dics = (from p in Db.GetTable<OrdemDeServicoDeRequisicaoDeMaterial>()
                            where p.IdRequisicaoDeMaterial == requisicao.Id
                            select p).ToDictionary(i => i.Id);
                var ordens = new List<OrdemDeServicoDeRequisicaoDeMaterial>();
                OrdemDeServicoDeRequisicaoDeMaterial ordem;
                foreach (var ordemDa in requisicao.Ordens)
                {
                    if (dics.ContainsKey(ordemDa.Id))
                    {
                        ordem = dics[ordemDa.Id];
                        dics.Remove(ordemDa.Id);
                    }
                    else
                    {
                        ordem = new OrdemDeServicoDeRequisicaoDeMaterial();
                        Db.GetTable<OrdemDeServicoDeRequisicaoDeMaterial>().InsertOnSubmit(ordem);
                    }
                    new RequisicaoDeMaterialAdapter().Adapta(requisicao.Id, ordemDa, ordem);
                    ordens.Add(ordem);
                }
                if (dics.Any())
                {
                    var ordensASeremExcluidas = dics.Values;
                    Db.GetTable<OrdemDeServicoDeRequisicaoDeMaterial>().DeleteAllOnSubmit(ordensASeremExcluidas);
                }
                // Ids and TimeStamps are read only after this submit, then copied back by index in
                // the same order as requisicao.Ordens.
                Db.SubmitChanges();
                for (int i = 0; i < requisicao.Ordens.Count; i++)
                {
                    requisicao.Ordens[i].Id = ordens[i].Id;
                    requisicao.Ordens[i].TimeStamp = ordens[i].TimeStamp;
                }
            }
            catch (Exception e)
            {
                // Only these two constraints get their own message; every other error keeps its
                // original exception.
                if (e.Message.ToUpper().Contains("ORDEMDESERVICODEREQUISICAODEMATERIAL_FK01"))
                    throw new Exception("Requisicaoção não encontrada!");
                if (e.Message.ToUpper().Contains("ORDEMDESERVICODEREQUISICAODEMATERIAL_FK02"))
                    throw new Exception("Ordem de serviço não encontrado!");
                throw;
            }
        }
    }
}
