/*
 * Reads, saves and deletes foreign-currency document records in the table that the inherited Db
 * context exposes, where a record belongs to another document through a type string plus that
 * document's id. Every read builds a query over that table and hands it to montaDocumentos, which
 * orders the rows by Id and copies each into a new business object. The save methods copy business
 * objects onto entities through DocumentoEmMoedaEstrangeiraAdapter and call SubmitChanges once.
 * Errors whose message names the UK01 or FK01 constraint become Portuguese messages, and all other
 * errors are rethrown unchanged.
 */
using System.Collections.Generic;
using System.Linq;
using Domain.adapter;
using Domain.bo;
using Domain.entity;
using Domain.vo;

namespace BusinessObjects.repository
{
    public class DocumentoEmMoedaEstrangeiraRepository : RepositoryBase
    {
        /// <summary>
        /// Returns null when no row matches. When several rows share the same type and document id,
        /// montaDocumentos loads them all, and the one with the lowest Id is returned.
        /// </summary>
        public DocumentoEmMoedaEstrangeira ConsultaDocumento(string tipoDeDocumento, int idDocumento)
        {
            var documento = Db.GetTable<DocumentoEmMoedaEstrangeiraEntity>().Cast<DocumentoEmMoedaEstrangeiraEntity>().Where(d => d.TipoDeDocumento == tipoDeDocumento && d.IdDocumento == idDocumento);
            
            return montaDocumentos(documento).FirstOrDefault();
        }

        /// <summary>
        /// The id sequence is used inside the query filter, so an empty sequence matches nothing
        /// and yields an empty list.
        /// </summary>
        public List<DocumentoEmMoedaEstrangeira> ListaDocumentos(string tipoDeDocumento, IEnumerable<int> idsDocumentos)
        {
            var documentos = Db.GetTable<DocumentoEmMoedaEstrangeiraEntity>().Where(documento => documento.TipoDeDocumento == tipoDeDocumento && idsDocumentos.Contains(documento.IdDocumento));
            
            return montaDocumentos(documentos);
        }

        /// <summary>
        /// Joins on an anonymous key of type plus id, so only documents whose TipoDeDocumento is
        /// exactly "Conta a Pagar" match a payable's Id. A payable with no document adds nothing. A
        /// payable listed twice in the input makes its document appear twice in the result.
        /// </summary>
        public List<DocumentoEmMoedaEstrangeira> ListaDocumentos(IEnumerable<ContaAPagar> contasAPagar)
        {
            var querqableContasAPagar = contasAPagar.AsQueryable();
            var documentos = Db.GetTable<DocumentoEmMoedaEstrangeiraEntity>();
            // The key shapes on both sides must have the same property names and types in the same
            // order, or the anonymous types differ and the join does not compile.
            var documentosDeContasAPagar = querqableContasAPagar.Join(documentos, 
                                                                  contaAPagar => new {TipoDeDocumento = "Conta a Pagar", IdDocumento = contaAPagar.Id},
                                                                  documento => new { documento.TipoDeDocumento, documento.IdDocumento },
                                                                  (contaAPagar, documento) => documento);

            return montaDocumentos(documentosDeContasAPagar);
        }

        /// <summary>
        /// Same join as the payables overload, but it matches the literal type "Conta a Receber"
        /// against each receivable's Id.
        /// </summary>
        public List<DocumentoEmMoedaEstrangeira> ListaDocumentos(IEnumerable<ContaAReceber> contasAReceber)
        {
            var querqableContasAReceber = contasAReceber.AsQueryable();
            var documentos = Db.GetTable<DocumentoEmMoedaEstrangeiraEntity>();
            var documentosDeContasAReceber = querqableContasAReceber.Join(documentos,
                                                                      contaAReceber => new { TipoDeDocumento = "Conta a Receber", IdDocumento = contaAReceber.Id },
                                                                      documento => new { documento.TipoDeDocumento, documento.IdDocumento },
                                                                      (contaAReceber, documento) => documento);

            return montaDocumentos(documentosDeContasAReceber);
        }

        /// <summary>
        /// Same join as the payables overload, but it matches the literal type "Ordem de Compra"
        /// against each purchase order's Id.
        /// </summary>
        public List<DocumentoEmMoedaEstrangeira> ListaDocumentos(IEnumerable<OrdemDeCompra> ordensDeCompra)
        {
            var querqableOrdensDeCompra = ordensDeCompra.AsQueryable();
            var documentos = Db.GetTable<DocumentoEmMoedaEstrangeiraEntity>();
            var documentosDeOrdensDeCompra = querqableOrdensDeCompra.Join(documentos,
                                                                      ordemDeCompra => new { TipoDeDocumento = "Ordem de Compra", IdDocumento = ordemDeCompra.Id },
                                                                      documento => new { documento.TipoDeDocumento, documento.IdDocumento },
                                                                      (ordemDeCompra, documento) => documento);

            return montaDocumentos(documentosDeOrdensDeCompra);
        }

