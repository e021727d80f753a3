/*
 * Keeps the set of deposit checking accounts for one company in sync with the database. Lista
 * loads the company's rows and projects them into business objects. Salva takes the full desired
 * list and validates every item before touching the database. It then queues inserts and deletes
 * and commits them in one SubmitChanges, translating known constraint-name errors into user
 * messages.
 */
using System.Collections.Generic;
using System.Linq;
using Domain.adapter;
using Domain.bo;
using Domain.entity;

namespace BusinessObjects.repository {
    public class ContaCorrenteParaDepositoRepository : RepositoryBase {
        public List<ContaCorrenteParaDeposito> Lista(int idEmpresa) {
            var contas = Db.GetTable<ContaCorrenteParaDepositoEntity>().Where(conta => conta.IdEmpresa == idEmpresa);
            return montaContas(contas);
        }
               
        public void Salva(int idEmpresa, List<ContaCorrenteParaDeposito> contas) {
            foreach(var conta in contas) {
                conta.Valida();
            }

            try {
                // Existing rows keyed by Id; ToDictionary also throws if the list has repeated
                // positive Ids.
                var contasDict = Db.GetTable<ContaCorrenteParaDepositoEntity>().Where(conta => conta.IdEmpresa == idEmpresa).ToDictionary(c => c.Id);
                foreach(var conta in contas) {
                    // Any Id not stored for this company is inserted; rows whose Id matches are
                    // kept but not updated.
                    if(!contasDict.ContainsKey(conta.Id)) {
                        var contaEntity = new ContaCorrenteParaDepositoEntity();
                        new ContaCorrenteParaDepositoAdapter().Adapta(conta, contaEntity);
                        Db.GetTable<ContaCorrenteParaDepositoEntity>().InsertOnSubmit(contaEntity);
                    }
                }
                var contasParaManter = contas.Where(c => c.Id > 0).ToDictionary(c => c.Id);
                // Example: stored {1,2}, submitted {2,0}: 0 is inserted, 1 deleted, 2 left as is.
                foreach(var conta in contasDict.Values) {
                    if(!contasParaManter.ContainsKey(conta.Id)) {
                        Db.GetTable<ContaCorrenteParaDepositoEntity>().DeleteOnSubmit(conta);
                    }
                }
                Db.SubmitChanges();
            } catch(System.Exception ex) {
                // Constraint names are matched case-insensitively in the message text; anything
                // else is rethrown unchanged by the bare throw below.
                if(ex.Message.ToUpper().Contains("CONTACORRENTEPARADEPOSITO_UK01")) {
                    throw new System.Exception("Conta corrente já consta na lista de contas selecionadas da empresa!");
                } else if(ex.Message.ToUpper().Contains("CONTACORRENTEPARADEPOSITO_FK01")) {
                    throw new System.Exception("Empresa não cadastrada!");
                } else if(ex.Message.ToUpper().Contains("CONTACORRENTEPARADEPOSITO_FK02")) {
                    throw new System.Exception("Conta corrente não cadastrada!");
                }
                throw;
            }
        }
        
        private List<ContaCorrenteParaDeposito> montaContas(IQueryable<ContaCorrenteParaDepositoEntity> contas) {
            // The projection runs in the query and ToList materializes it, so the result is
            // detached from the table.
            var query = contas.Select(conta => new ContaCorrenteParaDeposito {
                Id = conta.Id,
                IdEmpresa = conta.IdEmpresa,
                TimeStamp = conta.TimeStamp,
                IdContaCorrente = conta.IdContaCorrente
            }).ToList();

            return query;
        }
    }
}
