/*
 * Loads purchase invoices (notas fiscais de fornecedor) into a NotaFiscalDeCompraBO and queues
 * their header, item and retention changes back onto the Db context. Reads go through QueryItens,
 * which hides rows of companies and storage locations outside the permitted lists. The retention
 * query runs only when the invoice total of retentions is non-zero. The factory then builds the
 * BO, and foreign-currency values and freight accounting are added afterwards. The Salva methods
 * map BO objects onto entities with NotaFiscalDeCompraAdapter and only queue inserts and deletes,
 * since none of them calls SubmitChanges.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using BusinessObjects.dataContext;
using Domain.adapter;
using Domain.bo;
using Domain.entity;
using Domain.factory;
using Domain.interfaces;
using Domain.view;

namespace BusinessObjects.repository
{
    public class NotaFiscalDeCompraRepository : RepositoryBase, INotaFiscalDeCompraRepository
    {
        /// <summary>
        /// Each read builds a new EmpresaRepository and fetches a fresh list. Nothing is cached
        /// across calls.
        /// </summary>
        private List<int> idsDasEmpresasPermitidas
        {
            get { return new EmpresaRepository().ListaIdsDasEmpresasPermitidas(); }
        }

        private List<int> idsLocaisDeArmazenagemPermitidos
        {
            get { return new LocalDeArmazenagemRepository().ListaIdsDosLocaisPermitidos(); }
        }

        /// <summary>
        /// A row is visible only if it has a company and that company is permitted. Its storage
        /// location must also be either empty or permitted. For example, an item with no storage
        /// location under a permitted company passes, but any row with a null NotaIdEmpresa is
        /// dropped.
        /// </summary>
        private IQueryable<ViewItemDeNotaFiscalDeFornecedor> QueryItens
        {
            get
            {
                return
                    Db.GetTable<ViewItemDeNotaFiscalDeFornecedor>()
                        .Where(
                            item =>
                            item.NotaIdEmpresa != null &&
                            idsDasEmpresasPermitidas.Contains(item.NotaIdEmpresa.Value) &&
                            (item.ItemIdLocalDeArmazenagem == null ||
                             idsLocaisDeArmazenagemPermitidos.Contains(item.ItemIdLocalDeArmazenagem.Value)));
            }
        }

        /// <summary>
        /// Ordering by Id gives retentions a stable order when they are handed to the factory.
        /// </summary>
        private IQueryable<NotaFiscalDeCompraBO.Retencao> QueryRetencoes
        {
            get
            {
                return Db.GetTable<RetencaoEmNotaFiscalDeFornecedorEntity>()
                    .OrderBy(retencao => retencao.Id)
                    .Select(retencao => new NotaFiscalDeCompraBO.Retencao
                    {
                        Id = retencao.Id,
                        IdNota = retencao.IdNota,
                        TimeStamp = retencao.TimeStamp,
                        NomeDoImposto = retencao.NomeDoImposto,
                        Percentagem = retencao.Percentagem,
                        Valor = retencao.Valor
                    });
            }
        }

        /// <summary>
        /// Returns null when no visible item row exists for the invoice, including when every row
        /// was filtered out by company or storage-location permission.
        /// </summary>
        public NotaFiscalDeCompraBO ConsultaNota(int idNota)
        {
            var produtos = QueryItens.Where(n => n.NotaId == idNota).ToList();
            if (!produtos.Any()) return null;

            // Every view row carries the invoice-level columns, so the first row is enough to read
            // the retention total. A total of 0 skips the retention query and passes an empty
            // list.
            var retencoes = produtos.First().NotaValorTotalDasRetencoes == 0
                                ? new List<NotaFiscalDeCompraBO.Retencao>()
                                : QueryRetencoes.Where(r => r.IdNota == idNota).ToList();

            var nota = new NotaFiscalDeCompraFactory().Cria(produtos, retencoes, new Repositorio());

            // The foreign-currency calculation needs the full list of units of measure, so that
            // list is loaded only when the invoice is linked to foreign-currency purchase orders.
            if (nota.PossuiVinculoComOrdensDeCompraEmMoedaEstrangeira)
            {
                var unidades = new UnidadeDeMedidaRepository().ListaUnidades();
                nota.CalculaValorEmMoedaEstrangeira(unidades);
            }

            // The freight document's classification comes from the "FreteDeCompra" accounting
            // entry for this invoice. If there is no entry, the factory's empty classification is
            // used. Otherwise only the debit-side entries are used.
            if (nota.ConhecimentoDeTransporte != null)
            {
                var lancamento = new LancamentoContabilRepository().Consulta("FreteDeCompra", nota.Id);
                nota.ConhecimentoDeTransporte.ClassificacaoContabil = lancamento == null
                                                        ? new ClassificacaoContabilFactory().Cria()
                                                        : new ClassificacaoContabilFactory().Cria(
                                                              lancamento.Partidas.Where(p => p.ValorDebito.HasValue));
            }

            return nota;
        }

        /// <summary>
        /// Finds rows either by access key or by supplier, number and series together. When
        /// chaveDeAcesso is null, only the second test can match.
        /// </summary>
        public NotaFiscalDeCompraBO ConsultaNota(string chaveDeAcesso, int idFornecedor, int numeroDaNota, string serieDaNota)
        {
            var produtos = QueryItens.Where(n =>
                                            (chaveDeAcesso != null && n.NotaChaveDeAcesso != null &&
                                             n.NotaChaveDeAcesso == chaveDeAcesso) ||
                                            (n.NotaIdFornecedor == idFornecedor &&
                                             n.NotaNumeroNotaFiscal == numeroDaNota &&
                                             n.NotaSerieNotaFiscal == serieDaNota)).ToList();
            if (!produtos.Any()) return null;

            // The invoice id is taken from the first matching row, and retentions are looked up
            // for that id only.
            var idNota = produtos.First().NotaId;

            var retencoes = produtos.First().NotaValorTotalDasRetencoes == 0
                                ? new List<NotaFiscalDeCompraBO.Retencao>()
                                : QueryRetencoes.Where(r => r.IdNota == idNota).ToList();

            var nota = new NotaFiscalDeCompraFactory().Cria(produtos, retencoes, new Repositorio());

            if (nota.PossuiVinculoComOrdensDeCompraEmMoedaEstrangeira)
            {
                var unidades = new UnidadeDeMedidaRepository().ListaUnidades();
                nota.CalculaValorEmMoedaEstrangeira(unidades);
            }

            if (nota.ConhecimentoDeTransporte != null)
            {
                var lancamento = new LancamentoContabilRepository().Consulta("FreteDeCompra", nota.Id);
                nota.ConhecimentoDeTransporte.ClassificacaoContabil = lancamento == null
                                                        ? new ClassificacaoContabilFactory().Cria()
                                                        : new ClassificacaoContabilFactory().Cria(
                                                              lancamento.Partidas.Where(p => p.ValorDebito.HasValue));
            }

            return nota;
        }

        /// <summary>
        /// Fills in the purchase-order unit only for items that are linked to an order item and
        /// still have no unit. If there are none, no query runs.
        /// </summary>
        public void CarregaUnidadesDeMedidaDaOrdemDeCompra(NotaFiscalDeCompraBO nota)
        {
            var itens = nota.Itens.Where(item => item.IdItemDeOrdemDeCompra != null && item.IdUnidadeDeMedidaDaOrdemDeCompra == null).ToList();
            if (!itens.Any()) return;

            // Distinct ids keep the IN list short when several invoice items point at the same
            // order item.
            var idsItens = itens.Select(i => i.IdItemDeOrdemDeCompra.Value).Distinct().ToList();
            var query =
                Db.GetTable<ItemDeOrdemDeCompra>().Where(
                    itemDeOrdem => idsItens.Contains(itemDeOrdem.Id)).Select(
                        itemDeOrdem => new {IdItemDeOrdem = itemDeOrdem.Id, itemDeOrdem.IdUnidadeDeMedida});

            var unidadesDeItensDeOrdemDeCompra = query.ToDictionary(i => i.IdItemDeOrdem);
            foreach (var item in itens)
            {
                // An order item id not found in the table leaves the invoice item's unit null,
                // without raising an error.
                if (unidadesDeItensDeOrdemDeCompra.ContainsKey(item.IdItemDeOrdemDeCompra.Value))
                    item.IdUnidadeDeMedidaDaOrdemDeCompra = unidadesDeItensDeOrdemDeCompra[item.IdItemDeOrdemDeCompra.Value].IdUnidadeDeMedida;
            }
        }

        /// <summary>
        /// An Id of 0 marks a new invoice, which is inserted on submit. Any other Id must already
        /// exist, or an exception is thrown.
        /// </summary>
        public void SalvaNota(NotaFiscalDeCompraBO nota)
        {
            NotaFiscalDeFornecedor entity;
            if (nota.Id == 0)
            {
                entity = new NotaFiscalDeFornecedor();
                new NotaFiscalDeCompraAdapter().Adapta(nota, entity);
                // Attaching the BO's handler lets property changes that the entity raises after
                // this point reach the BO.
                entity.PropertyChanged += nota.BasicEntity_PropertyChanged;
                Db.GetTable<NotaFiscalDeFornecedor>().InsertOnSubmit(entity);
            }
            else
            {
                entity = Db.NotasFiscaisDeFornecedores.Cast<NotaFiscalDeFornecedor>().FirstOrDefault(n => n.Id == nota.Id);
                if (entity == null) throw new Exception("Nota fiscal não encontrada!");
                new NotaFiscalDeCompraAdapter().Adapta(nota, entity);
                entity.PropertyChanged += nota.BasicEntity_PropertyChanged;
            }
        }

        /// <summary>
        /// Reconciles the stored item rows with nota.Itens. Items with Id &gt; 0 update their
        /// stored row, and Id 0 items are queued for insert. Items with a negative Id are neither
        /// updated nor inserted.
        /// </summary>
        public void SalvaItens(NotaFiscalDeCompraBO nota)
        {
            var itensComBoNovos = new List<NotaFiscalDeCompraBO.Item>();
            var itensComEntityNovos = new List<ItemDeNotaFiscalDeFornecedorEntity>();

            // update existent entity
            var itensDaBase = Db.GetTable<ItemDeNotaFiscalDeFornecedorEntity>().Where(i => i.IdNota == nota.Id).ToDictionary(i => i.Id, i => i);
            var itensQueDevemSerAlterados = nota.Itens.Where(i => i.Id > 0);
            foreach (var itemComBo in itensQueDevemSerAlterados)
            {
                // An item that claims a stored Id but is not among this invoice's rows aborts the
                // save with an exception.
                if (!itensDaBase.ContainsKey(itemComBo.Id))
                    throw new Exception(string.Format("Item {0} não encontrado!", itemComBo.Id));
                var itemComEntity = itensDaBase[itemComBo.Id];
                new NotaFiscalDeCompraAdapter().Adapta(itemComBo, itemComEntity, nota.Id);
                itemComEntity.PropertyChanged += itemComBo.BasicEntity_PropertyChanged;
                itensComBoNovos.Add(itemComBo);
                itensComEntityNovos.Add(itemComEntity);
            }

            // insert new entity
            var itensNovos = nota.Itens.Where(i => i.Id == 0);
            foreach (var itemComBo in itensNovos)
            {
                // IdNota is taken from nota.Id as it is at this moment.
                var itemComEntity = new ItemDeNotaFiscalDeFornecedorEntity {IdNota = nota.Id};
                new NotaFiscalDeCompraAdapter().Adapta(itemComBo, itemComEntity, nota.Id);
                itemComEntity.PropertyChanged += itemComBo.BasicEntity_PropertyChanged;
                Db.GetTable<ItemDeNotaFiscalDeFornecedorEntity>().InsertOnSubmit(itemComEntity);
                itensComBoNovos.Add(itemComBo);
                itensComEntityNovos.Add(itemComEntity);
            }

            // delete
            var idsMantidos = nota.Itens.Select(i=>i.Id).ToList();
            var itensParaDeletar = itensDaBase.Values.Where(e => !idsMantidos.Contains(e.Id)).ToList();
            Db.GetTable<ItemDeNotaFiscalDeFornecedorEntity>().DeleteAllOnSubmit(itensParaDeletar);
        }

        /// <summary>
        /// Follows the same update, insert and delete steps as SalvaItens, but for
        /// nota.Retencoes.Itens.
        /// </summary>
        public void SalvaRetencoes(NotaFiscalDeCompraBO nota)
        {
            var itensComBoNovos = new List<NotaFiscalDeCompraBO.Retencao>();
            var itensComEntityNovos = new List<RetencaoEmNotaFiscalDeFornecedorEntity>();

            // update existent entity
            var itensDaBase = Db.GetTable<RetencaoEmNotaFiscalDeFornecedorEntity>().Where(r => r.IdNota == nota.Id).ToDictionary(i => i.Id, i => i);
            var itensQueDevemSerAlterados = nota.Retencoes.Itens.Where(r => r.Id > 0).ToList();
            foreach (var itemComBo in itensQueDevemSerAlterados)
            {
                if (!itensDaBase.ContainsKey(itemComBo.Id))
                    throw new Exception(string.Format("Retenção {0} não encontrada!", itemComBo.Id));
                var itemComEntity = itensDaBase[itemComBo.Id];
                new NotaFiscalDeCompraAdapter().Adapta(itemComBo, itemComEntity, nota.Id);
                itemComEntity.PropertyChanged += itemComBo.BasicEntity_PropertyChanged;
                itensComBoNovos.Add(itemComBo);
                itensComEntityNovos.Add(itemComEntity);
            }

            // insert new entity
            var itensNovos = nota.Retencoes.Itens.Where(r => r.Id == 0).ToList();
            foreach (var itemComBo in itensNovos)
            {
                var itemComEntity = new RetencaoEmNotaFiscalDeFornecedorEntity { IdNota = nota.Id };
                new NotaFiscalDeCompraAdapter().Adapta(itemComBo, itemComEntity, nota.Id);
                itemComEntity.PropertyChanged += itemComBo.BasicEntity_PropertyChanged;
                Db.GetTable<RetencaoEmNotaFiscalDeFornecedorEntity>().InsertOnSubmit(itemComEntity);
                itensComBoNovos.Add(itemComBo);
                itensComEntityNovos.Add(itemComEntity);
            }

            // delete
            var idsMantidos = nota.Retencoes.Itens.Where(r => r.Valor > 0).Select(r => r.Id).ToList();
            var itensParaDeletar = itensDaBase.Values.Where(e => !idsMantidos.Contains(e.Id)).ToList();
            Db.GetTable<RetencaoEmNotaFiscalDeFornecedorEntity>().DeleteAllOnSubmit(itensParaDeletar);
        }
    }
}
