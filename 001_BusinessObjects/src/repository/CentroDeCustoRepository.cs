/*
 * Reads, writes and deletes cost center records through a LINQ data context, projecting rows into
 * business objects for callers. CriaPool can fill an in-memory pool from the cost center ids
 * referenced by a purchase invoice's accounting classification items. Once that pool exists,
 * ConsultaCentro answers from it instead of the database for every later call on the same
 * instance. Saving inserts or updates depending on whether the id is zero, and foreign key errors
 * on save or delete are turned into readable messages.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Domain.interfaces;
using Domain.bo;
using Domain.entity;
using Domain.service;
using Domain.adapter;
using Domain.dto;

namespace BusinessObjects.repository
{
    public partial class CentroDeCustoRepository : RepositoryBase, ICentroDeCustoRepository
    {
        /// <summary>
        /// Keyed by cost center id. It stays null until CriaPool runs, and while it is null
        /// ConsultaCentro queries the database.
        /// </summary>
        Dictionary<Int32, CentroDeCustoBO> pool;

        /// <summary>
        /// Returns a query that has not run yet, so Where filters added by callers become part of
        /// it before ToList executes it.
        /// </summary>
        private IQueryable<CentroDeCustoBO> QueryCentrosBO
        {
            get
            {
                var centros = Db.GetTable<CentroDeCusto>();

                var centrosBO = centros
                    .Select(centro => new CentroDeCustoBO()
                    {
                        Ativo = centro.Ativo,
                        Capacidade = centro.Capacidade,
                        Id = centro.Id,
                        IdItemDeEstoque = centro.IdItemDeEstoque,
                        IdOrigem = centro.IdOrigem,
                        IdUnidade = centro.IdUnidade,
                        IdUnidadeDeMedida = centro.IdUnidadeDeMedida,
                        Nome = centro.Nome,
                        Origem = centro.Origem,
                        Periodo = centro.Periodo,
                        QuantidadeProduzida = centro.QuantidadeProduzida,
                        TimeStamp = centro.TimeStamp,
                        Tipo = centro.Tipo
                    });
                
                return centrosBO;
            }
        }

        #region ICentroDeCustoRepository Members

        public void CriaPool(NotaFiscalDeCompraBO nota)
        {
            // Items without a cost center are skipped and duplicate ids are collapsed. For
            // example, ids 3, null, 3, 7 give [3, 7].
            var idsCentrosDeCustos = nota
                                .ItensDaClassificacaoContabil
                                .Where(i => i.IdCentroDeCustos.HasValue)
                                .Select(i => i.IdCentroDeCustos.Value)
                                .Distinct().ToList();

            // Replaces any earlier pool as a whole. Requested ids with no matching row are simply
            // absent from the dictionary.
            pool = QueryCentrosBO.Where(c => idsCentrosDeCustos.Contains(c.Id)).ToDictionary(c => c.Id);
        }

        public List<CentroDeCusto> ListaCentrosDeCustos(IEnumerable<Int32> idsCentrosDeCustos)
        {
            var centros = Db.GetTable<CentroDeCusto>();
            
            var retorno = centros
                            .Where(c => idsCentrosDeCustos.Contains(c.Id))
                            .ToList();
            
            return retorno;
        }

        public List<CentroDeCustoBO> ListaCentrosDeCustosBO(IEnumerable<int> idsCentrosDeCustos)
        {
            var retorno = QueryCentrosBO
                            .Where(c => idsCentrosDeCustos.Contains(c.Id))
                            .ToList();
            
            return retorno;
        }

        public List<CentroDeCustoDTO> ListaCentrosDeCustosDaOrigem(String origem)
        {
            var query = QueryCentrosDTO.Where(c => c.Origem == origem);
            return query.ToList();
        }
        
        public List<CentroDeCustoDTO> ListaCentrosDeCustosAtivos()
        {
            return QueryCentrosDTO.Where(c => c.Ativo).ToList();
        }

        /// <summary>
        /// Flags are changed in memory on the given entities and persisted together by the single
        /// SubmitChanges call.
        /// </summary>
        public void AlteraSituacaoDeCentrosDeCustos(IEnumerable<CentroDeCusto> centrosDeCustos, Boolean ativo)
        {
            foreach (var centro in centrosDeCustos)
            {
                centro.Ativo = ativo;
            }
            Db.SubmitChanges();
        }

        public CentroDeCustoBO ConsultaCentro(Int32 idCentro)
        {
            if (pool != null)
            {
                // When a pool exists, an id missing from it returns null even if the row exists in
                // the database.
                if (!pool.ContainsKey(idCentro))
                {
                    return null;
                }

                return pool[idCentro];
            }
            
            return QueryCentrosBO.Where(l => l.Id == idCentro).FirstOrDefault();
        }

        public void SalvaCentro(CentroDeCustoBO centro)
        {
            try
            {
                // An id of zero marks a new record. After the insert, the database-generated Id
                // and TimeStamp are copied back so the caller holds current values.
                if (centro.Id == default(Int32))
                {
                    CentroDeCusto centroDeCusto = new CentroDeCusto();
                    new CentroDeCustoAdapter().Adapta(centro, centroDeCusto);
                    Db.GetTable<CentroDeCusto>().InsertOnSubmit(centroDeCusto);
                    Db.SubmitChanges();

                    centro.Id = centroDeCusto.Id;
                    centro.TimeStamp = centroDeCusto.TimeStamp;
                }
                else
                {
                    // For an existing record, the stored entity is loaded, overwritten from the
                    // business object and submitted. Only the new TimeStamp is copied back.
                    var query = Db.GetTable<CentroDeCusto>().Cast<CentroDeCusto>();
                    CentroDeCusto centroDeCusto = query.Where(t => t.Id == centro.Id).FirstOrDefault();
                    
                    if (centroDeCusto == null)
                    {
                        throw new Exception(String.Format("Centro de custo {0} não cadastrado!", centro.Id));
                    }

                    new CentroDeCustoAdapter().Adapta(centro, centroDeCusto);
                    Db.SubmitChanges();

                    centro.TimeStamp = centroDeCusto.TimeStamp;
                }
            }
            catch (Exception ex)
            {
                // The message is upper-cased before matching, so constraint names containing
                // _FK01, _FK02 or _FK03 map to a missing business unit, unit of measure or stock
                // item. Any other error is rethrown unchanged with its original stack.
                if (ex.Message.ToUpper().Contains("_FK01"))
                {
                    throw new Exception("Unidade de negócio não cadastrada!");
                }
                else if (ex.Message.ToUpper().Contains("_FK02"))
                {
                    throw new Exception("Unidade de medida não cadastrada!");
                }
                else if (ex.Message.ToUpper().Contains("_FK03"))
                {
                    throw new Exception("Item de estoque não cadastrado!");
                }
                else
                {
                    throw;
                }
            }
        }

        public void ExcluiCentro(String origem, Int32 idOrigem)
        {
            try
            {
                var query = Db.GetTable<CentroDeCusto>().Cast<CentroDeCusto>();
                // Looks the record up by origin name and origin id, and deletes the first match.
                CentroDeCusto centroDeCusto = query
                    .Where(c => c.Origem == origem
                        && c.IdOrigem == idOrigem)
                    .FirstOrDefault();
                
                // This exception is thrown inside the try, so it passes through the catch and is
                // rethrown as is, because its message has no _FK.
                if (centroDeCusto == null)
                {
                    throw new Exception("Centro de custos não cadastrado!");
                }

                Db.GetTable<CentroDeCusto>().DeleteOnSubmit(centroDeCusto);
                Db.SubmitChanges();
            }
            catch (Exception ex)
            {
                // On delete, any foreign key failure is reported as the cost center having
                // postings.
                if (ex.Message.ToUpper().Contains("_FK"))
                {
                    throw new Exception("O centro de custos possui lançamentos!");
                }
                else
                {
                    throw;
                }
            }
        }

        #endregion
    }
}
