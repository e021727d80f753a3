using System;
using System.Collections.Generic;
using System.Linq;
using Domain.entity;

namespace BusinessObjects.dao
{
    public class FormulaDeRacaoDAO : DAO<FormulaDeRacao>
    {
        /// <summary>
        /// A formula is active once activated and until inactivated; the flags choose active ones,
        /// the others, or both. Ordered by product and version.
        /// </summary>
        public List<FormulaDeRacao> Lista(bool ativas, bool inativas)
        {
            var query = from formula in db.GetTable<FormulaDeRacao>()
                        let ativa = formula.DataDaAtivacao.HasValue && !formula.DataDaInativacao.HasValue
                        where (ativas && ativa) || (inativas && !ativa)
                        orderby formula.IdProduto, formula.Versao
                        select formula;
            return query.ToList();
        }

        /// <summary>
        /// Null when no formula has this id.
        /// </summary>
        public FormulaDeRacao Consulta(int idFormula)
        {
            return db.GetTable<FormulaDeRacao>().FirstOrDefault(formula => formula.Id == idFormula);
        }

        /// <summary>
        /// Formulas in force on the date: activated on or before it and not inactivated by then
        /// (an inactivation on the date itself ends the formula).
        /// </summary>
        public List<FormulaDeRacao> ListaFormulasVigentes(DateTime data)
        {
            var query = from formula in db.GetTable<FormulaDeRacao>()
                        where formula.DataDaAtivacao.HasValue
                              && formula.DataDaAtivacao.Value.Date <= data.Date
                              && (!formula.DataDaInativacao.HasValue || formula.DataDaInativacao.Value.Date > data.Date)
                        orderby formula.IdProduto, formula.Versao
                        select formula;
            return query.ToList();
        }

        /// <summary>
        /// Every formula of the product, active or not, by version.
        /// </summary>
        public List<FormulaDeRacao> ListaFormulasDoProduto(int idProduto)
        {
            return db.GetTable<FormulaDeRacao>()
                .Where(formula => formula.IdProduto == idProduto)
                .OrderBy(formula => formula.Versao)
                .ToList();
        }
    }
}
