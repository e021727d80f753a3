/*
 * Reads and saves DescricaoParaNotaDeDebito rows through the inherited db context's LINQ to SQL
 * tables. Salva picks insert or update from Id alone and commits at once; Lista and Consulta only
 * read.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Domain.entity;

namespace BusinessObjects.dao
{
    public class DescricaoParaNotaDeDebitoDAO : DAO<DescricaoParaNotaDeDebito>
    {
        public List<DescricaoParaNotaDeDebito> Lista()
        {
            var descricoes = from descricaoParaND in db.GetTable<DescricaoParaNotaDeDebito>()
                           select descricaoParaND;
            return descricoes.ToList();
        }
        
         public DescricaoParaNotaDeDebito Salva(DescricaoParaNotaDeDebito descricaoParaND)
        {
            try
            {
                // Id 0 marks a new row to insert; any other Id is attached as modified, so its
                // values overwrite the stored row on submit.
                if (descricaoParaND.Id == 0)
                {
                    db.GetTable<DescricaoParaNotaDeDebito>().InsertOnSubmit(descricaoParaND);
                }
                else
                {
                    db.GetTable<DescricaoParaNotaDeDebito>().Attach(descricaoParaND, true);
                }

                db.SubmitChanges();
            }
            catch (Exception ex)
            {
                // Uppercasing makes the key-name match case-insensitive; other errors are rethrown
                // by the bare throw with their stack trace intact.
                if (ex.Message.ToUpper().Contains("DESCRICAOPARANOTADEDEBITO_UK01"))
                {
                    throw new Exception("Descrição já existente!");
                }

                throw;
            }
            return descricaoParaND;
        }

         public DescricaoParaNotaDeDebito Consulta(int idTipoDeDespesa)
         {
             // Yields null when no row has this Id.
             var descricaoParaND = (from d in db.GetTable<DescricaoParaNotaDeDebito>()
                               where d.Id == idTipoDeDespesa
                               select d).FirstOrDefault();

             return descricaoParaND;
         }
        
    }
}
