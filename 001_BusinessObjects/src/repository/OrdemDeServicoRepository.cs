/*
 * Reads and writes service orders together with their field (lavoura) and input (insumo) lines
 * through the Db data context, whose changes are written by SubmitChanges. Reads start from the
 * QueryOrdensProxy, QueryOrdensBO, QueryLavourasBO and QueryInsumosBO queries. Child lines are
 * then attached in memory through lookups keyed by order id. Saving writes the order header first
 * and then reconciles the lavoura and insumo lines against the stored rows, because those lines
 * take the id the header save produces. Database constraint errors are turned into user messages
 * by matching constraint names in the exception text.
 */
using System;
using System.Linq;
using Domain.entity;
using System.Collections.Generic;
using Domain.adapter;
using Domain.bo;
using RENRAVO.Infra.TypeExtension;
using Domain.proxy;
using Domain.dto;
namespace BusinessObjects.repository
{
    public partial class OrdemDeServicoRepository : RepositoryBase
    {
        /// <summary>
        /// Always filters by agricultural year; safra, farm, crop and operation filter only when
        /// given, meaning a non-empty string or an id above zero. Results are ordered by issue
        /// date, then id. Lavoura lines are matched with the same filters except operation. They
        /// fill each order's plot codes and crop names. An order with no matching lavoura keeps
        /// whatever those two fields held from the query.
        /// </summary>
        public List<OrdemDeServicoProxy> ListaOrdens(int idAnoAgricola, string safra, int idFazenda, int idCultura, int idOperacao)
        {
            var lista = QueryOrdensProxy.Where(o => o.IdAnoAgricola == idAnoAgricola);
            if (!string.IsNullOrEmpty(safra))
                lista = lista.Where(o => o.Safra == safra);
            if (idFazenda > 0)
                lista = lista.Where(o => o.IdFazenda == idFazenda);
            if (idCultura > 0)
                lista = lista.Where(o => o.IdCultura == idCultura);
            if (idOperacao > 0)
                lista = lista.Where(o => o.IdOperacao == idOperacao);
            lista = lista.OrderBy(o => o.DataDeEmissao).ThenBy(o => o.Id);
            // Materializing runs the order query once; the proxies are then changed only in
            // memory, so the plot and crop text is never saved.
            var listaProxyOrdem = lista.ToList();
            var lavouras = QueryLavourasBO.Where(l => l.IdAnoAgricola == idAnoAgricola);
            if (!string.IsNullOrEmpty(safra))
                lavouras = lavouras.Where(o => o.Safra == safra);
            if (idFazenda > 0)
                lavouras = lavouras.Where(o => o.IdFazenda == idFazenda);
            if (idCultura > 0)
                lavouras = lavouras.Where(o => o.IdCultura == idCultura);
            // Grouping by order id lets each order find its lines without another query; Contains
            // guards orders that have no lines.
            var lookBo = lavouras.ToLookup(l => l.IdOrdemDeServico);
            foreach (var ordemProxy in listaProxyOrdem)
            {
                if (lookBo.Contains(ordemProxy.Id))
                {
                    var lavouraLook = lookBo[ordemProxy.Id];
                    // Distinct removes repeats before joining, so lines on plots A, B and A give
                    // the list [A, B].
                    var codigo = lavouraLook.Select(l => l.CodigoDoTalhao).Distinct().ToList();
                    var cultura = lavouraLook.Select(l => l.NomeDaCultura).Distinct().ToList();
                    ordemProxy.CodigosDosTalhoes = MyString.FromList(codigo, ", ");
                    ordemProxy.NomeDaCultura = MyString.FromList(cultura, ", ");
                }
            }
            
            return listaProxyOrdem;
        }

        /// <summary>
        /// Returns null when no order has this id; otherwise attaches every lavoura and insumo line
        /// of the order, each set by its own query.
        /// </summary>
        public OrdemDeServicoBO ConsultaOrdem(int idOrdem)
        {
            var bo = QueryOrdensBO.FirstOrDefault(o => o.Id == idOrdem);
            if (bo == null)
                return null;
            bo.Lavouras = QueryLavourasBO.Where(l => l.IdOrdemDeServico == idOrdem).ToList();
            bo.Insumos = QueryInsumosBO.Where(i => i.IdOrdemDeServico == idOrdem).ToList();
            return bo;
        }