        /// <summary>
        /// An Id of 0 marks a new document. It is inserted and submitted, and then the generated Id
        /// and TimeStamp are copied back, so the caller's object matches the stored row. Any other
        /// Id must already exist, and that row is overwritten.
        /// </summary>
        public void SalvaDocumento(DocumentoEmMoedaEstrangeira documento)
        {
            try
            {
                if (documento.Id == 0)
                {
                    var entity = new DocumentoEmMoedaEstrangeiraEntity();
                    new DocumentoEmMoedaEstrangeiraAdapter().Adapta(documento, entity);
                    Db.GetTable<DocumentoEmMoedaEstrangeiraEntity>().InsertOnSubmit(entity);
                    Db.SubmitChanges();

                    // These values exist only after SubmitChanges has run, so reading them earlier
                    // would return the entity's unsaved values.
                    documento.Id = entity.Id;
                    documento.TimeStamp = entity.TimeStamp;
                    return;
                }

                var entityBanco = Db.GetTable<DocumentoEmMoedaEstrangeiraEntity>().Cast<DocumentoEmMoedaEstrangeiraEntity>().Where(d => d.Id == documento.Id).FirstOrDefault();
                if (entityBanco == null)
                    throw new System.Exception(string.Format("Documento em moeda estrangeira {0} não encontrado!", documento.Id));
                new DocumentoEmMoedaEstrangeiraAdapter().Adapta(documento, entityBanco);
                Db.SubmitChanges();
                // Only TimeStamp is refreshed on updates, because the Id is already known.
                documento.TimeStamp = entityBanco.TimeStamp;
            }
            catch (System.Exception ex)
            {
                // The message is upper-cased so the constraint name matches whatever case the
                // database uses. UK01 is taken to mean a duplicate document, and FK01 a currency
                // that is not registered.
                if (ex.Message.ToUpper().Contains("DOCUMENTOEMMOEDAESTRANGEIRA_UK01"))
                    throw new System.Exception("Documento em moeda estrangeira já consta no sistema!");

                if (ex.Message.ToUpper().Contains("DOCUMENTOEMMOEDAESTRANGEIRA_FK01"))
                    throw new System.Exception("Moeda não cadastrada!");

                // A bare throw keeps the original exception and its stack trace.
                throw;
            }
        }

        /// <summary>
        /// Inserts every item whatever its Id, with a single submit. The generated Id and TimeStamp
        /// are not copied back to the business objects.
        /// </summary>
        public void SalvaNovosDocumentos(IEnumerable<DocumentoEmMoedaEstrangeira> documentos)
        {
            try
            {
                foreach (var documento in documentos)
                {
                    var entity = new DocumentoEmMoedaEstrangeiraEntity();
                    new DocumentoEmMoedaEstrangeiraAdapter().Adapta(documento, entity);
                    Db.GetTable<DocumentoEmMoedaEstrangeiraEntity>().InsertOnSubmit(entity);
                }

                Db.SubmitChanges();
            }
            catch (System.Exception ex)
            {
                if (ex.Message.ToUpper().Contains("DOCUMENTOEMMOEDAESTRANGEIRA_UK01"))
                    throw new System.Exception("Documento em moeda estrangeira já consta no sistema!");

                if (ex.Message.ToUpper().Contains("DOCUMENTOEMMOEDAESTRANGEIRA_FK01"))
                    throw new System.Exception("Moeda não cadastrada!");

                throw;
            }
        }

        /// <summary>
        /// Mixes inserts and updates in one submit. Objects whose Id matches a stored row update
        /// that row, and the rest get a fresh entity.
        /// </summary>
        public void SalvaDocumentos(IEnumerable<DocumentoEmMoedaEstrangeira> documentos)
        {
            var querybleDocumentos = documentos.AsQueryable();
            var documentosBanco = Db.GetTable<DocumentoEmMoedaEstrangeiraEntity>();
            // This runs before the try, so its errors skip the message translation. If two input
            // objects share an Id that exists in the table, both map to the same row, and
            // ToDictionary throws on the duplicate key.
            var documentosParaAlterar = querybleDocumentos.Join(documentosBanco, bo => bo.Id, entity => entity.Id, (bo, entity) => entity).ToDictionary(e => e.Id);
            try
            {
                foreach (var documento in documentos)
                {
                    var entity = documentosParaAlterar.ContainsKey(documento.Id) ? documentosParaAlterar[documento.Id] : new DocumentoEmMoedaEstrangeiraEntity();
                    new DocumentoEmMoedaEstrangeiraAdapter().Adapta(documento, entity);
                    // Only entities whose Id is still 0 after adapting are queued for insert.
                    // Loaded entities are not queued, because SubmitChanges saves the changes the
                    // adapter made to them.
                    if (entity.Id == 0)
                        Db.GetTable<DocumentoEmMoedaEstrangeiraEntity>().InsertOnSubmit(entity);
                }
                Db.SubmitChanges();
            }
            catch (System.Exception ex)
            {
                if (ex.Message.ToUpper().Contains("DOCUMENTOEMMOEDAESTRANGEIRA_UK01"))
                    throw new System.Exception("Documento em moeda estrangeira já consta no sistema!");

                if (ex.Message.ToUpper().Contains("DOCUMENTOEMMOEDAESTRANGEIRA_FK01"))
                    throw new System.Exception("Moeda não cadastrada!");

                throw;
            }
        }

