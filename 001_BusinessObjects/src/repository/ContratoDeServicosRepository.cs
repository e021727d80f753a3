/*
 * Reads service contracts in three shapes (domain objects, DTOs with billing balances, proxies)
 * and saves or deletes a contract together with its items and billable installments through the Db
 * context's tables. Domain reads keep the filtered contract query unexecuted, pass it to
 * montaContratos, then attach items with listaItens and installments with listaParcelas. The DTO
 * reads instead load item rows themselves to work out each contract's payment form and total.
 * Salva needs the order contract, items, installments, because new items take the contract's id
 * and new installments take item ids. Save and delete turn database constraint names found in
 * exception messages into user-facing messages.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using RENRAVO.Infra.TypeExtension;
using Domain.adapter;
using Domain.bo;
using Domain.dto;
using Domain.entity;
using Domain.proxy;
using Domain.view;

namespace BusinessObjects.repository
{
    public partial class ContratoDeServicosRepository : RepositoryBase
    {
        /// <summary>
        /// Each flag opts into one state, so both true returns every contract and both false
        /// returns an empty list; the same unexecuted query is passed on to listaParcelas so
        /// installments are fetched for exactly these contracts.
        /// </summary>
        public List<ContratoDeServicos> ListaContratos(bool incluirContratosAtivos, bool incluirContratosInativos)
        {
            // Example: incluirContratosAtivos true and incluirContratosInativos false keeps a row
            // only when Ativo is true, because the second clause can never hold.
            var query = Db.ContratosDeServicos.Where(contrato => (contrato.Ativo && incluirContratosAtivos) || (!contrato.Ativo && incluirContratosInativos));

            var contratos = montaContratos(query);
            listaItens(contratos);
            listaParcelas(query, contratos);

            return contratos;
        }

        /// <summary>
        /// Builds balance DTOs, then fills FormaDeRemuneracao and Valor from the contract items;
        /// contracts with no items keep the DTO defaults, since montaContratosDTO sets neither
        /// field.
        /// </summary>
        public List<ContratoDeServicosDTO> ListaContratosDTO(bool incluirContratosAtivos, bool incluirContratosInativos)
        {
            var query = Db.ContratosDeServicos.Where(contrato => (contrato.Ativo && incluirContratosAtivos) || (!contrato.Ativo && incluirContratosInativos));

            var contratos = montaContratosDTO(query);

            // Contracts are joined with their items again here rather than reusing query, so the
            // filter below must repeat the one above or the lookup would hold items of other
            // contracts.
            var formasQuery = from contrato in Db.ContratosDeServicos
                              join item in Db.GetTable<ItemDeContratoDeServicosEntity>() on contrato.Id equals item.IdContrato
                              select new { contrato, item };

            formasQuery = formasQuery.Where(juncao => juncao.contrato.Ativo && incluirContratosAtivos || !juncao.contrato.Ativo && incluirContratosInativos);

            // Ordering by item Id before ToLookup keeps each group in id order, so First() below
            // is the item with the lowest id.
            var itensDosContratos =
                (from itensDoContrato in formasQuery.OrderBy(juncao => juncao.item.Id)
                 select itensDoContrato.item).ToLookup(i => i.IdContrato);

            foreach (var contrato in contratos)
            {
                if (!itensDosContratos.Contains(contrato.Id)) continue;

                var itensDoContrato = itensDosContratos[contrato.Id];

                var formas = (from forma in itensDoContrato select forma.FormaDeRemuneracao).Distinct().ToList();

                // Example: items "Apuração mensal" and "Apuração mensal" give one distinct form
                // used as is; "Apuração mensal" plus "Sem faturamento" give two forms passed to
                // FromList with a comma separator.
                contrato.FormaDeRemuneracao = formas.Count == 1 ? formas.First() : formas.FromList(",");

                // With mixed forms Valor is not summed and keeps its default.
                if (formas.Count > 1) continue;

                // Only one form remains here, so testing First() tests all items; when two or more
                // items share one of these three forms the total is skipped, while a single such
                // item still has its ValorTotal used below.
                if (itensDoContrato.Count() > 1 && (itensDoContrato.First().FormaDeRemuneracao == "Mensalidade fixa" || itensDoContrato.First().FormaDeRemuneracao == "Apuração mensal" || itensDoContrato.First().FormaDeRemuneracao == "Sem faturamento")) continue;

                // Example: one "Mensalidade fixa" item of 1500 gives Valor 1500; two items of any
                // other single form, 100 and 250, give 350.
                contrato.Valor = (from i in itensDoContrato select i.ValorTotal).Sum();
            }

            return contratos;
        }

        /// <summary>
        /// Same form and value rules as ListaContratosDTO, but selecting by id; ids with no
        /// contract are silently absent from the result and an empty id list yields an empty list.
        /// </summary>
        public List<ContratoDeServicosDTO> ListaContratosIdentificados(IEnumerable<int> idsContratos)
        {
            var query = Db.ContratosDeServicos.Where(contrato => idsContratos.Contains(contrato.Id));

            var contratos = montaContratosDTO(query);

            var formasQuery = from contrato in Db.ContratosDeServicos
                              join item in Db.GetTable<ItemDeContratoDeServicosEntity>() on contrato.Id equals item.IdContrato
                              select new { contrato, item };

            // Restricts the join to the requested ids so the lookup stays in step with the
            // contracts built above.
            formasQuery = formasQuery.Where(juncao => idsContratos.Contains(juncao.contrato.Id));

            var itensDosContratos =
                (from itensDoContrato in formasQuery.OrderBy(juncao => juncao.item.Id)
                 select itensDoContrato.item).ToLookup(i => i.IdContrato);

            foreach (var contrato in contratos)
            {
                if (!itensDosContratos.Contains(contrato.Id)) continue;

                var itensDoContrato = itensDosContratos[contrato.Id];

                var formas = (from forma in itensDoContrato select forma.FormaDeRemuneracao).Distinct().ToList();

                contrato.FormaDeRemuneracao = formas.Count == 1 ? formas.First() : formas.FromList(",");

                if (formas.Count > 1) continue;

                // Same skip rule as in ListaContratosDTO: several items sharing one of these three
                // forms leave Valor unsummed.
                if (itensDoContrato.Count() > 1 && (itensDoContrato.First().FormaDeRemuneracao == "Mensalidade fixa" || itensDoContrato.First().FormaDeRemuneracao == "Apuração mensal" || itensDoContrato.First().FormaDeRemuneracao == "Sem faturamento")) continue;

                contrato.Valor = (from i in itensDoContrato select i.ValorTotal).Sum();
            }

            return contratos;
        }

        /// <summary>
        /// Proxies carry no items or installments; only montaContratosProxy shapes them.
        /// </summary>
        public List<ContratoDeServicosProxy> ListaContratosAtivosProxy()
        {
            var query = Db.ContratosDeServicos.Where(contrato => contrato.Ativo);

            var contratos = montaContratosProxy(query);

            return contratos;
        }

        /// <summary>
        /// Ids of inactive contracts are dropped by the Ativo test, so the result can be shorter
        /// than ids.
        /// </summary>
        public List<ContratoDeServicosProxy> ListaContratosAtivosProxy(List<int> ids)
        {
            var query = Db.ContratosDeServicos.Where(contrato => ids.Contains(contrato.Id) && contrato.Ativo);

            var contratos = montaContratosProxy(query);

            return contratos;
        }


        /// <summary>
        /// Both bounds are inclusive and compared as full DateTime values, so a dataFinal at
        /// midnight leaves out billing later that same day; contracts with no billing in the range
        /// do not appear.
        /// </summary>
        public List<FaturamentoPorContratoDTO> ListaFaturamentoPorContrato(DateTime dataInicial, DateTime dataFinal)
        {
            // Grouping by IdContrato and ordering by the key returns one row per contract in
            // ascending contract id.
            var faturamentoPorContratoPorDataQuery =
                from faturamento in Db.GetTable<FaturamentoServicosPorContratoEData>()
                where faturamento.DataDeFaturamento >= dataInicial && faturamento.DataDeFaturamento <= dataFinal
                group faturamento by faturamento.IdContrato
                into g
                orderby g.Key
                select g;

            // ValorFaturado is the sum of every billing row of the contract inside the range,
            // whatever its date.
            var faturamentoPorContratoQuery =
                from g in faturamentoPorContratoPorDataQuery
                select new FaturamentoPorContratoDTO
                {
                    IdContrato = g.Key,
                    ValorFaturado = g.Sum(f => f.ValorFaturado),
                };

            return faturamentoPorContratoQuery.ToList();
        }

        /// <summary>
        /// Returns each distinct non-null index name used by any contract, active or not, to feed a
        /// choice list.
        /// </summary>
        public List<string> ListaIndicesDeReajustesDeContratos()
        {
            var contratosQuery = from contrato in Db.ContratosDeServicos
                                 where contrato.NomeDoIndiceDeReajuste != null
                                 orderby contrato.NomeDoIndiceDeReajuste
                                 select contrato.NomeDoIndiceDeReajuste;

            return contratosQuery.Distinct().ToList();
        }

        /// <summary>
        /// Same pattern as ListaIndicesDeReajustesDeContratos, over project situations.
        /// </summary>
        public List<string> ListaSituacoesDeProjetos()
        {
            var contratosQuery = from contrato in Db.ContratosDeServicos
                                 where contrato.SituacaoDoProjeto != null
                                 orderby contrato.SituacaoDoProjeto
                                 select contrato.SituacaoDoProjeto;

            return contratosQuery.Distinct().ToList();
        }

        /// <summary>
        /// Keeps active contracts whose term overlaps the period. Example: a contract from Jan 10
        /// to Mar 5 with a period of Mar 1 to Mar 31 passes, since Jan 10 &lt;= Mar 31 and Mar 5
        /// &gt;= Mar 1.
        /// </summary>
        public List<ContratoDeServicos> ListaContratosAtivosDoPeriodo(DateTime dataInicial, DateTime dataFinal)
        {
            var query = Db.ContratosDeServicos.Where(contrato => contrato.Ativo && contrato.DataInicio <= dataFinal && contrato.DataTermino >= dataInicial);

            var contratos = montaContratos(query);
            listaItens(contratos);
            listaParcelas(query, contratos);

            return contratos;
        }

        /// <summary>
        /// Items of every active contract of the client whose payment form is "Apuração mensal";
        /// items of inactive contracts are left out even when they use that form.
        /// </summary>
        public List<ContratoDeServicos.Item> ListaItensComRemuneracaoVariavel(int idCliente)
        {
            var query = from item in Db.GetTable<ItemDeContratoDeServicosEntity>()
                        join contrato in Db.ContratosDeServicos on item.IdContrato equals contrato.Id
                        select new { item, contrato };

            query = query.Where( juncao => juncao.contrato.IdCliente == idCliente && juncao.contrato.Ativo && juncao.item.FormaDeRemuneracao == "Apuração mensal" );

            var itensQuery = from itemContrato in query select itemContrato.item;

            return montaItens(itensQuery);
        }

        /// <summary>
        /// Returns null when no contract has the id; otherwise the single contract is wrapped in a
        /// list so the shared listaItens and listaParcelas can fill it.
        /// </summary>
        public ContratoDeServicos Consulta(int id)
        {
            var query = Db.ContratosDeServicos.Where(c => c.Id == id);
            var contrato = montaContratos(query).FirstOrDefault();

            if (contrato == null)
                return null;

            var contratos = new List<ContratoDeServicos>();
            contratos.Add(contrato);

            listaItens(contratos);
            listaParcelas(query, contratos);
            return contrato;
        }

        /// <summary>
        /// The order matters: salvaItens writes the contract's Id into new items, and salvaParcelas
        /// uses item ids as the installments' IdOrigem.
        /// </summary>
        public void Salva(ContratoDeServicos contrato)
        {
            salvaContrato(contrato);
            salvaItens(contrato);
            salvaParcelas(contrato);
        }

        /// <summary>
        /// Contracts with invoiced installments are refused before any database work; the item
        /// installments are removed through FaturavelRepository and the contract row is deleted on
        /// one SubmitChanges.
        /// </summary>
        public void Exclui(ContratoDeServicos contrato)
        {
            try
            {
                if (contrato.ContemParcelasFaturadas())
                    throw new Exception("O contrato não pode ser excluído porque possui parcelas faturadas!");

                var query = Db.GetTable<ContratoDeServicosEntity>().Cast<ContratoDeServicosEntity>().Where(c => c.Id == contrato.Id);
                var entity = query.FirstOrDefault();

                if (entity == null)
                    throw new Exception("Contrato não encontrado!");

                // Runs before the contract row is marked for deletion, using contrato.Itens as
                // held in memory rather than reloading items.
                new FaturavelRepository().ExcluiFaturaveis(contrato.Itens);
                Db.GetTable<ContratoDeServicosEntity>().DeleteOnSubmit(entity);

                Db.SubmitChanges();
            }
            catch (Exception ex)
            {
                // ToUpper makes the constraint-name match case-insensitive; messages without a
                // known name, including the two thrown above, go out unchanged through throw.
                if (ex.Message.ToUpper().Contains("ITEMDEFOLHADESERVICOS_FK04"))
                    throw new Exception("Não é possível excluir o contrato devido a vinculações com folhas de serviços. Recomenda-se inativá-lo e criar um novo!");
                if (ex.Message.ToUpper().Contains("ITEMDENOTAFISCALDESERVICOS_FK03"))
                    throw new Exception("Não é possível excluir o contrato devido a vinculações com notas fiscais. Recomenda-se inativá-lo e criar um novo!");
                throw;
            }
        }

        /// <summary>
        /// Loads the items of all given contracts in one query and hands each contract its own
        /// group; contracts without items are left as they are.
        /// </summary>
        private void listaItens(List<ContratoDeServicos> contratos)
        {
            var idsContratos = (from contrato in contratos select contrato.Id).ToList();

            var itensQuery = Db.GetTable<ItemDeContratoDeServicosEntity>().Where(item => idsContratos.Contains(item.IdContrato));
            // The cast to BasicEntity reaches the Id used for ordering, so each contract receives
            // its items in ascending id order.
            itensQuery = itensQuery.OrderBy(item => ((BasicEntity)item).Id);

            var itensPorContrato = (from item in montaItens(itensQuery) select item).ToLookup(i => i.IdContrato);

            foreach (var contrato in contratos)
            {
                if (!itensPorContrato.Contains(contrato.Id)) continue;

                contrato.AdicionaItens(itensPorContrato[contrato.Id]);
            }
        }

        /// <summary>
        /// Id 0 marks a new contract: it is inserted and submitted at once so the generated Id and
        /// TimeStamp can be copied back before items are saved.
        /// </summary>
        private void salvaContrato(ContratoDeServicos contrato)
        {
            try
            {
                ContratoDeServicosEntity entity;

                if (contrato.Id == 0)
                {
                    entity = new ContratoDeServicosEntity();
                    new ContratoDeServicosAdapter().Adapta(contrato, entity);
                    Db.GetTable<ContratoDeServicosEntity>().InsertOnSubmit(entity);
                    Db.SubmitChanges();

                    // Later steps depend on this id; without it new items would be written with
                    // IdContrato 0.
                    contrato.Id = entity.Id;
                    contrato.TimeStamp = entity.TimeStamp;
                }
                else
                {
                    // An Id that no longer exists in the database ends the save with "Contrato não
                    // encontrado!".
                    var query = Db.GetTable<ContratoDeServicosEntity>().Cast<ContratoDeServicosEntity>().Where(c => c.Id == contrato.Id);
                    entity = query.FirstOrDefault();

                    if (entity == null)
                        throw new Exception("Contrato não encontrado!");

                    new ContratoDeServicosAdapter().Adapta(contrato, entity);

                    Db.SubmitChanges();

                    // Copying the refreshed TimeStamp keeps the domain object in step with the row
                    // after the update.
                    contrato.TimeStamp = entity.TimeStamp;
                }
            }
            catch (Exception ex)
            {
                // Each known constraint of the contract table maps to a message; any other failure
                // is rethrown as it is.
                if (ex.Message.ToUpper().Contains("CONTRATODESERVICOS_FK01"))
                    throw new Exception("Cliente não cadastrado!");
                if (ex.Message.ToUpper().Contains("CONTRATODESERVICOS_FK02"))
                    throw new Exception("Empresa não cadastrada!");
                if (ex.Message.ToUpper().Contains("CONTRATODESERVICOS_FK03"))
                    throw new Exception("Representante não cadastrado!");
                if (ex.Message.ToUpper().Contains("CONTRATODESERVICOS_IX01"))
                    throw new Exception("Há outro contrato com o mesmo número!");
                throw;
            }
        }

        /// <summary>
        /// Existing rows of the contract are loaded once into a dictionary keyed by id; kept items
        /// are adapted onto their rows, new items are inserted one at a time, and removed items are
        /// deleted, with a final SubmitChanges for the rest.
        /// </summary>
        private void salvaItens(ContratoDeServicos contrato)
        {
            try
            {
                var itensEntitiesQuery = from baf in Db.GetTable<ItemDeContratoDeServicosEntity>() where baf.IdContrato == contrato.Id select baf;
                var itensEntities = itensEntitiesQuery.ToDictionary(i => ((BasicEntity)i).Id);

                var itensSalvos = from i in contrato.Itens where i.Id > 0 select i;

                foreach (var itemDeContrato in itensSalvos)
                {
                    // An item id that is not among this contract's rows stops the save, so items
                    // of another contract cannot be changed here.
                    if (!itensEntities.ContainsKey(itemDeContrato.Id))
                        throw new Exception("Item " + itemDeContrato.Id + " não encontrado!");

                    var entity = itensEntities[itemDeContrato.Id];
                    new ContratoDeServicosAdapter().Adapta(contrato, itemDeContrato, entity);
                }

                var itensNovos = from i in contrato.Itens where i.Id == 0 select i;

                foreach (var itemDeContrato in itensNovos)
                {
                    var entity = new ItemDeContratoDeServicosEntity();
                    entity.IdContrato = contrato.Id;
                    new ContratoDeServicosAdapter().Adapta(contrato, itemDeContrato, entity);

                    Db.GetTable<ItemDeContratoDeServicosEntity>().InsertOnSubmit(entity);
                    // Submitting per insert gives each new item its generated Id, which
                    // salvaParcelas then uses as IdOrigem; this submit also flushes any updates
                    // already adapted above.
                    Db.SubmitChanges();

                    itemDeContrato.Id = entity.Id;
                }

                foreach (var itemDeContrato in contrato.ItensExcluidos)
                {
                    // Items removed before they were ever saved have nothing to delete.
                    if (itemDeContrato.Id == 0) continue;

                    // Removal is refused when the in-memory item reports invoiced installments.
                    if (itemDeContrato.ContemParcelasFaturadas())
                        throw new Exception("Item do contrato não pode ser excluído porque possui parcelas faturadas!");

                    if (!itensEntities.ContainsKey(itemDeContrato.Id))
                        throw new Exception("Item " + itemDeContrato.Id + " não encontrado!");

                    var entity = itensEntities[itemDeContrato.Id];
                    Db.GetTable<ItemDeContratoDeServicosEntity>().DeleteOnSubmit(entity);
                }

                Db.SubmitChanges();
            }
            catch (Exception ex)
            {
                // Maps item constraint names to messages; other failures keep their original
                // message.
                if (ex.Message.ToUpper().Contains("ITEMDECONTRATODESERVICOS_FK02"))
                    throw new Exception("Código de serviço não cadastrado!");
                if (ex.Message.ToUpper().Contains("ITEMDECONTRATODESERVICOS_FK03"))
                    throw new Exception("Sacado não cadastrado!");
                if (ex.Message.ToUpper().Contains("ITEMDECONTRATODESERVICOS_FK04"))
                    throw new Exception("Unidade de negócio não cadastrada!");
                throw;
            }
        }

        /// <summary>
        /// Installments are FaturavelEntity rows tagged with this origin text and the item id; the
        /// three passes update, insert and then delete, all sent on one SubmitChanges at the end.
        /// </summary>
        private void salvaParcelas(ContratoDeServicos contrato)
        {
            // Runs after salvaItens, so new items already carry their generated ids; items in
            // ItensExcluidos are not listed.
            var idsItens = (from item in contrato.Itens select item.Id).ToList();

            var parcelasQuery = from f in Db.GetTable<FaturavelEntity>()
                where f.Origem == "Item de contrato de serviços"
                      && idsItens.Contains(f.IdOrigem)
                select f;

            var parcelas = parcelasQuery.ToDictionary(p => ((BasicEntity) p).Id);

            foreach (var itemDeContrato in contrato.Itens)
            {
                foreach (var parcela in itemDeContrato.Parcelas)
                {
                    if (parcela.Id == 0) continue;

                    // An installment id that does not belong to one of this contract's items stops
                    // the save.
                    if (!parcelas.ContainsKey(parcela.Id))
                        throw new Exception("Parcela " + parcela.Id + " não encontrada!");

                    var entity = parcelas[parcela.Id];
                    new ContratoDeServicosAdapter().Adapta(contrato, itemDeContrato, parcela, entity);
                }
            }

            foreach (var itemDeContrato in contrato.Itens)
            {
                foreach (var parcela in itemDeContrato.Parcelas)
                {
                    // Installments that already have an id were handled in the update pass.
                    if (parcela.Id > 0) continue;

                    var entity = new FaturavelEntity();
                    entity.Origem = "Item de contrato de serviços";
                    // IdOrigem plus the origin text is how these rows are later found for the
                    // item.
                    entity.IdOrigem = itemDeContrato.Id;
                    new ContratoDeServicosAdapter().Adapta(contrato, itemDeContrato, parcela, entity);

                    Db.GetTable<FaturavelEntity>().InsertOnSubmit(entity);
                }
            }

            foreach (var itemDeContrato in contrato.Itens)
            {
                foreach (var parcela in itemDeContrato.ParcelasExcluidas)
                {
                    // Installments removed before they were ever saved have nothing to delete.
                    if (parcela.Id == 0) continue;

                    if (!parcelas.ContainsKey(parcela.Id))
                        throw new Exception("Parcela " + parcela.Id + " não encontrada!");

                    var entity = parcelas[parcela.Id];

                    // The check reads Situacao from the stored row, not the in-memory installment,
                    // so an invoiced or offset installment cannot be deleted even if the object
                    // says otherwise.
                    if (entity.Situacao == "Faturado")
                        throw new Exception(string.Format("A parcela com vencimento em {0} não pode ser excluída porque já foi faturada!", parcela.VencimentoFormatado));

                    if (entity.Situacao == "Compensado")
                        throw new Exception(string.Format("A parcela com vencimento em {0} não pode ser excluída porque foi recebida em faturamento antecipado!", parcela.VencimentoFormatado));

                    Db.GetTable<FaturavelEntity>().DeleteOnSubmit(entity);
                }
            }

            Db.SubmitChanges();
        }

        /// <summary>
        /// Left-joins each contract to its balance view row; a contract with no balance row gets
        /// ValorFaturado and ValorRecebido of 0 instead of being dropped.
        /// </summary>
        private List<ContratoDeServicosDTO> montaContratosDTO(IQueryable<ContratoDeServicosEntity> queryBase)
        {
            var query = 
                from contrato in queryBase
                join balanco in Db.GetTable<BalancoDeContratoDeServicosView>() on contrato.Id equals balanco.IdContrato into balancos
                from balanco in balancos.DefaultIfEmpty()
                select new ContratoDeServicosDTO
                           {
                               Ativo = contrato.Ativo,
                               DataContratacao = contrato.DataContratacao,
                               DataInicio = contrato.DataInicio,
                               DataTermino = contrato.DataTermino,
                               Id = contrato.Id,
                               IdEmpresa = contrato.IdEmpresa,
                               IdUnidadeDeNegocio = contrato.IdUnidadeDeNegocio,
                               IdCliente = contrato.IdCliente,
                               IdRepresentante = contrato.IdRepresentante,
                               NumeroContrato = contrato.NumeroContrato,
                               NomeDoProjeto = contrato.NomeDoProjeto,
                               SituacaoDoProjeto = contrato.SituacaoDoProjeto,
                               NomeDoIndiceDeReajuste = contrato.NomeDoIndiceDeReajuste,
                               DataDoUltimoReajuste = contrato.DataDoUltimoReajuste,
                               FormaDeCobranca = contrato.FormaDeCobranca,
                               ValorFaturado = balanco == null ? 0 : balanco.ValorFaturado,
                               ValorRecebido = balanco == null ? 0 : balanco.ValorRecebido
                };

            return query.ToList();
        }

        /// <summary>
        /// Projects billable view rows into installments, taking IdItem from IdOrigem and Valor
        /// from ValorTotal, and runs the query at ToList.
        /// </summary>
        private List<Domain.bo.ContratoDeServicos.Parcela> montaParcelas(IQueryable<FaturavelView> faturaveis)
        {
            IQueryable<Domain.bo.ContratoDeServicos.Parcela> parcelasQuery;

            var query = faturaveis;
            parcelasQuery = from faturavel in query
                            select new Domain.bo.ContratoDeServicos.Parcela
                                {
                                    DataDeVencimento = faturavel.DataDeVencimento,
                                    Id = faturavel.Id,
                                    IdItem = faturavel.IdOrigem,
                                    NumeroDaNotaFiscal = faturavel.NumeroDaNotaFiscal,
                                    Situacao = faturavel.Situacao,
                                    TimeStamp = faturavel.TimeStamp,
                                    Valor = faturavel.ValorTotal,
                                    IdSacado = faturavel.IdSacado,
                                    NomeDoSacado = faturavel.NomeDoSacado,
                                };

            return parcelasQuery.ToList();
        }
        
    }
}
