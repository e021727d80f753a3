/*
 * Reads, saves and deletes stock adjustments in the movement table, and each lookup is restricted
 * to movements whose Origem is "Ajuste". Consulta joins the item and the location, then attaches
 * the accounting entry found by origin and id. Salva inserts or updates the movement through
 * AjusteDeEstoqueAdapter. After the database has assigned the id, Salva points the entry at the
 * movement.
 */
using System;
using System.Linq;
using Domain.adapter;
using Domain.bo;
using Domain.entity;

namespace BusinessObjects.repository
{
    /// <summary>
    /// Stock adjustments, stored as stock movements of origin "Ajuste"; the accounting entry of an
    /// adjustment has origin "MovimentoDeEstoque" and the movement's Id.
    /// </summary>
    public class AjusteDeEstoqueRepository : RepositoryBase
    {
        /// <summary>
        /// Null when no adjustment has this id.
        /// </summary>
        public AjusteDeEstoque Consulta(int id)
        {
            // These are inner joins, so a movement whose item or location row is missing returns
            // null, as if the adjustment did not exist. A movement without DataReferencia takes
            // the date part of DataEHora.
            var ajuste = (from movimento in Db.GetTable<MovimentoDeEstoque>()
                          join item in Db.GetTable<ItemDeEstoque>() on movimento.IdItem equals item.Id
                          join local in Db.GetTable<LocalDeArmazenagem>() on movimento.IdLocal equals local.Id
                          where movimento.Id == id && movimento.Origem == "Ajuste"
                          select new AjusteDeEstoque
                          {
                              Id = movimento.Id,
                              TimeStamp = movimento.TimeStamp,
                              Local = new AjusteDeEstoque.TLocalDeArmazenagem { Id = local.Id, Nome = local.Nome },
                              Item = new AjusteDeEstoque.TItemDeEstoque { Id = item.Id, Nome = item.Nome, IdUnidade = item.IdUnidade, ControlarEstoquePorLote = item.ControlarEstoquePorLote },
                              DataReferencia = movimento.DataReferencia ?? movimento.DataEHora.Date,
                              Natureza = movimento.Natureza,
                              NumeroDoDocumento = movimento.NumeroDocumento,
                              NumeroDoLote = movimento.NumeroDoLote,
                              Quantidade = movimento.Quantidade,
                              CustoMedio = movimento.CustoMedio,
                              Valor = movimento.Valor,
                              Historico = movimento.Historico
                          }).FirstOrDefault();

            if (ajuste == null)
                return null;

            // The entry is looked up by origin "MovimentoDeEstoque" and the movement id, and may
            // be null.
            ajuste.LancamentoContabil = new LancamentoContabilRepository().Consulta("MovimentoDeEstoque", ajuste.Id);

            // The agricultural year is kept on the accounting entry, not on the movement.
            if (ajuste.LancamentoContabil != null)
                ajuste.IdAnoAgricola = ajuste.LancamentoContabil.IdAnoAgricola;

            return ajuste;
        }

        /// <summary>
        /// Saves the movement, recording the user, and ties the accounting entry to it; the caller
        /// saves the entry afterwards.
        /// </summary>
        public void Salva(AjusteDeEstoque ajuste, int idUsuario)
        {
            MovimentoDeEstoque movimento;

            // Id 0 marks a new adjustment. Any other id must belong to an existing "Ajuste"
            // movement, or an exception is thrown.
            if (ajuste.Id == 0)
            {
                movimento = new MovimentoDeEstoque();
                new AjusteDeEstoqueAdapter().Adapta(ajuste, movimento);
                movimento.IdUsuario = idUsuario;
                Db.GetTable<MovimentoDeEstoque>().InsertOnSubmit(movimento);
            }
            else
            {
                movimento = Db.GetTable<MovimentoDeEstoque>().Where(m => m.Id == ajuste.Id && m.Origem == "Ajuste").FirstOrDefault();

                if (movimento == null)
                    throw new Exception(String.Format("Ajuste {0} não encontrado!", ajuste.Id));

                new AjusteDeEstoqueAdapter().Adapta(ajuste, movimento);
                movimento.IdUsuario = idUsuario;
            }

            // Submitting first lets the database assign Id and TimeStamp on insert. They are
            // copied back so that a later save of the same object takes the update path.
            Db.SubmitChanges();

            ajuste.Id = movimento.Id;
            ajuste.TimeStamp = movimento.TimeStamp;

            // The entry's origin can only be set after the submit, because a new movement has no
            // Id before it.
            if (ajuste.LancamentoContabil != null)
            {
                ajuste.LancamentoContabil.Origem = "MovimentoDeEstoque";
                ajuste.LancamentoContabil.IdOrigem = ajuste.Id;
            }
        }

        public void Exclui(int id)
        {
            // Only the movement row is deleted. An id that belongs to a movement with another
            // Origem is reported as not found.
            var movimento = Db.GetTable<MovimentoDeEstoque>().Where(m => m.Id == id && m.Origem == "Ajuste").FirstOrDefault();

            if (movimento == null)
                throw new Exception(String.Format("Ajuste {0} não encontrado!", id));

            Db.GetTable<MovimentoDeEstoque>().DeleteOnSubmit(movimento);
            Db.SubmitChanges();
        }
    }
}