        public List<OrdemDeServicoBO> ListaOrdensDaLavoura(int idLavoura)
        {
            // Distinct lists an order once even when the same lavoura appears on several of its
            // lines.
            var idsOrdens = Db.GetTable<LavouraDeOrdemDeServico>().Where(l => l.IdLavoura == idLavoura)
                .Select(l => l.IdOrdemDeServico).Distinct().ToList();
            return ListaOrdens(idsOrdens);
        }

        /// <summary>
        /// Uses three queries however many ids are given: the orders, then all their lavouras and
        /// all their insumos, grouped in memory. A lookup yields an empty sequence for a missing
        /// key, so an order without lines gets an empty list, not null. Ids that match no order are
        /// skipped without error.
        /// </summary>
        public List<OrdemDeServicoBO> ListaOrdens(IEnumerable<int> idsOrdens)
        {
            var lista = QueryOrdensBO.Where(o => idsOrdens.Contains(o.Id)).ToList();
            var lookLavouras = QueryLavourasBO.Where(l => idsOrdens.Contains(l.IdOrdemDeServico)).ToLookup(l => l.IdOrdemDeServico);
            var lookInsumos = QueryInsumosBO.Where(i => idsOrdens.Contains(i.IdOrdemDeServico)).ToLookup(i => i.IdOrdemDeServico);
            foreach (var o in lista)
            {
                o.Lavouras = lookLavouras[o.Id].ToList();
                o.Insumos = lookInsumos[o.Id].ToList();
            }
            return lista;
        }

        /// <summary>
        /// The order of steps matters: salvaOrdem sets ordem.Id on insert, and both child saves
        /// stamp that id on every line. Each step calls SubmitChanges on its own, so an exception
        /// in salvaInsumos comes after the header and lavouras were already submitted.
        /// </summary>
        public void SalvaOrdem(OrdemDeServicoBO ordem)
        {
            salvaOrdem(ordem);
            salvaLavouras(ordem);
            salvaInsumos(ordem);
        }

        public void ExcluiOrdens(IEnumerable<int> idsOrdens)
        {
            try
            {
                var ordens = Db.GetTable<OrdemDeServico>().Where(o => idsOrdens.Contains(o.Id)).ToList();
                // The whole call fails if any id is missing: ids {3, 4, 9} with only 3 and 4
                // stored give 2 < 3 and throw before anything is deleted. Repeated ids also raise
                // the count, so {3, 3} finds one order and throws as well.
                if (ordens.Count < idsOrdens.Count())
                    throw new Exception(idsOrdens.Count() == 1 ? "Ordem inexistente!" : "Uma ou mais ordens não foram encontradas!");
                Db.GetTable<OrdemDeServico>().DeleteAllOnSubmit(ordens);
                Db.SubmitChanges();
            }
            catch (Exception ex)
            {
                // Any error naming a foreign-key constraint (text containing "_FK") becomes a
                // generic refusal, compared without regard to case; other errors are rethrown with
                // their original stack.
                if (ex.Message.ToUpper().Contains("_FK"))
                    throw new Exception("Exclusão não permitida!");
                throw;
            }
        }

        public void EncerraOrdem(EncerramentoDeOrdemDeServicoDTO encerramento)
        {
            var ordem = Db.GetTable<OrdemDeServico>().FirstOrDefault(o => o.Id == encerramento.IdOrdem);
            if (ordem == null)
                throw new Exception("Ordem de serviço não encontrada!");

            // The adapter writes the DTO's closing values onto the tracked entity, so the
            // SubmitChanges below persists them.
            new OrdemDeServicoAdapter().Adapta(encerramento, ordem);

            Db.SubmitChanges();
        }

