/*
 * Queries and deletes receipt records of receivable titles through the inherited data context db.
 * Every read builds an IQueryable filter and passes it to montaRecebimentos, which produces the
 * returned list.
 */
using System.Collections.Generic;
using System.Linq;
using Domain.entity;
using System.Linq.Expressions;

namespace BusinessObjects.dao
{
    public partial class RecebimentoDeTituloDAO : DAO<RecebimentoDeTitulo>
    {
        public List<RecebimentoDeTitulo> ListaRecebimentosDoTitulo(int idContaAReceber) {
            // Ordered by DataRecebimento so a title's receipts come back oldest first.
            var consulta = db.GetTable<RecebimentoDeTitulo>()
                .Where(recebimento=>recebimento.IdContaAReceber==idContaAReceber)
                .OrderBy(recebimento=>recebimento.DataRecebimento);

            return montaRecebimentos(consulta);
        }

        public List<RecebimentoDeTitulo> ListaRecebimentosDaMovimentacaoFinanceira(int idMovimentacaoFinanceira) {
            var consulta = db.GetTable<RecebimentoDeTitulo>()
               .Where(recebimento => recebimento.IdMovimentacaoFinanceira == idMovimentacaoFinanceira);

            return montaRecebimentos(consulta);
        }
        public RecebimentoDeTitulo Consulta(int idRecebimento) {
            IQueryable<RecebimentoDeTitulo> consulta = from recebimento in db.GetTable<RecebimentoDeTitulo>()
                                                       where recebimento.Id == idRecebimento
                                                       select recebimento;
            // Returns null when no receipt has that Id.
            return montaRecebimentos(consulta).FirstOrDefault();
        }
        public void Exclui(List<RecebimentoDeTitulo> recebimentos) {
            // Deletion is queued for every item in the list and committed at once, together with
            // any other pending changes on db.
            db.GetTable<RecebimentoDeTitulo>().DeleteAllOnSubmit(recebimentos);
            db.SubmitChanges();
        }
    }
}
