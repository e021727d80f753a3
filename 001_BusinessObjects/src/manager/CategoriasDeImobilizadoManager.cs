/*
 * Reads, saves and deletes fixed-asset categories through the shared data context that
 * WorkingUnit.GetDb returns. Each public static method creates a fresh instance and forwards to a
 * private instance method, and each write calls SubmitChanges at once.
 */
using System.Collections.Generic;
using System.Linq;
using BusinessObjects.dataContext;
using Domain.entity;

namespace BusinessObjects.manager
{
    public class CategoriasDeImobilizadoManager
    {
        public static IEnumerable<CategoriaDeImobilizado> GetCategorias()
        {
            return new CategoriasDeImobilizadoManager().getCategorias();
        }

        public static CategoriaDeImobilizado GetCategoria(int idCategoria)
        {
            return new CategoriasDeImobilizadoManager().getCategoria(idCategoria);
        }

        public static CategoriaDeImobilizado PostCategoria(CategoriaDeImobilizado categoria)
        {
            return new CategoriasDeImobilizadoManager().postCategoria(categoria);
        }

        public static void DeleteCategoria(CategoriaDeImobilizado categoria)
        {
            new CategoriasDeImobilizadoManager().deleteCategoria(categoria);
        }

        private IEnumerable<CategoriaDeImobilizado> getCategorias()
        {
            AppDataContext db = WorkingUnit.GetDb();
            var categorias = from categoria in db.GetTable<CategoriaDeImobilizado>()
                             orderby categoria.Nome
                             select categoria;
            // ToList runs the query here and returns the categories sorted by Nome.
            return categorias.ToList();
        }

        private CategoriaDeImobilizado getCategoria(int idCategoria)
        {
            AppDataContext db = WorkingUnit.GetDb();
            IQueryable<CategoriaDeImobilizado> categorias = db.GetTable<CategoriaDeImobilizado>();
            categorias = from categoria in categorias where categoria.Id == idCategoria select categoria;
            // Returns null when no category has the given id.
            return categorias.FirstOrDefault();
        }

        private CategoriaDeImobilizado postCategoria(CategoriaDeImobilizado categoria)
        {
            AppDataContext db = WorkingUnit.GetDb();
            // Id 0 means a new row to insert; any other id is attached as modified and updated,
            // and the same instance is returned in both cases.
            if (categoria.Id == 0)
                db.GetTable<CategoriaDeImobilizado>().InsertOnSubmit(categoria);
            else
                db.GetTable<CategoriaDeImobilizado>().Attach(categoria, true);
            db.SubmitChanges();
            return categoria;
        }

        private void deleteCategoria(CategoriaDeImobilizado categoria)
        {
            AppDataContext db = WorkingUnit.GetDb();
            // LINQ to SQL deletes only entities that the table tracks, so a detached category is
            // attached before DeleteOnSubmit.
            db.GetTable<CategoriaDeImobilizado>().Attach(categoria);
            db.GetTable<CategoriaDeImobilizado>().DeleteOnSubmit(categoria);
            db.SubmitChanges();
        }
    }
}
