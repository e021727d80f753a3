/*
 * Reads and deletes payments of payable titles. Three queries filter by payable account, financial
 * movement or payment Id, and each hands its query to montaPagamentos to build the result. Exclui
 * removes a whole list with a single SubmitChanges.
 */
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Linq;
using Domain.entity;

namespace BusinessObjects.dao
{
    public partial class PagamentoDeTituloDAO : DAO<PagamentoDeTitulo>
    {
        public List<PagamentoDeTitulo> ListaPagamentosDoTitulo(int idContaAPagar)
        {
            // Only this listing is ordered, by DataPagamento. The movement listing is left in
            // query order.
            var pagamentos = from pagamento in db.GetTable<PagamentoDeTitulo>() where pagamento.IdContaAPagar == idContaAPagar orderby pagamento.DataPagamento select pagamento;
            return montaPagamentos(pagamentos);
        }

        public List<PagamentoDeTitulo> ListaPagamentosDaMovimentacaoFinanceira(int idMovimentacaoFinanceira)
        {
            var pagamentos = from pagamento in db.GetTable<PagamentoDeTitulo>() where pagamento.IdMovimentacaoFinanceira == idMovimentacaoFinanceira select pagamento;
            return montaPagamentos(pagamentos);
        }

        public PagamentoDeTitulo Consulta(int idPagamento)
        {
            var pagamentos = from pagamento in db.GetTable<PagamentoDeTitulo>() where pagamento.Id == idPagamento select pagamento;
            // Returns null when no payment has this id.
            return montaPagamentos(pagamentos).FirstOrDefault();
        }

        public void Exclui(List<PagamentoDeTitulo> pagamentos)
        {
            // All deletions are queued first and then sent by one SubmitChanges call.
            db.GetTable<PagamentoDeTitulo>().DeleteAllOnSubmit(pagamentos);
            db.SubmitChanges();   
        }
    }
}
