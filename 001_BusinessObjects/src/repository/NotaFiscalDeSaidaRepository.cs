/*
 * Loads and saves outgoing invoices and their items, receivables (duplicatas) and volumes through
 * LINQ to SQL tables on the shared Db context. The read methods query invoice headers first, then
 * query each child table for the same invoice ids and attach the children to their invoice through
 * lookups keyed by IdNota. Saving writes the header first, so a new invoice has its generated Id
 * before the children are linked to it. Items, receivables and volumes are then brought in line
 * with the database: rows with known Ids are updated, rows with Id zero are inserted, and stored
 * rows absent from the invoice are deleted. Constraint errors raised by the database are
 * recognised by the constraint name in the exception message and rethrown with a Portuguese
 * message.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Domain.bo;
using BusinessObjects.dao;
using Domain.proxy;
using System.Data.Linq;
using Domain.entity;
using Domain.adapter;
using Domain.factory;
using Domain.enumeration;

namespace BusinessObjects.repository
{
    public partial class NotaFiscalDeSaidaRepository : RepositoryBase
    {
        /// <summary>
        /// Returns invoice proxies for the given companies, optionally limited by emission date on
        /// either end, with ValorLiquidoConfirmado totalled from their items. A null date leaves
        /// that side of the range open.
        /// </summary>
        public List<NotaFiscalDeSaidaProxy> ListaNotas(IEnumerable<int> idsEmpresas, DateTime? dataInicial, DateTime? dataFinal)
        {
            // The company and date filters are composed onto the query before ToList, so all of
            // them run in one database query.
            var query = QueryNotasProxy
                .Where(n => idsEmpresas.Contains(n.IdEmpresa));
            if (dataInicial.HasValue)
            {
                query = query.Where(n => n.DataDeEmissao >= dataInicial.Value);
            }
            if (dataFinal.HasValue)
            {
                query = query.Where(n => n.DataDeEmissao <= dataFinal.Value);
            }
            List<NotaFiscalDeSaidaProxy> proxies = query.ToList();

            // Items are fetched with the same company and date filters as the invoices, using the
            // emission date carried on each item row, so only items of the invoices just listed
            // are candidates.
            var queryItens = QueryItensBO
                .Where(i => idsEmpresas.Contains(i.IdEmpresa));
            if (dataInicial.HasValue)
            {
                queryItens = queryItens.Where(n => n.DataDeEmissao >= dataInicial.Value);
            }
            if (dataFinal.HasValue)
            {
                queryItens = queryItens.Where(n => n.DataDeEmissao <= dataFinal.Value);
            }
            // The lookup groups the items by invoice so each proxy finds its own items without
            // another query.
            var lookupItens = queryItens.ToLookup(i => i.IdNota);
            foreach(var proxy in proxies)
            {
                // Total rows and items with no confirmed value are skipped. An invoice with no
                // matching items gets an empty group and so a sum of 0; items valued 100 and 250
                // plus a total row give 350.
                proxy.ValorLiquidoConfirmado = lookupItens[proxy.Id]
                                                .Where(i => !i.IsTotal && i.ValorLiquidoConfirmado.HasValue)
                                                .Select(i => i.ValorLiquidoConfirmado.Value)
                                                .Sum();
            }

            return proxies;
        }
        /// <summary>
        /// Loads the complete invoices whose ids are given, ordered by company, emission date and
        /// invoice number, with items, receivables and volumes attached. Unlike Consulta(int), it
        /// does not fill in grain sale contract descriptions.
        /// </summary>
        public List<NotaFiscalDeSaida> ListaNotasIdentificadas(IEnumerable<int> idsNotas)
        {
            IOrderedQueryable<NotaFiscalDeSaidaEntity> queryNotas = Db.GetTable<NotaFiscalDeSaidaEntity>()
                .Where(nota => idsNotas.Contains(nota.Id))
                .OrderBy(nota => nota.IdEmpresa)
                .ThenBy(nota => nota.DataDeEmissao)
                .ThenBy(nota => nota.NumeroNotaFiscal);
            List<NotaFiscalDeSaida> notas = montaNotas(queryNotas);

            // Items are ordered by Id so that, once attached, they keep the order in which they
            // were stored.
            IOrderedQueryable<ItemDeNotaFiscalDeSaidaEntity> queryItens = Db.GetTable<ItemDeNotaFiscalDeSaidaEntity>().Where(item => idsNotas.Contains(item.IdNota))
                                        .OrderBy(item => item.Id);
            List<NotaFiscalDeSaida.Item> itens = montaItens(queryItens);
            anexaItens(notas, itens);

            // Receivables are linked to an invoice only through the Origem text "NF Saída" and
            // IdOrigem, so each invoice's receivables arrive in due-date order.
            IOrderedQueryable<ContaAReceber> queryDuplicatas = Db.GetTable<ContaAReceber>().Where(contaAReceber => contaAReceber.Origem == "NF Saída" && idsNotas.Contains(contaAReceber.IdOrigem.Value))
                                        .OrderBy(contaAReceber => contaAReceber.DataVencimento);
            List<NotaFiscalDeSaida.Duplicata> duplicatas = montaDuplicatas(queryDuplicatas);
            anexaDuplicatas(notas, duplicatas);

            IOrderedQueryable<VolumeDeNotaFiscalDeSaidaEntity> queryVolumes = Db.GetTable<VolumeDeNotaFiscalDeSaidaEntity>()
                .Where(volume => idsNotas.Contains(volume.IdNota))
                .OrderBy(volume => volume.Id);
            List<NotaFiscalDeSaida.Volume> volumes = montaVolumes(queryVolumes);
            anexaVolumes(notas, volumes);

            return notas;
        }
        /// <summary>
        /// Loads a single invoice with its items, grain sale contract descriptions, receivables and
        /// volumes, or returns null when no invoice has that id.
        /// </summary>
        public NotaFiscalDeSaida Consulta(int id)
        {
            IQueryable<NotaFiscalDeSaidaEntity> queryNota = Db.GetTable<NotaFiscalDeSaidaEntity>()
                .Cast<NotaFiscalDeSaidaEntity>()
                .Where(n => n.Id == id);
            var notas = montaNotas(queryNota);
            
            if(!notas.Any())
            {
                return null;
            }

            var idsNotas = notas.Select(n => n.Id).ToList();
            
            var queryItem = Db.GetTable<ItemDeNotaFiscalDeSaidaEntity>()
                .Where(item => idsNotas.Contains(item.IdNota))
                .OrderBy(item => item.Id);
            var itens = montaItens(queryItem);
            anexaItens(notas, itens);

            // Distinct keeps a contract referenced by several items from being requested more than
            // once.
            var idsContratosDeVendaDeGraos = itens.Where(i => i.IdContratoDeVendaDeGraos.HasValue)
                                                .Select(i => i.IdContratoDeVendaDeGraos.Value)
                                                .Distinct();
            
            // The contract DAO is called only when at least one item refers to a contract.
            if(idsContratosDeVendaDeGraos.Any())
            {
                var contratosDeVendaDeGraos = new ContratoDeVendaDeGraosDAO().Lista(idsContratosDeVendaDeGraos);
                anexaDescricoesDosContratosDeVendaDeGraos(notas, contratosDeVendaDeGraos);
            }

            var queryDuplicata = Db.GetTable<ContaAReceber>().Where(contaAReceber => contaAReceber.Origem == "NF Saída" && idsNotas.Contains(contaAReceber.IdOrigem.Value))
                                        .OrderBy(contaAReceber => contaAReceber.DataVencimento);
            var duplicatas = montaDuplicatas(queryDuplicata);
            anexaDuplicatas(notas, duplicatas);

            var queryVolumes = Db.GetTable<VolumeDeNotaFiscalDeSaidaEntity>()
                .Where(volume => idsNotas.Contains(volume.IdNota))
                .OrderBy(volume => volume.Id);
            var volumes = montaVolumes(queryVolumes);
            anexaVolumes(notas, volumes);
            
            // The id filter matches at most one row, so the first element is that invoice.
            return notas.FirstOrDefault();
        }
        /// <summary>
        /// Finds an invoice by access key, or by company, number and series; a null key turns off
        /// the key match, so only the company, number and series match can find a row.
        /// </summary>
        public NotaFiscalDeSaida Consulta(string chaveDeAcesso, int idEmpresa, string numeroDaNota, string serieDaNota)
        {
            // The two conditions are joined with OR, so an invoice matching the key and a
            // different invoice matching company, number and series can both be loaded.
            IQueryable<NotaFiscalDeSaidaEntity> queryNota = Db.GetTable<NotaFiscalDeSaidaEntity>()
                .Where(n => (chaveDeAcesso != null && n.ChaveDeAcesso != null && n.ChaveDeAcesso == chaveDeAcesso) || (n.IdEmpresa == idEmpresa && n.NumeroNotaFiscal == numeroDaNota && n.SerieNotaFiscal == serieDaNota));
            var notas = montaNotas(queryNota);
            
            if (!notas.Any())
            {
                return null;
            }
            
            var idsNotas = notas.Select(nota => nota.Id).ToList();

            var queryItem = Db.GetTable<ItemDeNotaFiscalDeSaidaEntity>()
                .Where(item => idsNotas.Contains(item.IdNota))
                .OrderBy(item => item.Id);
            var itens = montaItens(queryItem);
            anexaItens(notas, itens);

            var queryDuplicata = Db.GetTable<ContaAReceber>().Where(contaAReceber => contaAReceber.Origem == "NF Saída" && idsNotas.Contains(contaAReceber.IdOrigem.Value))
                                        .OrderBy(contaAReceber => contaAReceber.DataVencimento);
            var duplicatas = montaDuplicatas(queryDuplicata);
            anexaDuplicatas(notas, duplicatas);

            var queryVolumes = Db.GetTable<VolumeDeNotaFiscalDeSaidaEntity>()
                .Where(volume => idsNotas.Contains(volume.IdNota))
                .OrderBy(volume => volume.Id);
            var volumes = montaVolumes(queryVolumes);
            anexaVolumes(notas, volumes);

            // No ordering is applied, so when several invoices match, the one returned is
            // whichever the query yields first.
            return notas.FirstOrDefault();
        }        
        /// <summary>
        /// Order matters: salvaNota fills nota.Id for a new invoice, and the item, receivable and
        /// volume steps all use that Id. salvaDuplicatas also reads the first item's business unit,
        /// so it relies on the items being set.
        /// </summary>
        public void Salva(NotaFiscalDeSaida nota, int idAnoAgricola)
        {
            salvaNota(nota);
            salvaItens(nota);
            salvaDuplicatas(nota, idAnoAgricola);
            salvaVolumes(nota);
        }
        /// <summary>
        /// Deletes an invoice after confirming it exists and is not attached to a billing document
        /// (fatura), deleting its receivables before the invoice row itself.
        /// </summary>
        public void Exclui(int idNota)
        {
            // Loading the full invoice here gives IdFatura for the check that follows.
            NotaFiscalDeSaida nota = Consulta(idNota);

            if(nota == null)
            {
                throw new Exception("Nota fiscal não encontrada!");
            }
            if(nota.IdFatura.HasValue)
            {
                throw new Exception(string.Format("Nota vinculada à fatura {0}. Exclusão não permitida!", nota.IdFatura.Value));
            }

            // Receivables are removed before the invoice row is deleted.
            excluiDuplicatas(idNota);

            NotaFiscalDeSaidaEntity notaEntity = Db.GetTable<NotaFiscalDeSaidaEntity>()
                .Cast<NotaFiscalDeSaidaEntity>()
                .Where(n => n.Id == idNota)
                .FirstOrDefault();
            
            if(notaEntity == null)
            {
                throw new Exception("Nota fiscal não encontrada!");
            }

            // The entity deleted is the one just fetched through the Db context, so DeleteOnSubmit
            // can act on it.
            Db.GetTable<NotaFiscalDeSaidaEntity>().DeleteOnSubmit(notaEntity);
            Db.SubmitChanges();
        }
        /// <summary>
        /// Returns each distinct operation nature (NaturezaDaOperacao) used by any invoice, sorted,
        /// with the sorting done in the database query.
        /// </summary>
        public List<string> ListaNaturezasDeOperacoes()
        {
            var query = Db.GetTable<NotaFiscalDeSaidaEntity>().Select(nota => nota.NaturezaDaOperacao).Distinct();
            return query.OrderBy(n => n).ToList();
        }
        /// <summary>
        /// Attaches items to their invoices, grouped by IdNota; an invoice with no items in the
        /// lookup is left unchanged.
        /// </summary>
        private void anexaItens(IEnumerable<NotaFiscalDeSaida> notas, IEnumerable<NotaFiscalDeSaida.Item> itens)
        {
            var lookupItens = itens.ToLookup(i => i.IdNota);
            foreach (var nota in notas)
            {
                foreach (var item in lookupItens[nota.Id])
                {
                    // Each item is inserted before the current last entry, so whatever entry is
                    // last stays last. If the list already ends with T, items A then B give [A, B,
                    // T]; starting from an empty list, A goes to index 0 and B is then inserted
                    // before it, giving [B, A].
                    var index = nota.Itens.Count == 0 ? 0 : nota.Itens.Count - 1;
                    nota.Itens.Insert(index, item);
                }
            }
        }
        /// <summary>
        /// Appends receivables to each invoice in the order of the list passed in, which the
        /// callers sort by due date.
        /// </summary>
        private void anexaDuplicatas(IEnumerable<NotaFiscalDeSaida> notas, IEnumerable<NotaFiscalDeSaida.Duplicata> duplicatas)
        {
            var lookupDuplicatas = duplicatas.ToLookup(d => d.IdNota);
            foreach (var nota in notas)
            {
                foreach (var duplicata in lookupDuplicatas[nota.Id])
                {
                    nota.Duplicatas.Add(duplicata);
                }
            }
        }
        /// <summary>
        /// Appends volumes to each invoice in the order given, which the callers sort by Id.
        /// </summary>
        private void anexaVolumes(IEnumerable<NotaFiscalDeSaida> notas, IEnumerable<NotaFiscalDeSaida.Volume> volumes)
        {
            var lookupVolumes = volumes.ToLookup(i => i.IdNota);
            foreach (var nota in notas)
            {
                foreach (var volume in lookupVolumes[nota.Id])
                {
                    nota.Volumes.Add(volume);
                }
            }
        }
        /// <summary>
        /// Copies each grain sale contract's description onto the items that refer to it; items
        /// without a contract, or whose contract is not among those given, are left as they are.
        /// </summary>
        private void anexaDescricoesDosContratosDeVendaDeGraos(IEnumerable<NotaFiscalDeSaida> notas, IEnumerable<ContratoDeVendaDeGraos> contratos)
        {
            // ToDictionary throws if the contract list holds the same Id twice.
            var dictionaryContratos = contratos.ToDictionary(c => c.Id);
            foreach (var nota in notas)
            {
                foreach (var item in nota.Itens)
                {
                    if (item.IdContratoDeVendaDeGraos.HasValue)
                    {
                        if (dictionaryContratos.ContainsKey(item.IdContratoDeVendaDeGraos.Value))
                        {
                            item.DescricaoDoContratoDeVendaDeGraos = dictionaryContratos[item.IdContratoDeVendaDeGraos.Value].Descricao;
                        }
                    }
                }
            }
        }
        /// <summary>
        /// Inserts the invoice when its Id is 0 and otherwise updates the stored row, copying
        /// fields from the domain object through the adapter.
        /// </summary>
        private void salvaNota(NotaFiscalDeSaida nota)
        {
            try
            {
                // An Id of 0 marks an invoice never saved.
                if (nota.Id == 0)
                {
                    NotaFiscalDeSaidaEntity entity = new NotaFiscalDeSaidaEntity();
                    new NotaFiscalDeSaidaAdapter().Adapta(nota, entity);
                    Db.GetTable<NotaFiscalDeSaidaEntity>().InsertOnSubmit(entity);
                    Db.SubmitChanges();
                    // The generated Id and TimeStamp exist only after SubmitChanges, and are
                    // copied back so the later save steps and the caller see them.
                    nota.Id = entity.Id;
                    nota.TimeStamp = entity.TimeStamp;
                }
                else
                {
                    NotaFiscalDeSaidaEntity entity = Db.GetTable<NotaFiscalDeSaidaEntity>().Cast<NotaFiscalDeSaidaEntity>()
                                                     .Where(n => n.Id == nota.Id)
                                                     .FirstOrDefault();
                    // An update for an Id with no row fails here; its message matches none of the
                    // constraint names below, so the catch rethrows it unchanged.
                    if(entity == null)
                    {
                        throw new Exception("Nota fiscal não encontrada!");
                    }
                    new NotaFiscalDeSaidaAdapter().Adapta(nota, entity);
                    Db.SubmitChanges();
                    // The TimeStamp is refreshed after every update so that the caller holds the
                    // stored value.
                    nota.TimeStamp = entity.TimeStamp;
                }
            }
            catch(Exception exc)
            {
                // Constraint names are compared in upper case so that the match does not depend on
                // the case used in the database message.
                if(exc.Message.ToUpper().Contains("NotaFiscalDeSaida_UK01".ToUpper()))
                {
                    // The issuer is shown by state registration when the invoice has one and by
                    // company name otherwise.
                    string emitente = nota.IdInscricaoEstadual == null ? nota.NomeDaEmpresa : nota.NumeroENomeDaInscricaoEstadual;
                    throw new Exception(string.Format("Nota {0}/{1} do emitente {2} já consta no sistema!", nota.NumeroNotaFiscal, nota.SerieNotaFiscal, emitente));
                }
                if (exc.Message.ToUpper().Contains("NotaFiscalDeSaida_FK01".ToUpper()))
                {
                    throw new Exception("Emitente não consta no cadastro de empresas!");
                }
                if (exc.Message.ToUpper().Contains("NotaFiscalDeSaida_FK02".ToUpper()))
                {
                    throw new Exception("Destinatário não consta no cadastro de clientes!");
                }
                if (exc.Message.ToUpper().Contains("NotaFiscalDeSaida_FK03".ToUpper()))
                {
                    throw new Exception("Ano não cadastrado!");
                }                
                if (exc.Message.ToUpper().Contains("NotaFiscalDeSaida_FK04".ToUpper()))
                {
                    throw new Exception("Inscrição estadual não cadastrada!");
                }
                if (exc.Message.ToUpper().Contains("NotaFiscalDeSaida_FK05".ToUpper()))
                {
                    throw new Exception("Pesagem inexistente!");
                }
                // A bare throw rethrows the original exception with its stack trace when no known
                // constraint name matches.
                throw;
            }
        }
        /// <summary>
        /// Brings the stored items in line with nota.Itens. Total rows (IsTotal) are skipped in
        /// every phase, so they are never written.
        /// </summary>
        private void salvaItens(NotaFiscalDeSaida nota)
        {
            try
            {
                // The stored items are loaded before anything changes, so only rows that existed
                // at the start can be deleted later.
                var dictionaryItens = Db.GetTable<ItemDeNotaFiscalDeSaidaEntity>()
                .Where(i => i.IdNota == nota.Id)
                .ToDictionary(i => i.Id);

                // Each item with a positive Id must already belong to this invoice; an Id stored
                // under another invoice is not in the dictionary and raises "não encontrado".
                var itensApagar = nota.Itens.Where(i => !i.IsTotal && i.Id > 0);
                foreach (var item in itensApagar)
                {
                    if (!dictionaryItens.ContainsKey(item.Id))
                    {
                        throw new Exception(string.Format("Item {0} não encontrado!", item.Id));
                    }
                    var entity = dictionaryItens[item.Id];
                    new NotaFiscalDeSaidaAdapter().Adapta(item, entity);
                }
                // One SubmitChanges writes all the updates.
                Db.SubmitChanges();

                // An item Id of 0 means a new item, which is tied to the invoice through the
                // entity's IdNota.
                var itensAdicionar = nota.Itens.Where(i => !i.IsTotal && i.Id == 0);

                foreach (var item in itensAdicionar)
                {
                    var entity = new ItemDeNotaFiscalDeSaidaEntity();
                    entity.IdNota = nota.Id;
                    new NotaFiscalDeSaidaAdapter().Adapta(item, entity);
                    Db.GetTable<ItemDeNotaFiscalDeSaidaEntity>().InsertOnSubmit(entity);
                    // Submitting each insert on its own makes the generated Id available to copy
                    // back onto the domain item.
                    Db.SubmitChanges();
                    item.Id = entity.Id;
                    item.IdNota = nota.Id;
                }

                // Stored rows whose Id is no longer among the non-total items are deleted. With
                // stored items 5, 6 and 7 and an invoice holding 5, 7 and a new item, 5 and 7 are
                // updated, the new item is inserted, and 6 is deleted.
                var idsMantidos = nota.Itens.Where(i => !i.IsTotal).Select(i => i.Id).ToList();
                var aExcluir = dictionaryItens.Values.Where(e => !idsMantidos.Contains(e.Id)).ToList();
                Db.GetTable<ItemDeNotaFiscalDeSaidaEntity>().DeleteAllOnSubmit(aExcluir);
                Db.SubmitChanges();
            }
            catch(Exception exc)
            {
                // Foreign key names of the item table are mapped to messages about missing stock
                // items, units, locations, accounts, business units, CFOP or contracts.
                if (exc.Message.ToUpper().Contains("ItemDeNotaFiscalDeSaida_FK02".ToUpper()))
                {
                    throw new Exception("Item de estoque não cadastrado");
                }
                if (exc.Message.ToUpper().Contains("ItemDeNotaFiscalDeSaida_FK03".ToUpper()))
                {
                    throw new Exception("Unidade de medida não cadastrada!");
                }
                if (exc.Message.ToUpper().Contains("ItemDeNotaFiscalDeSaida_FK04".ToUpper()))
                {
                    throw new Exception("Local de armazenagem não cadastrado!");
                }
                if (exc.Message.ToUpper().Contains("ItemDeNotaFiscalDeSaida_FK05".ToUpper()))
                {
                    throw new Exception("Conta contábil não cadastrada!");
                }
                if (exc.Message.ToUpper().Contains("ItemDeNotaFiscalDeSaida_FK06".ToUpper()))
                {
                    throw new Exception("Unidade de negócio não cadastrada!");
                }
                if (exc.Message.ToUpper().Contains("ItemDeNotaFiscalDeSaida_FK07".ToUpper()))
                {
                    throw new Exception("CFOP não cadastrado!");
                }
                if (exc.Message.ToUpper().Contains("ItemDeNotaFiscalDeSaida_FK08".ToUpper()))
                {
                    throw new Exception("Contrato não cadastrado!");
                }
                throw;
            }
        }
        /// <summary>
        /// Brings the receivables for this invoice in line with nota.Duplicatas, updating,
        /// inserting and deleting ContaAReceber rows tagged with Origem "NF Saída" and the invoice
        /// Id.
        /// </summary>
        private void salvaDuplicatas(NotaFiscalDeSaida nota, int idAnoAgricola)
        {
            try
            {
                // First throws when the invoice has no items, so saving receivables requires at
                // least one item. The business unit is taken from the first item only, and null is
                // passed when that item has none.
                UnidadeDeNegocioBO unidadeDeNegocioBO = nota.Itens.First().IdUnidadeDeNegocio.HasValue ? new UnidadeDeNegocioRepository().ConsultaUnidade(nota.Itens.First().IdUnidadeDeNegocio.Value) : null;
                nota.VinculaDuplicatasAUnidadeDeNegocio(unidadeDeNegocioBO);
                // Stored receivables are loaded before any change, so only rows present at the
                // start can be deleted.
                var dictionaryCR = Db.GetTable<ContaAReceber>().Where(c => c.Origem == "NF Saída" && c.IdOrigem == nota.Id).ToDictionary(i => i.Id);
                // A positive IdContaAReceber marks a receivable already stored; its row is
                // overwritten with the invoice's current dates, client, company, number and value.
                var duplicatasApagar = nota.Duplicatas.Where(d => d.IdContaAReceber > 0);
                foreach (var duplicata in duplicatasApagar)
                {
                    if (!dictionaryCR.ContainsKey(duplicata.IdContaAReceber))
                    {
                        throw new Exception(string.Format("Conta a receber {0} não encontrada!", duplicata.IdContaAReceber));
                    }
                    var contaAReceber = dictionaryCR[duplicata.IdContaAReceber];
                    contaAReceber.DataEmissao = nota.DataDeEmissao;
                    contaAReceber.DataFluxoDeCaixa = duplicata.DataVencimento;
                    contaAReceber.DataVencimento = duplicata.DataVencimento;
                    contaAReceber.IdCliente = nota.IdCliente;
                    contaAReceber.IdEmpresa = nota.IdEmpresa;
                    contaAReceber.IdUnidadeDeNegocio = duplicata.IdUnidadeDeNegocio;
                    // Only the series is trimmed: number "123" and series " 1 " give "123/1".
                    contaAReceber.NumeroDocumento = string.Format("{0}/{1}", nota.NumeroNotaFiscal, nota.SerieNotaFiscal.Trim());
                    contaAReceber.NumeroParcela = duplicata.NumeroParcela;
                    contaAReceber.ValorPrincipal = duplicata.Valor;
                }
                Db.SubmitChanges();

                // Receivables with IdContaAReceber 0 are created by the factory, which also
                // receives the agricultural year id.
                var duplicatasAdicionar = nota.Duplicatas.Where(d => d.IdContaAReceber == 0);

                foreach (var duplicata in duplicatasAdicionar)
                {
                    var contaAReceber = new ContaAReceberFactory().Cria(duplicata, nota, idAnoAgricola);
                    Db.GetTable<ContaAReceber>().InsertOnSubmit(contaAReceber);
                    // Each insert is submitted on its own so that the generated Id can be written
                    // back to the duplicata.
                    Db.SubmitChanges();
                    duplicata.IdContaAReceber = contaAReceber.Id;
                }

                // Stored receivables whose Id is no longer on the invoice are deleted.
                var idsMantidos = nota.Duplicatas.Select(d => d.IdContaAReceber).ToList();
                var aExcluir = dictionaryCR.Values.Where(c => !idsMantidos.Contains(c.Id)).ToList();
                Db.GetTable<ContaAReceber>().DeleteAllOnSubmit(aExcluir);
                Db.SubmitChanges();
            }
            catch (Exception exc)
            {
                // When a deleted receivable is referenced through RecebimentoDeTitulo_FK01, the
                // error is reported as an attempt to delete a receivable that has already been
                // received.
                if (exc.Message.ToUpper().Contains("RecebimentoDeTitulo_FK01".ToUpper()))
                {
                    throw new Exception("Não é possível excluir duplicatas já recebidas!");                    
                }
                throw;
            }
        }
        /// <summary>
        /// Brings the stored volumes in line with nota.Volumes by the same update, insert and
        /// delete steps used for items, with no total rows to skip. Errors are not translated here
        /// and propagate unchanged.
        /// </summary>
        private void salvaVolumes(NotaFiscalDeSaida nota)
        {
            // The dictionary holds the volumes stored before this save, which limits what the
            // final step can delete.
            var dictionary = Db.GetTable<VolumeDeNotaFiscalDeSaidaEntity>()
                .Where(i => i.IdNota == nota.Id)
                .ToDictionary(i => i.Id);

            var volumesApagar = nota.Volumes.Where(i => i.Id > 0);
            foreach (var volume in volumesApagar)
            {
                if(!dictionary.ContainsKey(volume.Id))
                {
                    throw new Exception(string.Format("Volume {0} não encontrado!", volume.Id));
                }
                var entity = dictionary[volume.Id];
                new NotaFiscalDeSaidaAdapter().Adapta(volume, entity);
            }
            Db.SubmitChanges();

            // Volumes with Id 0 are inserted one at a time so each gets its generated Id and the
            // invoice Id back.
            var volumesAdicionar = nota.Volumes.Where(i => i.Id == 0);

            foreach (var volume in volumesAdicionar)
            {
                var entity = new VolumeDeNotaFiscalDeSaidaEntity();
                entity.IdNota = nota.Id;
                new NotaFiscalDeSaidaAdapter().Adapta(volume, entity);
                Db.GetTable<VolumeDeNotaFiscalDeSaidaEntity>().InsertOnSubmit(entity);
                Db.SubmitChanges();
                volume.Id = entity.Id;
                volume.IdNota = nota.Id;
            }

            // A stored volume whose Id no longer appears on the invoice is deleted.
            var idsMantidos = nota.Volumes.Select(i => i.Id).ToList();
            var aExcluir = dictionary.Values.Where(e => !idsMantidos.Contains(e.Id)).ToList();
            Db.GetTable<VolumeDeNotaFiscalDeSaidaEntity>().DeleteAllOnSubmit(aExcluir);
            Db.SubmitChanges();
        }
        /// <summary>
        /// Projects volume rows into domain volumes inside the query, so only the listed columns
        /// are read and the order of queryBase is kept.
        /// </summary>
        private List<NotaFiscalDeSaida.Volume> montaVolumes(IQueryable<VolumeDeNotaFiscalDeSaidaEntity> queryBase)
        {
            var query = queryBase
                 .Select(volume => new NotaFiscalDeSaida.Volume
                 {
                     Especie = volume.Especie,
                     Id = volume.Id,
                     IdNota = volume.IdNota,
                     PesoBruto = volume.PesoBruto,
                     PesoLiquido = volume.PesoLiquido,
                     Quantidade = volume.Quantidade
                 });
            return query.ToList();
        }
    }
}