        public void ReabreOrdem(int idOrdem)
        {
            var ordem = Db.GetTable<OrdemDeServico>().FirstOrDefault(o => o.Id == idOrdem);
            if (ordem == null)
                throw new Exception("Ordem de serviço não encontrada!");
            // An order tied to a payment authorization cannot be reopened until
            // DesvinculaAutorizacaoDePagamentoDeServicos clears that link.
            if (ordem.IdAutorizacaoDePagamento != null)
                throw new Exception("A ordem não pode ser reaberta porque seu pagamento já foi autorizado!");
            // Only Situacao changes here; other values written by EncerraOrdem stay on the row.
            ordem.Situacao = "Em Aberto";
            Db.SubmitChanges();
        }

        public void VinculaAutorizacaoDePagamentoDeServicos(AutorizacaoDePagamentoDeServicosBO autorizacao)
        {
            // Ids in IdsOrigens with no order are ignored. Each order found gets the authorization
            // id and takes the authorization's date as its settlement date, all in one submit.
            var ordens = Db.GetTable<OrdemDeServico>().Where(o => autorizacao.IdsOrigens.Contains(o.Id)).ToList();
            foreach (var ordem in ordens)
            {
                ordem.IdAutorizacaoDePagamento = autorizacao.Id;
                ordem.DataLiquidacao = autorizacao.Data;
            }
            Db.SubmitChanges();
        }

        public void DesvinculaAutorizacaoDePagamentoDeServicos(int idAutorizacao)
        {
            // Reverses the linking for every order that points to this authorization, which lets
            // ReabreOrdem reopen those orders again.
            var ordens = Db.GetTable<OrdemDeServico>().Where(o => o.IdAutorizacaoDePagamento == idAutorizacao).ToList();
            foreach (var ordem in ordens)
            {
                ordem.IdAutorizacaoDePagamento = null;
                ordem.DataLiquidacao = null;
            }
            Db.SubmitChanges();
        }

        private void salvaOrdem(OrdemDeServicoBO ordem)
        {
            try
            {
                // An Id of 0 marks a new order. After the insert, the database-generated Id and
                // TimeStamp are copied back to the BO so the child saves and later updates use
                // them.
                if (ordem.Id == 0)
                {
                    var entity = new OrdemDeServico();
                    new OrdemDeServicoAdapter().Adapta(ordem, entity);
                    Db.GetTable<OrdemDeServico>().InsertOnSubmit(entity);
                    Db.SubmitChanges();
                    ordem.Id = entity.Id;
                    ordem.TimeStamp = entity.TimeStamp;
                }
                else
                {
                    var entity = Db.GetTable<OrdemDeServico>().FirstOrDefault(o => o.Id == ordem.Id);
                    if (entity == null)
                        throw new Exception(string.Format("Ordem de serviço não encontrada!"));
                    new OrdemDeServicoAdapter().Adapta(ordem, entity);
                    Db.SubmitChanges();
                    // Copying TimeStamp back keeps the BO's row version current for its next
                    // update.
                    ordem.TimeStamp = entity.TimeStamp;
                }
            }
            catch(Exception ex)
            {
                // FK01 to FK06 map in turn to year, user, farm, operator, crop and operation; any
                // other error is rethrown unchanged.
                if (ex.Message.ToUpper().Contains("ORDEMDESERVICO_FK01"))
                    throw new Exception("Ano agrícola inexistente!");
                if (ex.Message.ToUpper().Contains("ORDEMDESERVICO_FK02"))
                    throw new Exception("Usuário inexistente!");
                if (ex.Message.ToUpper().Contains("ORDEMDESERVICO_FK03"))
                    throw new Exception("Fazenda inexistente!");
                if (ex.Message.ToUpper().Contains("ORDEMDESERVICO_FK04"))
                    throw new Exception("Operador inexistente!");
                if (ex.Message.ToUpper().Contains("ORDEMDESERVICO_FK05"))
                    throw new Exception("Cultura inexistente!");
                if (ex.Message.ToUpper().Contains("ORDEMDESERVICO_FK06"))
                    throw new Exception("Operação inexistente!");
                throw;
            }            
        }

