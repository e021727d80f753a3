/*
 * Reads, saves, deletes and re-dates transfers between accounts through the Db data context. Reads
 * go through QueryTransferenciaDTO. Saves and deletes go through the LINQ table and SubmitChanges,
 * with TransferenciaEntreContasAdapter copying the business object onto the entity. AlteraData
 * instead runs two raw SQL updates inside Db.Transaction, so a transfer and its financial
 * movements get the same date.
 */
using System;
using System.Linq;
using System.Data.Common;
using Domain.dto;
using Domain.bo;
using Domain.entity;
using Domain.adapter;
using Domain.interfaces;
using BusinessObjects.dataContext;

namespace BusinessObjects.repository
{
    public partial class TransferenciaEntreContasRepository : RepositoryBase, ITransferenciaEntreContasRepository
    {
        public TransferenciaEntreContasDTO ConsultaTransferenciaDTO(int idTransferencia)
        {
            return QueryTransferenciaDTO.FirstOrDefault(t => t.Id == idTransferencia);
        }

        public TransferenciaEntreContasDTO ConsultaUltimaTransferenciaDTO(int idTipoDeTransferencia, int idEmpresaDeOrigem, int idEmpresaDeDestino)
        {
            // All three filters must match. Ordering by Data descending makes FirstOrDefault
            // return the newest match, or null if there is none.
            return QueryTransferenciaDTO.Where(t => t.IdTipoDeTransferencia == idTipoDeTransferencia)
                                        .Where(t => t.IdEmpresaDeOrigem == idEmpresaDeOrigem)
                                        .Where(t => t.IdEmpresaDeDestino == idEmpresaDeDestino)
                                        .OrderByDescending(t => t.Data)
                                        .FirstOrDefault();
        }

        public void SalvaTransferencia(TransferenciaEntreContasBO transferencia)
        {
            TransferenciaEntreContasEntity novaTransferencia;

            try
            {
                // Id 0 marks a transfer not yet stored, so it is inserted. Any other id must match
                // an existing row, which is loaded and overwritten by the adapter.
                if (transferencia.Id == 0)
                {
                    novaTransferencia = new TransferenciaEntreContasEntity();

                    new TransferenciaEntreContasAdapter().Adapta(transferencia, novaTransferencia);

                    Db.GetTable<TransferenciaEntreContasEntity>().InsertOnSubmit(novaTransferencia);
                }
                else
                {
                    novaTransferencia = Db.GetTable<TransferenciaEntreContasEntity>().Cast<TransferenciaEntreContasEntity>().FirstOrDefault(t => t.Id == transferencia.Id);
                    // An unknown id raises an exception instead of inserting a new row.
                    if (novaTransferencia == null)
                    {
                        throw new Exception("Transferência não encontrada!");
                    }

                    new TransferenciaEntreContasAdapter().Adapta(transferencia, novaTransferencia);
                }

                Db.SubmitChanges(); //Feito para ativar o default do banco de dados das colunas Datas

                // These are read only after SubmitChanges, so the database-generated Id and
                // TimeStamp reach the caller. A transfer sent with Id 0 comes back with its
                // assigned id.
                transferencia.Id = novaTransferencia.Id;
                transferencia.TimeStamp = novaTransferencia.TimeStamp;
            }
            catch (Exception Ex)
            {
                throw;
            }
        }

        /// <summary>
        /// The row is loaded first, so an unknown id throws instead of deleting nothing.
        /// </summary>
        public void ExcluiTransferencia(int idTransferencia)
        {
            var tabelaDeTransferencia = Db.GetTable<TransferenciaEntreContasEntity>();

            try
            {
                var transferencia = tabelaDeTransferencia.Cast<TransferenciaEntreContasEntity>().FirstOrDefault(t => t.Id == idTransferencia);
                if (transferencia == null)
                {
                    throw new Exception("Transferência não encontrada!");
                }

                tabelaDeTransferencia.DeleteOnSubmit(transferencia);

                Db.SubmitChanges();
            }
            catch (Exception Ex)
            {
                throw;
            }
        }

        /// <summary>
        /// The SQL bypasses change tracking, so entities already loaded in Db keep their old Data
        /// until they are reloaded.
        /// </summary>
        public void AlteraData(int idTransferencia, DateTime data)
        {
            DbCommand cmdTransferencia = Db.Connection.CreateCommand();
            // Both commands join Db.Transaction, so the two updates commit or roll back together.
            cmdTransferencia.Transaction = Db.Transaction;
            cmdTransferencia.CommandText = "update TransferenciaEntreContas set data = @data where id = @idTransferencia;";

            cmdTransferencia.AddParameter("@idTransferencia", idTransferencia);
            cmdTransferencia.AddParameter("@data", data);

            cmdTransferencia.ExecuteNonQuery();

            // Every MovimentacaoFinanceira row linked to the transfer gets the new date. If none
            // is linked, nothing is updated.
            DbCommand cmdMovimentacaoFinanceira = Db.Connection.CreateCommand();
            cmdMovimentacaoFinanceira.Transaction = Db.Transaction;
            cmdMovimentacaoFinanceira.CommandText = "update MovimentacaoFinanceira set data = @data where idTransferencia = @idTransferencia;";

            cmdMovimentacaoFinanceira.AddParameter("@idTransferencia", idTransferencia);
            cmdMovimentacaoFinanceira.AddParameter("@data", data);

            cmdMovimentacaoFinanceira.ExecuteNonQuery();
        }
    }
}
