/*
 * Lists storage costs either by location, item and fortnight range or by a set of Ids. Both
 * overloads build a query and pass it to montaCustos. montaCustos orders the rows by year, month
 * and fortnight, runs the query, and builds each BO with a Quinzena rebuilt from the three
 * columns.
 */
using System.Collections.Generic;
using System.Linq;
using Domain.bo;
using Domain.entity;
using Domain.type;

namespace BusinessObjects.repository
{
    public partial class CustoDeArmazenagemRepository
    {
        /// <summary>
        /// The storage costs of the item at the location from the first to the last fortnight,
        /// both included, in fortnight order.
        /// </summary>
        public List<CustoDeArmazenagemBO> ListaCustos(int idLocalDeArmazenagem, int idItemDeEstoque, Quinzena quinzenaInicial, Quinzena quinzenaFinal)
        {
            // The bounds are compared in SQL with Ano*1000 + Mes*10 + Quinzena, so they must use
            // that encoding. For example, Ano 10, Mes 7, Quinzena 2 is 10000 + 70 + 2 = 10072.
            var inicio = quinzenaInicial.ToInteger;
            var fim = quinzenaFinal.ToInteger;

            var custos = Db.GetTable<CustoDeArmazenagemEntity>()
                .Where(c => c.IdLocalDeArmazenagem == idLocalDeArmazenagem && c.IdItemDeEstoque == idItemDeEstoque
                            && c.Ano * 1000 + c.Mes * 10 + c.Quinzena >= inicio
                            && c.Ano * 1000 + c.Mes * 10 + c.Quinzena <= fim);

            return montaCustos(custos);
        }

        public List<CustoDeArmazenagemBO> ListaCustos(IEnumerable<int> idsCustos)
        {
            // The ids are copied to a list, so the caller's sequence is enumerated once and
            // Contains becomes an SQL IN list.
            var ids = idsCustos.ToList();
            return montaCustos(Db.GetTable<CustoDeArmazenagemEntity>().Where(c => ids.Contains(c.Id)));
        }

        private List<CustoDeArmazenagemBO> montaCustos(IQueryable<CustoDeArmazenagemEntity> custos)
        {
            // Ordering runs in SQL before ToList. The BOs, including their Quinzena constructor
            // calls, are built in memory after the rows are read.
            return custos
                .OrderBy(c => c.Ano).ThenBy(c => c.Mes).ThenBy(c => c.Quinzena)
                .ToList()
                .Select(c => new CustoDeArmazenagemBO
                {
                    Id = c.Id,
                    IdLocalDeArmazenagem = c.IdLocalDeArmazenagem,
                    IdItemDeEstoque = c.IdItemDeEstoque,
                    Quinzena = new Quinzena(c.Ano, c.Mes, c.Quinzena),
                    Entradas = c.Entradas,
                    Saidas = c.Saidas,
                    Estoque = c.Estoque,
                    BaseDeCalculo = c.BaseDeCalculo,
                    QuebraTecnica = c.QuebraTecnica,
                    CustoRecepcao = c.CustoRecepcao,
                    CustoArmazenagem = c.CustoArmazenagem
                }).ToList();
        }
    }
}
