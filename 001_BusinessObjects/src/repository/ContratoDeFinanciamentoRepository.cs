/*
 * Reads and writes financing contracts through the table context Db inherited from RepositoryBase.
 * Two private properties build deferred queries: one maps contract rows to BO objects for single
 * lookups, and the other joins contracts with company and supplier rows into DTOs that carry their
 * names for listings. SalvaContrato decides between insert and update by the BO's Id, copies the
 * BO's values onto a tracked entity through the adapter, and subscribes the BO to the entity's
 * PropertyChanged event. Changes are only queued on Db, so saving them needs a later submit on the
 * same context.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Domain.interfaces;
using System.Linq.Expressions;
using Domain.entity;
using Domain.bo;
using Domain.dto;

namespace BusinessObjects.repository
{
    public class ContratoDeFinanciamentoRepository : RepositoryBase, IContratoDeFinanciamentoRepository
    {
        /// <summary>
        /// The query is deferred, so nothing runs until a caller filters it and reads it, and
        /// ConsultaContrato's filter is applied in that query.
        /// </summary>
        private IQueryable<ContratoDeFinanciamentoBO> QueryContratosBO
        {
            get
            {
                var query = from contrato in Db.GetTable<ContratoDeFinanciamentoEntity>()
                            select new ContratoDeFinanciamentoBO()
                            {
                                DataDaContratacao = contrato.DataDaContratacao,
                                Id = contrato.Id,
                                IdEmpresa = contrato.IdEmpresa,
                                IdFornecedor = contrato.IdFornecedor,
                                NumeroDoContrato = contrato.NumeroDoContrato
                            };

                return query;

            }
        }

        private IQueryable<ContratoDeFinanciamentoDTO> QueryContratosDTO
        {
            get
            {
                // Both joins are inner joins, so a contract whose IdEmpresa or IdFornecedor has no
                // matching row is left out of the DTO results.
                var query = Db.GetTable<ContratoDeFinanciamentoEntity>()
                    .Join(Db.GetTable<Empresa>(),
                          contrato => contrato.IdEmpresa,
                          empresa => empresa.Id,
                          (contrato, empresa) => new
                          {
                              contrato = contrato,
                              empresa = empresa
                          }
                    ).Join(Db.GetTable<ClienteFornecedorEntity>(),
                           h => h.contrato.IdFornecedor,
                           fornecedor => fornecedor.Id,
                            (_h, fornecedor) => new ContratoDeFinanciamentoDTO()
                            {
                                DataDaContratacao = _h.contrato.DataDaContratacao,
                                Id = _h.contrato.Id,
                                IdEmpresa = _h.contrato.IdEmpresa,
                                IdFornecedor = _h.contrato.IdFornecedor,
                                NomeDaEmpresa = _h.empresa.RazaoSocial,
                                NomeDoFornecedor = fornecedor.Nome,
                                NumeroDoContrato = _h.contrato.NumeroDoContrato
                            });

                return query;

            }
        }

        public ContratoDeFinanciamentoBO ConsultaContrato(int idContrato)
        {
            // Returns null when no contract has that id.
            return QueryContratosBO.FirstOrDefault(c => c.Id == idContrato);
        }


        public List<ContratoDeFinanciamentoDTO> ListaContratosDaEmpresaEFornecedor(int idEmpresa, int idFornecedor)
        {
            // The filters are combined with AND on the deferred query, and ToList then runs it
            // once with the rows sorted by contract date, oldest first.
            var query = QueryContratosDTO;

            query = query.Where(c => c.IdEmpresa == idEmpresa);
            query = query.Where(c => c.IdFornecedor == idFornecedor);
            query = query.OrderBy(c => c.DataDaContratacao);

            return query.ToList();
        }

        public void SalvaContrato(ContratoDeFinanciamentoBO contrato)
        {
            // An Id of 0 marks a contract that has not been stored yet.
            if (contrato.Id == 0)
            {

                ContratoDeFinanciamentoEntity contratoEntity = new ContratoDeFinanciamentoEntity();
                // The empty entity is queued for insert before the adapter fills it, and the
                // insert happens only when Db is later submitted.
                Db.GetTable<ContratoDeFinanciamentoEntity>().InsertOnSubmit(contratoEntity);
                new Domain.adapter.ContratoDeFinanciamentoAdapter().Adapta(contrato, contratoEntity);

                // Property changes raised by the new entity are passed on to the BO's handler.
                contratoEntity.PropertyChanged += new System.ComponentModel.PropertyChangedEventHandler(contrato.BasicEntity_PropertyChanged);

            }
            else
            {
                var testQuery = from t in Db.GetTable<ContratoDeFinanciamentoEntity>().Cast<ContratoDeFinanciamentoEntity>()
                                where t.Id == contrato.Id
                                select t;

                ContratoDeFinanciamentoEntity contratoEntity = testQuery.FirstOrDefault();
                // A non-zero id with no stored contract throws instead of falling back to an
                // insert.
                if (contratoEntity == null)
                {
                    throw new Exception(String.Format("Local {0} não cadastrado!", contrato.Id));
                }
                // Values are copied onto the tracked entity, so the update is queued on Db without
                // any further call.
                new Domain.adapter.ContratoDeFinanciamentoAdapter().Adapta(contrato, contratoEntity);
                contratoEntity.PropertyChanged += new System.ComponentModel.PropertyChangedEventHandler(contrato.BasicEntity_PropertyChanged);

            }
        }
    }
}