        /// <summary>
        /// Deletes only the first matching row. When nothing matches, it returns without
        /// submitting.
        /// </summary>
        public void ExcluiDocumento(string tipoDeDocumento, int idDocumento)
        {
            var documentos = Db.GetTable<DocumentoEmMoedaEstrangeiraEntity>().Cast<DocumentoEmMoedaEstrangeiraEntity>().Where(d => d.TipoDeDocumento == tipoDeDocumento && d.IdDocumento == idDocumento);
            var documento = documentos.FirstOrDefault();

            if (documento == null)
                return;

            Db.GetTable<DocumentoEmMoedaEstrangeiraEntity>().DeleteOnSubmit(documento);
            Db.SubmitChanges();
        }

        public void ExcluiDocumentos(string tipoDeDocumento, IEnumerable<int> idsDocumentos)
        {
            // Every row of the given type whose document id is in the sequence is loaded and then
            // deleted in one submit. An empty or unmatched sequence submits nothing to delete.
            var documentos = Db.GetTable<DocumentoEmMoedaEstrangeiraEntity>().Cast<DocumentoEmMoedaEstrangeiraEntity>().Where(d => d.TipoDeDocumento == tipoDeDocumento && idsDocumentos.Contains(d.IdDocumento));
            var lDocumentos = documentos.ToList();

            Db.GetTable<DocumentoEmMoedaEstrangeiraEntity>().DeleteAllOnSubmit(lDocumentos);
            Db.SubmitChanges();
        }
        
        /// <summary>
        /// ToList runs the query at once. The results are new business objects rather than tracked
        /// entities, so editing them changes nothing in the table until they are passed to a save
        /// method.
        /// </summary>
        private List<DocumentoEmMoedaEstrangeira> montaDocumentos(IQueryable<DocumentoEmMoedaEstrangeiraEntity> queryBase)
        {
            // Ordering by Id gives callers a stable order. It also decides which row
            // ConsultaDocumento returns when there are duplicates.
            var resultado = (from d in queryBase.OrderBy(d => d.Id)
                             select new DocumentoEmMoedaEstrangeira
                                     {
                                         Id = d.Id,
                                         TimeStamp = d.TimeStamp,
                                         IdMoeda = d.IdMoeda,
                                         DataDoCambioFinal = d.DataDoCambioFinal,
                                         DataDoCambioInicial = d.DataDoCambioInicial,
                                         IdDocumento = d.IdDocumento,
                                         TaxaDeCambioFinal = d.TaxaDeCambioFinal,
                                         TaxaDeCambioInicial = d.TaxaDeCambioInicial,
                                         TipoDeDocumento = d.TipoDeDocumento,
                                         ValorDaVariacaoCambialDoPrincipal = d.ValorDaVariacaoCambialDoPrincipal,
                                         ValorDaVariacaoCambialDosJuros = d.ValorDaVariacaoCambialDosJuros,
                                         ValorDaVariacaoCambialTotal = d.ValorDaVariacaoCambialTotal,
                                         ValorDosJuros = d.ValorDosJuros,
                                         ValorDosJurosAoCambioFinal = d.ValorDosJurosAoCambioFinal,
                                         ValorDosJurosAoCambioInicial = d.ValorDosJurosAoCambioInicial,
                                         ValorPrincipal = d.ValorPrincipal,
                                         ValorPrincipalAoCambioFinal = d.ValorPrincipalAoCambioFinal,
                                         ValorPrincipalAoCambioInicial = d.ValorPrincipalAoCambioInicial,
                                         ValorTotal = d.ValorTotal,
                                         ValorTotalAoCambioFinal = d.ValorTotalAoCambioFinal,
                                         ValorTotalAoCambioInicial = d.ValorTotalAoCambioInicial,
                                         SituacaoDoCambio = SituacaoDeCambio.Situacao(d.IdSituacaoDoCambio)
                                     }).ToList();
            return resultado;
        }
    }
}
