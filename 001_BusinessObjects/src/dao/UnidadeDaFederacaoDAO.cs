/*
 * Reads and saves federative-unit rows through the inherited db context. Lista loads every row,
 * Consulta loads one by Id, and Salva inserts or updates depending on whether Id is zero, turning
 * unique-key violations into readable messages.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Domain.entity;

namespace BusinessObjects.dao
{
    public class UnidadeDaFederacaoDAO : DAO<UnidadeDaFederacao>
    {
        public List<UnidadeDaFederacao> Lista()
        {
            var lst = from unidadeDaFederacao in db.GetTable<UnidadeDaFederacao>() select unidadeDaFederacao;

            return lst.ToList();
        }

        public UnidadeDaFederacao Salva(UnidadeDaFederacao unidadeDaFederacao)
        {
            try
            {
                // Id 0 marks an entity not yet stored. Any other value is attached as modified, so
                // SubmitChanges sends an update.
                if (unidadeDaFederacao.Id == 0)
                {
                    db.GetTable<UnidadeDaFederacao>().InsertOnSubmit(unidadeDaFederacao);
                }
                else
                {
                    db.GetTable<UnidadeDaFederacao>().Attach(unidadeDaFederacao, true);
                }

                db.SubmitChanges();
            }
            catch (Exception e)
            {
                // The constraint name is matched case-insensitively in the error text. UK01 means
                // a duplicate abbreviation and UK02 a duplicate name. Other errors are rethrown
                // with their original stack.
                if (e.Message.ToUpper().Contains("UNIDADEDAFEDERACAO_UK01"))
                {
                    throw new Exception("Já existe uma unidade federativa com esta sigla!");
                }

                if (e.Message.ToUpper().Contains("UNIDADEDAFEDERACAO_UK02"))
                {
                    throw new Exception("Já existe uma unidade federativa com este nome!");
                }

                throw;
            }

            return unidadeDaFederacao;
        }

        public UnidadeDaFederacao Consulta(int idUnidadeDaFederacao) 
        {
            var retorno = 
                from unidadeDaFederacao in db.GetTable<UnidadeDaFederacao>()
                    where unidadeDaFederacao.Id == idUnidadeDaFederacao
                    select unidadeDaFederacao;

            // Returns null when no row has that Id.
            return retorno.FirstOrDefault();
        }
    }
}
