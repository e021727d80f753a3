/*
 * Reads, saves and deletes stock movement rows through the inherited Db context. The read methods
 * build a query filtered by row id or by an origin name plus origin id, and montaMovimentos
 * projects it into MovimentoDeEstoqueBO objects and runs it. The save methods copy business
 * objects onto tracked entities with MovimentoDeEstoqueAdapter and then submit; ids the database
 * generates are copied back afterwards. The supplier invoice methods delete the invoice's
 * movements, optionally insert new ones from MovimentoDeEstoqueFactory, and pass the affected rows
 * to SaldoDeEstoqueRepository.Valida. Overloads with a submitChanges flag let a caller batch
 * several changes into one SubmitChanges.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using BusinessObjects.dao;
using Domain.entity;
using Domain.adapter;
using Domain.bo;
using Domain.dto;
using Domain.interfaces;
using Domain.factory;
using RENRAVO.Infra.TypeExtension;

namespace BusinessObjects.repository
{
    public class MovimentoDeEstoqueRepository : RepositoryBase, IMovimentoDeEstoqueRepository
    {
        /// <summary>
        /// Loads movements by their own ids. The ids.Contains call becomes a membership test in the
        /// query, so an empty set matches no rows and yields an empty list.
        /// </summary>
        public List<MovimentoDeEstoqueBO> Lista( IEnumerable<int> ids)
        {
            var query = from m in Db.GetTable<MovimentoDeEstoque>()
                        where ids.Contains(m.Id)
                        select m;

            return montaMovimentos(query);
        }

        /// <summary>
        /// Loads every movement created by one source record, for example origem
        /// "NotaFiscalDeFornecedor" with idOrigem 10.
        /// </summary>
        public List<MovimentoDeEstoqueBO> Lista(string origem, int idOrigem)
        {
            var query = from m in Db.GetTable<MovimentoDeEstoque>()
                        where m.Origem == origem && m.IdOrigem == idOrigem
                        select m;

            return montaMovimentos(query);
        }
            
        /// <summary>
        /// Same filter as the single-origin overload, but for several source ids that share one
        /// origin name.
        /// </summary>
        public List<MovimentoDeEstoqueBO> Lista(string origem, IEnumerable<int> idsOrigens)
        {
            var query = from m in Db.GetTable<MovimentoDeEstoque>()
                        where m.Origem == origem && idsOrigens.Contains(m.IdOrigem)
                        select m;

            return montaMovimentos(query);
        }

        public void Salva(IEnumerable<MovimentoDeEstoqueBO> movimentos)
        {
            // Only positive ids can refer to existing rows; the rest are treated as new.
            var ids = movimentos.Where( m => m.Id > 0).Select(m => m.Id).ToList();
            // One query loads all existing rows at once and keys them by Id, instead of running
            // one query per movement.
            var movimentosSalvos = (from m in Db.GetTable<MovimentoDeEstoque>()
                                   where ids.Contains(m.Id)
                                   select m).ToDictionary(m => m.Id);
            var movimentosNovos = new List<Par>();
            foreach (var movimento in movimentos)
            {
                // A movement whose positive id is not in the table gets a fresh entity, just like
                // a movement with id zero.
                var movimentoSalvo = movimento.Id > 0 && movimentosSalvos.ContainsKey(movimento.Id) ? movimentosSalvos[movimento.Id] : new MovimentoDeEstoque();
                new MovimentoDeEstoqueAdapter().Adapta(movimento, movimentoSalvo);
                // An entity whose Id is still zero after adapting is queued for insert and paired
                // with its business object so the generated id can be copied back.
                if (movimentoSalvo.Id == 0)
                {
                    Db.GetTable<MovimentoDeEstoque>().InsertOnSubmit(movimentoSalvo);
                    movimentosNovos.Add(new Par(movimento, movimentoSalvo));
                }
            }

            // A single submit sends every insert and every update to the database.
            Db.SubmitChanges();

            // Database-generated ids exist only after the submit, so they are copied back to the
            // business objects here.
            foreach (var movimentoNovo in movimentosNovos)
            {
                var movimentoBO = movimentoNovo.Objeto1 as MovimentoDeEstoqueBO;
                var movimento = movimentoNovo.Objeto2 as MovimentoDeEstoque;
                movimentoBO.Id = movimento.Id;
            }
        }

        public void Salva(MovimentoDeEstoqueBO movimento)
        {
            try
            {
                // Id zero marks a movement that has never been saved.
                if (movimento.Id == 0)
                {
                    var novo = new MovimentoDeEstoque();
                    new MovimentoDeEstoqueAdapter().Adapta(movimento, novo);
                    Db.GetTable<MovimentoDeEstoque>().InsertOnSubmit(novo);
                    Db.SubmitChanges();

                    // The generated Id and TimeStamp are copied back so a later save of the same
                    // object takes the update branch with current values.
                    movimento.Id = novo.Id;
                    movimento.TimeStamp = novo.TimeStamp;
                }
                else
                {
                    // The stored row is loaded so the context tracks it; adapting changes it in
                    // place and the submit writes an update.
                    var query = from m in Db.GetTable<MovimentoDeEstoque>()
                                where m.Id == movimento.Id
                                select m;
                    var salvo = query.FirstOrDefault();
                    if (salvo == null)
                        throw new Exception(string.Format("Movimento de estoque não encontrado!"));
                    new MovimentoDeEstoqueAdapter().Adapta(movimento, salvo);
                    Db.SubmitChanges();

                    // The refreshed TimeStamp is copied back after the update.
                    movimento.TimeStamp = salvo.TimeStamp;
                }
            }
            catch (Exception e)
            {
                // Foreign key failures are recognised by constraint name in the upper-cased
                // message and turned into readable messages. Checks run from FK01 to FK06, so the
                // first match wins.
                if (e.Message.ToUpper().Contains("MOVIMENTODEESTOQUE_FK01"))
                    throw new Exception("Local de armazenagem inexistente!");
                if (e.Message.ToUpper().Contains("MOVIMENTODEESTOQUE_FK02"))
                    throw new Exception("Item de estoque inexistente!");
                if (e.Message.ToUpper().Contains("MOVIMENTODEESTOQUE_FK03"))
                    throw new Exception("Usuário inexistente!");
                if (e.Message.ToUpper().Contains("MOVIMENTODEESTOQUE_FK04"))
                    throw new Exception("Unidade de medida inexistente!");
                if (e.Message.ToUpper().Contains("MOVIMENTODEESTOQUE_FK05"))
                    throw new Exception("Unidade de volume inexistente!");
                if (e.Message.ToUpper().Contains("MOVIMENTODEESTOQUE_FK06"))
                    throw new Exception("Ticket de pesagem inexistente!");
                // Any other failure, including the not-found exception above, is rethrown
                // unchanged with its stack trace.
                throw;
            }
        }

        /// <summary>
        /// With submitChanges false, the insert or update is only queued and the caller must call
        /// SubmitChanges later. This overload never copies the generated Id or TimeStamp back to
        /// movimento, even when it submits.
        /// </summary>
        public void Salva(MovimentoDeEstoqueBO movimento, bool submitChanges)
        {
            var tabela = Db.GetTable<MovimentoDeEstoque>();
            MovimentoDeEstoque e;
            if (movimento.Id == 0)
            {
                e = new MovimentoDeEstoque();
                // The new entity is attached before it is filled in; the values are only read when
                // the changes are submitted.
                tabela.InsertOnSubmit(e);
            }
            else
            {
                var query = from m in tabela
                            where m.Id == movimento.Id
                            select m;
                e = query.FirstOrDefault();
                if (e == null)
                    throw new Exception(string.Format("Movimento de estoque não encontrado!"));
            }

            new MovimentoDeEstoqueAdapter().Adapta(movimento, e);

            if( submitChanges)
            {
                Db.SubmitChanges();
            }
        }

        public void AtualizaEstoque(NotaFiscalDeFornecedorBO nota)
        {
            // Dá baixa no que já foi lançado
            var movsComPesagem = new MovimentoDeEstoqueDAO().Lista("NotaFiscalDeFornecedor", nota.Id);
            Db.GetTable<MovimentoDeEstoque>().DeleteAllOnSubmit<MovimentoDeEstoque>(movsComPesagem);
            Db.SubmitChanges(); // Deletar primeiro e depois lançar senão o constraint unique causa exceção

            // Inclui movimentação a mais
            var contaContabilIcms = new ContaContabilRepository().ConsultaContaParametrizada("CONTA_CONTABIL_ICMS_A_RECUPERAR");
            var contaContabilIpi = new ContaContabilRepository().ConsultaContaParametrizada("CONTA_CONTABIL_IPI_A_RECUPERAR");
            var unidades = new UnidadeDeMedidaRepository().ListaUnidades();
            // The factory builds the invoice's movements and stamps them with the current user id
            // from Db.
            var movsNotaFiscal = new MovimentoDeEstoqueFactory().Cria(nota, Db.IdUsuario, contaContabilIcms, contaContabilIpi, unidades);
            Db.GetTable<MovimentoDeEstoque>().InsertAllOnSubmit<MovimentoDeEstoque>(movsNotaFiscal);
            Db.SubmitChanges();

            // Acerta o estoque
            var movimentos = new List<MovimentoDeEstoque>();
            // Both the removed movements and the new ones are passed to Valida, and the result is
            // submitted again.
            movimentos.AddRange(movsComPesagem);
            movimentos.AddRange(movsNotaFiscal);
            new SaldoDeEstoqueRepository().Valida(movimentos);
            Db.SubmitChanges();
        }

        /// <summary>
        /// Reverses a supplier invoice's stock entries: every movement with origin
        /// "NotaFiscalDeFornecedor" and the invoice id is deleted and submitted. The deleted rows
        /// are then passed to Valida.
        /// </summary>
        public void EstornaEntradasEmEstoque(NotaFiscalDeFornecedorBO nota)
        {
            var movimentos = new MovimentoDeEstoqueDAO().Lista("NotaFiscalDeFornecedor", nota.Id);
            Db.GetTable<MovimentoDeEstoque>().DeleteAllOnSubmit<MovimentoDeEstoque>(movimentos);
            Db.SubmitChanges();
            new SaldoDeEstoqueRepository().Valida(movimentos);
        }

        /// <summary>
        /// Same as the BO overload but takes the DTO, and it still looks up the origin name
        /// "NotaFiscalDeFornecedor" by the DTO's id.
        /// </summary>
        public void EstornaEntradasEmEstoque(NotaFiscalDeCompraDTO nota)
        {
            var movimentos = new MovimentoDeEstoqueDAO().Lista("NotaFiscalDeFornecedor", nota.Id);
            Db.GetTable<MovimentoDeEstoque>().DeleteAllOnSubmit<MovimentoDeEstoque>(movimentos);
            Db.SubmitChanges();
            new SaldoDeEstoqueRepository().Valida(movimentos);
        }

        /// <summary>
        /// Returns the distinct lot numbers recorded for one item at one storage location, in
        /// ascending order. Grouping by the lot number acts as a distinct, and null or empty lots
        /// are left out.
        /// </summary>
        public List<string> ListaLotes(int idLocalDeArmazenagem, int idItemDeEstoque)
        {
            var query = from movimento in Db.GetTable<MovimentoDeEstoque>()
                        where movimento.IdLocal == idLocalDeArmazenagem && 
                              movimento.IdItem == idItemDeEstoque && 
                              movimento.NumeroDoLote != null &&  
                              movimento.NumeroDoLote != string.Empty
                        group movimento by movimento.NumeroDoLote into lotes
                        orderby 
                            lotes.Key
                        select lotes.Key;

            return query.ToList();
        }


        /// <summary>
        /// Same as the other ListaLotes overload but across every storage location.
        /// </summary>
        public List<string> ListaLotes(int idItemDeEstoque)
        {
            var query = from movimento in Db.GetTable<MovimentoDeEstoque>()
                        where movimento.IdItem == idItemDeEstoque &&
                              movimento.NumeroDoLote != null &&
                              movimento.NumeroDoLote != string.Empty
                        group movimento by movimento.NumeroDoLote into lotes
                        orderby
                            lotes.Key
                        select lotes.Key;

            return query.ToList();
        }

        /// <summary>
        /// Deletes all movements of one source record and submits at once; if nothing matches,
        /// nothing is deleted.
        /// </summary>
        public void ExcluiMovimentos(string origem, int idOrigem)
        {
            var movimentos = (from m in Db.GetTable<MovimentoDeEstoque>()
                              where m.Origem == origem && m.IdOrigem == idOrigem
                              select m);
            Db.GetTable<MovimentoDeEstoque>().DeleteAllOnSubmit<MovimentoDeEstoque>(movimentos);
            Db.SubmitChanges();
        }

        /// <summary>
        /// With submitChanges false the deletes stay queued until the caller submits.
        /// </summary>
        public void ExcluiMovimentos(string origem, int idOrigem, bool submitChanges)
        {
            var table = Db.GetTable<MovimentoDeEstoque>();
            var movimentos = from m in table
                              where m.Origem == origem && m.IdOrigem == idOrigem
                              select m;
            table.DeleteAllOnSubmit<MovimentoDeEstoque>( movimentos);
            if (submitChanges)
            {
                Db.SubmitChanges();
            }
        }


        /// <summary>
        /// Deletes the movements of several source records that share one origin name, in a single
        /// submit.
        /// </summary>
        public void ExcluiMovimentos(string origem, IEnumerable<int> idsOrigens)
        {
            var movimentos = (from m in Db.GetTable<MovimentoDeEstoque>()
                              where m.Origem == origem && idsOrigens.Contains(m.IdOrigem)
                              select m);
            Db.GetTable<MovimentoDeEstoque>().DeleteAllOnSubmit<MovimentoDeEstoque>(movimentos);
            Db.SubmitChanges();
        }

        /// <summary>
        /// The projection runs inside the query, so only these columns are read and ToList executes
        /// it. The resulting business objects are not tracked by the context, so changes to them
        /// reach the database only through Salva.
        /// </summary>
        private List<MovimentoDeEstoqueBO> montaMovimentos(IQueryable<MovimentoDeEstoque> queryBase)
        {
            var query = from m in queryBase
                        select new MovimentoDeEstoqueBO
                        {
                            CustoMedio = m.CustoMedio,
                            DataEHora = m.DataEHora,
                            DataReferencia = m.DataReferencia,
                            Historico = m.Historico,
                            Id = m.Id,
                            IdItem = m.IdItem,
                            IdLocal = m.IdLocal,
                            IdOrigem = m.IdOrigem,
                            IdPesagem = m.IdPesagem,
                            IdUnidadeDeMedida = m.IdUnidadeDeMedida,
                            IdUnidadeDeVolume = m.IdUnidadeDeVolume,
                            IdUsuario = m.IdUsuario,
                            Multiplo = m.Multiplo,
                            Natureza = m.Natureza,
                            NumeroDeVolumes = m.NumeroDeVolumes,
                            NumeroDoLote = m.NumeroDoLote,
                            NumeroDocumento = m.NumeroDocumento,
                            Origem = m.Origem,
                            Quantidade = m.Quantidade,
                            TimeStamp = m.TimeStamp,
                            Valor = m.Valor
                        };
            return query.ToList();
        }
    }
}
