/*
 * Reads and writes service invoices and their revenue lines through the shared Db context
 * inherited from RepositoryBase. The query methods build LINQ queries and either pass them to the
 * montaProxies or MontaReceitas helpers or turn them into lists of strings or a maximum number.
 * SalvaReceitas brings one note's stored revenue rows in line with a given set by matching on Id.
 * It submits all changes once, then copies the generated ids back onto the models in input order.
 * AlteraDataDeReferencia loads the requested notes, checks that the count matches, and submits the
 * new date.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace BusinessObjects.repository
{
    public partial class NotaFiscalDeServicosRepository : RepositoryBase
    {
        public List<Domain.proxy.NotaFiscalDeServicosProxy> ListaNotas(int idEmpresa, int ano, int mes)
        {
            // Ordering by emission date and then by Id keeps the order stable when several notes
            // share the same timestamp.
            var query = Db.NotasFiscaisDeServicos.Where(nota => nota.IdEmpresa == idEmpresa && nota.DataDeEmissao.Year == ano && nota.DataDeEmissao.Month == mes).OrderBy(nota => nota.DataDeEmissao).ThenBy(nota => nota.Id);
            return montaProxies(query);
        }

		public List<Domain.entity.NotaFiscalDeServicos.Receita> ListaReceitas(int idNota)
        {
            var queryDeReceitas = Db.GetTable<Domain.entity.ReceitaDeNotaFiscalDeServicosEntity>()
                           .Where(receita => receita.IdNota == idNota);

            return MontaReceitas(queryDeReceitas);
        }
		/// <summary>
		/// An empty idsNotas list matches no rows.
		/// </summary>
		public List<Domain.entity.NotaFiscalDeServicos.Receita> ListaReceitas(List<int> idsNotas)
        {
            var queryDeReceitas = Db.GetTable<Domain.entity.ReceitaDeNotaFiscalDeServicosEntity>()
                           .Where(receita => idsNotas.Contains(receita.IdNota));

            return MontaReceitas(queryDeReceitas);
        }
        /// <summary>
        /// Returns numbers of notes that have a cancellation transaction with Id above
        /// idUltimaTransacao and that still carry a cancellation date.
        /// </summary>
        public List<string> ListaNotasCanceladasParaRetornoDORNEVO(Domain.bo.ParametrosDeIxverencaoJMKBO parametros, int idUltimaTransacao)
        {
            // The previous timeout is restored in finally so that the 600-second value does not
            // stay on the shared context for later queries.
            int timeoutAntigo = Db.CommandTimeout;
            try
            {
                Db.CommandTimeout = 600;

                // nota.Id is cast to int? so the join key matches the nullable IdOrigem.
                var query =
                      from transacao in Db.GetTable<Domain.entity.TransacaoRealizada>()
                      join nota in this.Db.NotasFiscaisDeServicos on transacao.IdOrigem equals (int?)nota.Id
                      where transacao.Id > idUltimaTransacao
                              && transacao.IdOrigem != null
                              && transacao.Tela == "NOTAS FISCAIS DE SERVIÇOS"
                              && transacao.Transacao == "CANCELAMENTO"
                              && nota.DataDoCancelamento != null
                      select nota.NumeroDaNota.ToString();

                // Distinct collapses notes that have more than one cancellation transaction.
                return query.Distinct().ToList();
            }
            finally
            {
                Db.CommandTimeout = timeoutAntigo;
            }
        }

        public int ConsultaNumeroDaUltimaNota()
        {
            try
            {
                // Max throws on an empty table, so no notes, or any other failure, yields 0.
                return Db.GetTable<Domain.entity.NotaFiscalDeServicos>().Select(nota => nota.NumeroDaNota).Max();
            }
            catch (Exception)
            {
                return 0;
            }
        }

        public void SalvaReceitas(IEnumerable<Domain.entity.NotaFiscalDeServicos.Receita> receitas, int idNota)
        {
            try
            {
                // Matched entries are removed from this dictionary as the loop runs, so whatever
                // remains afterwards is the set of rows to delete.
                var receitasExistentes =
                    Db.GetTable<Domain.entity.ReceitaDeNotaFiscalDeServicosEntity>()
                    .Where(e => e.IdNota == idNota)
                    .ToDictionary(e => e.Id);

                var receitasParaSalvar = new List<Domain.entity.ReceitaDeNotaFiscalDeServicosEntity>();

                foreach (var receita in receitas)
                {
                    Domain.entity.ReceitaDeNotaFiscalDeServicosEntity entidade;

                    // A model whose Id is not among this note's rows, such as 0, gets a new entity
                    // queued for insert.
                    if (receitasExistentes.ContainsKey(receita.Id))
                    {
                        entidade = receitasExistentes[receita.Id];
                        receitasExistentes.Remove(receita.Id);
                    }
                    else
                    {
                        entidade = new Domain.entity.ReceitaDeNotaFiscalDeServicosEntity();
                        this.Db.GetTable<Domain.entity.ReceitaDeNotaFiscalDeServicosEntity>()
                            .InsertOnSubmit(entidade);
                    }

                    new Domain.adapter.NotaFiscalDeServicosAdapter().Adapta(idNota, receita, entidade);

                    // receitasParaSalvar keeps the input order, and the id copy-back below depends
                    // on that order.
                    receitasParaSalvar.Add(entidade);
                }

                // todas as receitas que sobraram em receitasExistentes aqui devem ser excluídas 
                // ela foram removidas nessa alteração
                if (receitasExistentes.Count > 0)
                    this.Db.GetTable<Domain.entity.ReceitaDeNotaFiscalDeServicosEntity>()
                       .DeleteAllOnSubmit(receitasExistentes.Values);

                // Updates, inserts and deletes are applied together, and inserted entities receive
                // their generated Id here.
                this.Db.SubmitChanges();

                #region setando os valores dos ids de volta nos models

                // Index i pairs each model with its entity. Example: input [A Id 5, B Id 0] gives
                // [existing 5, new], and B.Id becomes the generated id.
                for (int i = 0; i < receitas.Count(); i++)
                {
                    var receitaSalva = receitasParaSalvar[i];
                    var receitaModel = receitas.ElementAt(i);

                    receitaModel.Id = receitaSalva.Id;
                }
                #endregion
            }
            catch (Exception x)
            {
                // Known foreign-key names in the message become readable errors, and any other
                // exception is rethrown unchanged.
                var mensagemUpper = x.Message.ToUpper();

                if (mensagemUpper.Contains("RECEITADENOTAFISCALDESERVICOS_FK01"))
                    throw new Exception(string.Format("Nota fiscal {0} inexistente!", idNota));

                if (mensagemUpper.Contains("RECEITADENOTAFISCALDESERVICOS_FK02"))
                    throw new Exception("Conta contábil inexistente!");

                if (mensagemUpper.Contains("RECEITADENOTAFISCALDESERVICOS_FK03"))
                    throw new Exception("Unidade de negócio inexistente!");

                if (mensagemUpper.Contains("RECEITADENOTAFISCALDESERVICOS_FK04"))
                    throw new Exception("Contrato inexistente!");

                throw;
            }
        }

        public void AlteraDataDeReferencia(IEnumerable<int> idsNotas, DateTime? dataDeReferencia)
        {
            var notas = Db.NotasFiscaisDeServicos.Cast<Domain.entity.NotaFiscalDeServicos>()
                                                 .Where(n => idsNotas.Contains(n.Id))
                                                 .ToList();

            // Duplicate ids also fail this check. For example, [3, 3] finds 1 note against a count
            // of 2, so it throws and nothing is saved.
            if (notas.Count != idsNotas.Count())
                throw new Exception("Uma ou mais notas não foram encontradas!");

            foreach (var nota in notas)
            {
                // A null dataDeReferencia clears the date on every listed note.
                nota.DataDeReferencia = dataDeReferencia;
            }

            Db.SubmitChanges();
        }
    }
}
