/*
 * Looks up, inserts and deletes service payment authorizations. A business object is copied into a
 * new entity through an adapter before insert.
 */
using System.Linq;
using Domain.bo;
using Domain.entity;
using Domain.adapter;

namespace BusinessObjects.repository
{
    public class AutorizacaoDePagamentoDeServicosRepository : RepositoryBase
    {
        public AutorizacaoDePagamentoDeServicos Consulta(int idAutorizacao)
        {
            // Returns null when no row has the given Id.
            var autorizacao = Db.GetTable<AutorizacaoDePagamentoDeServicos>().Cast<AutorizacaoDePagamentoDeServicos>().Where(a => a.Id == idAutorizacao).FirstOrDefault();

            return autorizacao;
        }
        public void Salva(AutorizacaoDePagamentoDeServicosBO autorizacao)
        {
            // A new row is always created, whatever Id the business object already carries.
            AutorizacaoDePagamentoDeServicos autorizacaoDB = new AutorizacaoDePagamentoDeServicos();
            new AutorizacaoDePagamentoDeServicosAdapter().Adapta(autorizacao, autorizacaoDB);
            Db.GetTable<AutorizacaoDePagamentoDeServicos>().InsertOnSubmit(autorizacaoDB);
            Db.SubmitChanges();
            // Id and TimeStamp are read only after SubmitChanges and copied back, so the caller's
            // object carries the values of the saved entity.
            autorizacao.Id = autorizacaoDB.Id;
            autorizacao.TimeStamp = autorizacaoDB.TimeStamp;
        }
        public void Exclui(AutorizacaoDePagamentoDeServicos autorizacao)
        {
            Db.GetTable<AutorizacaoDePagamentoDeServicos>().DeleteOnSubmit(autorizacao);
            Db.SubmitChanges();
        }
    }
}
