using System.Collections.Generic;
using System.Linq;
using Domain.entity;

namespace BusinessObjects.dao
{
    public class OperacaoAgricolaDAO : DAO<OperacaoAgricola>
    {
        public List<OperacaoAgricola> Lista()
        {
            return db.GetTable<OperacaoAgricola>().OrderBy(operacao => operacao.Nome).ToList();
        }

        /// <summary>
        /// True when no other operation (a different Id) already has this name.
        /// </summary>
        public bool IsUnique(OperacaoAgricola operacao)
        {
            return !db.GetTable<OperacaoAgricola>().Any(o => o.Nome == operacao.Nome && o.Id != operacao.Id);
        }
    }
}
