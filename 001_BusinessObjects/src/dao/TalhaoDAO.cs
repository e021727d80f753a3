using System.Collections.Generic;
using System.Linq;
using Domain.entity;

namespace BusinessObjects.dao
{
    public class TalhaoDAO : DAO<Talhao>
    {
        public List<Talhao> Lista()
        {
            return db.GetTable<Talhao>().OrderBy(talhao => talhao.Codigo).ToList();
        }

        public List<Talhao> Lista(int idFazenda, int idAnoAgricola)
        {
            return db.GetTable<Talhao>()
                .Where(talhao => talhao.IdFazenda == idFazenda && talhao.IdAnoAgricola == idAnoAgricola)
                .ToList();
        }

        public List<Talhao> ListaTalhoesDaFazenda(int idFazenda)
        {
            return db.GetTable<Talhao>().Where(talhao => talhao.IdFazenda == idFazenda).ToList();
        }

        public List<Talhao> ListaTalhoesDoAnoAgricola(int idAnoAgricola)
        {
            return db.GetTable<Talhao>().Where(talhao => talhao.IdAnoAgricola == idAnoAgricola).ToList();
        }

        /// <summary>
        /// True when no other plot (a different Id) of the same farm and crop year has this code.
        /// </summary>
        public bool IsUniqueCodigo(Talhao talhao)
        {
            return !db.GetTable<Talhao>().Any(t => t.IdFazenda == talhao.IdFazenda
                                                && t.IdAnoAgricola == talhao.IdAnoAgricola
                                                && t.Codigo == talhao.Codigo
                                                && t.Id != talhao.Id);
        }

        /// <summary>
        /// True when no other plot (a different Id) of the same farm and crop year has this name.
        /// </summary>
        public bool IsUniqueNome(Talhao talhao)
        {
            return !db.GetTable<Talhao>().Any(t => t.IdFazenda == talhao.IdFazenda
                                                && t.IdAnoAgricola == talhao.IdAnoAgricola
                                                && t.Nome == talhao.Nome
                                                && t.Id != talhao.Id);
        }
    }
}