        private void salvaLavouras(OrdemDeServicoBO ordem)
        {
            try
            {
                // Reconciles stored rows with the BO list: a line whose id is stored updates that
                // row, any other line inserts a new row, and rows left in the dictionary are
                // deleted. For example, stored {10, 11} and BO lines with ids 10 and 0 update 10,
                // insert a new row and delete 11.
                var entities = Db.GetTable<LavouraDeOrdemDeServico>().Where(l => l.IdOrdemDeServico == ordem.Id).ToDictionary(i => i.Id);
                var lista = new List<LavouraDeOrdemDeServico>();
                foreach (var l in ordem.Lavouras)
                {
                    // Stamping the parent id on each line ties it to this order, including an
                    // order whose id salvaOrdem just assigned.
                    l.IdOrdemDeServico = ordem.Id;
                    LavouraDeOrdemDeServico entity;
                    if (entities.ContainsKey(l.Id))
                    {
                        entity = entities[l.Id];
                        entities.Remove(l.Id);
                    }
                    else
                    {
                        entity = new LavouraDeOrdemDeServico();
                        Db.GetTable<LavouraDeOrdemDeServico>().InsertOnSubmit(entity);
                    }
                    new OrdemDeServicoAdapter().Adapta(l, entity);
                    // lista stays index-aligned with ordem.Lavouras; the copy-back loop after
                    // SubmitChanges depends on that to give each BO line its generated Id and
                    // TimeStamp.
                    lista.Add(entity);
                }
                // Only the rows no longer present in the BO list remain here, so removing a line
                // from the BO deletes its row.
                if (entities.Any())
                    Db.GetTable<LavouraDeOrdemDeServico>().DeleteAllOnSubmit(entities.Values);
                Db.SubmitChanges();
                for (var i = 0; i < ordem.Lavouras.Count; i++)
                {
                    ordem.Lavouras[i].Id = lista[i].Id;
                    ordem.Lavouras[i].TimeStamp = lista[i].TimeStamp;
                }
            }
            catch (Exception ex)
            {
                // FK01 points to the order and FK02 to the lavoura; other errors are rethrown as
                // they are.
                if (ex.Message.ToUpper().Contains("LAVOURADEORDEMDESERVICO_FK01"))
                    throw new Exception("Ordem de serviço inexistente!");
                if (ex.Message.ToUpper().Contains("LAVOURADEORDEMDESERVICO_FK02"))
                    throw new Exception("Lavoura inexistente!");
                throw;
            }          
        }

        private void salvaInsumos(OrdemDeServicoBO ordem)
        {
            try
            {
                // Uses the same reconciliation as salvaLavouras for insumo lines: update by id,
                // insert unknown lines, delete leftovers, then copy ids and timestamps back by
                // position.
                var entities = Db.GetTable<InsumoDeOrdemDeServico>().Where(l => l.IdOrdemDeServico == ordem.Id).ToDictionary(i => i.Id);
                var lista = new List<InsumoDeOrdemDeServico>();
                foreach (var l in ordem.Insumos)
                {
                    l.IdOrdemDeServico = ordem.Id;
                    InsumoDeOrdemDeServico entity;
                    if (entities.ContainsKey(l.Id))
                    {
                        entity = entities[l.Id];
                        entities.Remove(l.Id);
                    }
                    else
                    {
                        entity = new InsumoDeOrdemDeServico();
                        Db.GetTable<InsumoDeOrdemDeServico>().InsertOnSubmit(entity);
                    }
                    new OrdemDeServicoAdapter().Adapta(l, entity);
                    lista.Add(entity);
                }
                if (entities.Any())
                    Db.GetTable<InsumoDeOrdemDeServico>().DeleteAllOnSubmit(entities.Values);
                Db.SubmitChanges();
                for (var i = 0; i < ordem.Insumos.Count; i++)
                {
                    ordem.Insumos[i].Id = lista[i].Id;
                    ordem.Insumos[i].TimeStamp = lista[i].TimeStamp;
                }
            }
            catch (Exception ex)
            {
                // FK01 points to the order and FK02 to the stock item; other errors pass through
                // unchanged.
                if (ex.Message.ToUpper().Contains("INSUMODEORDEMDESERVICO_FK01"))
                    throw new Exception("Ordem de serviço inexistente!");
                if (ex.Message.ToUpper().Contains("INSUMODEORDEMDESERVICO_FK02"))
                    throw new Exception("Item de estoque inexistente!");
                throw;
            }                     
        }
    }
}
