/*
 * Reads and deletes balance reconciliations through the Db context inherited from RepositoryBase.
 * One query lists one account's reconciliations as proxies in Id order. Another picks, for each
 * account, the reconciliation with the highest Id and adds its account data to build business
 * objects. Deletion first detaches the linked financial movements and saves, then removes the
 * reconciliation in a second save.
 */
using System.Collections.Generic;
using System.Linq;
using Domain.bo;
using Domain.entity;
using Domain.proxy;

namespace BusinessObjects.repository {
    public class ConciliacaoDeSaldoRepository : RepositoryBase {
        /// <summary>
        /// Expects every matching row to have a Data value, since it is read through Value.
        /// </summary>
        public List<ConciliacaoDeSaldoProxy> ListaConciliacoesDaConta(int idContaCorrente) {
            return Db.GetTable<ConciliacaoDeSaldo>().Where(c => c.IdContaCorrente == idContaCorrente)
                     .OrderBy(c => c.Id).Select(c => new ConciliacaoDeSaldoProxy {
                         Data = c.Data.Value, Id = c.Id, Saldo = c.Saldo
                     }).ToList();
        }

        public List<ConciliacaoDeSaldoBO> ListaConciliacoesAtuais() {
            // Groups by account and keeps the highest Id, then joins back on Id to get the full
            // row: if account 5 has Ids 3 and 7, only row 7 is kept.
            var queryBase = Db.GetTable<ConciliacaoDeSaldo>().GroupBy(conciliacao => conciliacao.IdContaCorrente)
                              .Select(g => new {IdContaCorrente = g.Key, Id = g.Max(conciliacao => conciliacao.Id)})
                              .Join(Db.GetTable<ConciliacaoDeSaldo>(), conta => conta.Id,
                                    conciliacao => conciliacao.Id,
                                    (conta, conciliacao) => conciliacao);

            return montaConciliacoes(queryBase);
        }

        public void ExcluiConciliacao(int idConciliacao){
            var movimentacoes = Db.GetTable<MovimentacaoFinanceira>()
                .Where(m => m.IdConciliacaoDeSaldo == idConciliacao).ToList();
            // Unlinked movements go back to situation "N", so they no longer count as reconciled.
            foreach (var m in movimentacoes){
                m.IdConciliacaoDeSaldo = null;
                m.Situacao = "N";
            }
            // This save happens before the lookup, so if no reconciliation matches, the movements
            // have already been unlinked and saved when the exception is thrown.
            Db.SubmitChanges();
            var tudo = Db.GetTable<ConciliacaoDeSaldo>();
            var c = tudo.Where(conciliacao => conciliacao.Id == idConciliacao).FirstOrDefault();
            if(c == null)
                throw new System.Exception("Conciliação não encontrada!");

            Db.GetTable<ConciliacaoDeSaldo>().DeleteOnSubmit(c);    
            Db.SubmitChanges();
        }

        /// <summary>
        /// This is an inner join, so a reconciliation whose IdContaCorrente has no match in
        /// ContasCorrentes is left out. The query runs when ToList is called.
        /// </summary>
        private List<ConciliacaoDeSaldoBO> montaConciliacoes(IQueryable<ConciliacaoDeSaldo> queryBase) {
            return queryBase.Join(Db.ContasCorrentes, conciliacao => conciliacao.IdContaCorrente, conta => conta.Id,
                                  (conciliacao, conta) => new ConciliacaoDeSaldoBO
                                                              {
                                                                  Data = conciliacao.Data
                                                                  , Id = conciliacao.Id
                                                                  , IdContaCorrente = conciliacao.IdContaCorrente
                                                                  , IdEmpresa = conta.IdEmpresa
                                                                  , IdUnidadeDeNegocio = conta.IdUnidadeDeNegocio
                                                                  , IdUsuario = conciliacao.IdUsuario
                                                                  , NomeDaContaCorrente = conta.Nome
                                                                  , Saldo = conciliacao.Saldo
                                                                  , TimeStamp = conciliacao.TimeStamp
                                                                  , TipoDeConta = conta.TipoDeConta
                                                              }).ToList();
        }
    }
}
