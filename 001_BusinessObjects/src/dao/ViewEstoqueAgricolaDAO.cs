/*
 * Lists every row of the agricultural stock view, read through the context from
 * WorkingUnit.GetDb().
 */
using System.Collections.Generic;
using System.Linq;

using Domain.view;
using System.Data.Linq;
using BusinessObjects.dataContext;

namespace BusinessObjects.dao
{
    public class ViewEstoqueAgricolaDAO
    {
        public List<ViewEstoqueAgricola> Lista()
        {
            var db = WorkingUnit.GetDb();

            Table<ViewEstoqueAgricola> estoques = db.GetTable<ViewEstoqueAgricola>();
            // Joining Empresas keeps only rows with an existing company; output is sorted by crop,
            // business unit and company name.
            var lsEstoques = from estoque in estoques
                             join empresa in db.Empresas on estoque.IdEmpresa equals empresa.Id
                             orderby estoque.NomeDaCultura, estoque.NomeDaUnidadeDeNegocio, estoque.NomeDaEmpresa
                             select estoque;

            return lsEstoques.ToList();
        }
    }
}
