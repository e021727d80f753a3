/*
 * Reads, deletes and saves payroll parameters, each linking an accounting account (ContaContabil)
 * to a supplier (ClienteFornecedorEntity), through the shared Db context. Lista joins each
 * parameter row to its account and supplier to build display objects. Exclui and Salva load the
 * row by id and throw when it is missing. Salva inserts when the id is 0 and otherwise updates,
 * copying fields through atualizaEntity.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Domain.bo;
using Domain.entity;

namespace BusinessObjects.repository
{
    public partial class ParametroDeFolhaDePagamentoRepository : RepositoryBase
    {
        public List<ParametroDeFolhaDePagamento> Lista()
        {
            // Both joins are inner joins, so a parameter whose account or supplier row is missing
            // is left out of the list.
            var parametros = Db.GetTable<ParametroDeFolhaDePagamentoEntity>()
                .Join(Db.GetTable<ContaContabil>(), parametro => parametro.IdContaContabil, conta => conta.Id,
                    (parametro, conta) => new { parametro, conta })
                .Join(Db.GetTable<ClienteFornecedorEntity>(), h => h.parametro.IdFornecedor, fornecedor => fornecedor.Id,
                    (h, fornecedor) => new ParametroDeFolhaDePagamento {
                        CodigoReduzidoDaContaContabil = h.conta.CodigoReduzido, Id = h.parametro.Id,
                        IdContaContabil = h.parametro.IdContaContabil, IdFornecedor = h.parametro.IdFornecedor,
                        NomeDaContaContabil = h.conta.Nome, NomeDoFornecedor = fornecedor.Nome,
                        TimeStamp = h.parametro.TimeStamp
                    });

            // The query runs against the database only here, when ToList materializes it.
            return parametros.ToList<ParametroDeFolhaDePagamento>();
        }

        public void Exclui(int id)
        {
            var retorno = Db.GetTable<ParametroDeFolhaDePagamentoEntity>()
                .Where(p => p.Id == id).FirstOrDefault<ParametroDeFolhaDePagamentoEntity>();

            // An unknown id is reported as an error rather than being ignored, unlike
            // PermissaoPastaRepository.Exclui.
            if (retorno == null)
                throw new Exception("Parâmetro não encontrado!");

            Db.GetTable<ParametroDeFolhaDePagamentoEntity>().DeleteOnSubmit(retorno);
            Db.SubmitChanges();
        }

        public void Salva(ParametroDeFolhaDePagamento parametro)
        {
            ParametroDeFolhaDePagamentoEntity retorno;

            try
            {
                // An id of 0 marks a parameter not yet stored, so it is inserted instead of looked
                // up.
                if (parametro.Id == 0)
                {
                    retorno = new ParametroDeFolhaDePagamentoEntity();
                    atualizaEntity(parametro, retorno);

                    Db.GetTable<ParametroDeFolhaDePagamentoEntity>().InsertOnSubmit(retorno);
                    Db.SubmitChanges();
                    // The id assigned when the insert is submitted is copied back, so a later
                    // Salva call with the same object updates the row instead of inserting it
                    // again.
                    parametro.Id = retorno.Id;

                    return;
                }
                
                retorno = Db.GetTable<ParametroDeFolhaDePagamentoEntity>().Cast<ParametroDeFolhaDePagamentoEntity>()
                .Where(p => p.Id == parametro.Id).FirstOrDefault<ParametroDeFolhaDePagamentoEntity>();

                if (retorno == null)
                    throw new Exception("Parâmetro não encontrado!");

                atualizaEntity(parametro, retorno);
                Db.SubmitChanges();                
            }
            catch (Exception e)
            {
                // A message containing "_UK01" is read as the account already being used by
                // another setting; any other error is raised again to the caller.
                if (e.Message.ToUpper().Contains("_UK01"))
                {
                    throw new Exception("Conta já utilizada!");
                }
                throw;
            }
        }

        /// <summary>
        /// Copies the caller's values onto the entity; only the account, the supplier and the
        /// timestamp are carried over.
        /// </summary>
        private void atualizaEntity(ParametroDeFolhaDePagamento parametro, ParametroDeFolhaDePagamentoEntity entity)
        {
            Copia(parametro.TimeStamp, entity.TimeStamp);
            entity.IdContaContabil = parametro.IdContaContabil;
            entity.IdFornecedor = parametro.IdFornecedor;
        }
    }
}
