/*
 * Saves a financial batch as MovimentacaoFinanceira rows and posts it to accounting. Salva gets or
 * creates the agricultural year for each entry's date and queues all inserts for a single
 * SubmitChanges. It then copies each database-generated id back onto its entry. Contabiliza checks
 * that each entry's current account is in the permitted list and active. It then resolves the
 * reduced account codes of its parts and builds one accounting entry per entry. The whole list is
 * saved only after every entry passes, so a single failure saves none of them.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Domain.entity;
using Domain.bo;
using Domain.factory;

namespace BusinessObjects.repository {
    public class LoteFinanceiroRepository : RepositoryBase {

        public void Salva(LoteFinanceiro lote) {
            try {
                foreach (var lancamento in lote.Lancamentos) {
                    // The year id is stored on the entry itself, and atualizaEntity reads it from
                    // there.
                    lancamento.IdAnoAgricola = new AnoAgricolaRepository().ConsultaOuCriaAno(lancamento.Data).Id;

                    var entity = new MovimentacaoFinanceira();
                    atualizaEntity(lancamento, entity);
                    Db.GetTable<MovimentacaoFinanceira>().InsertOnSubmit(entity);
                    // The entity reference is kept so that the loop after the submit can read the
                    // Id the database assigned.
                    lancamento.Entity = entity;
                }

                Db.SubmitChanges();

                foreach (var lancamento in lote.Lancamentos) {
                    lancamento.Id = (lancamento.Entity as MovimentacaoFinanceira).Id;
                }
            } catch (Exception e) {
                // Only this foreign key has its own message; every other error is rethrown
                // unchanged.
                if (e.Message.ToUpper().Contains("MOVIMENTACAOFINANCEIRA_FK01")) {
                    throw new Exception("Conta corrente não cadastrada!");
                } else {
                    throw;
                }
            }
        }

        public void Contabiliza(LoteFinanceiro lote, Usuario usuario) {
            // ToDictionary throws if the permitted list holds the same id twice.
            var contasCorrentesPermitidas = new ContaCorrenteRepository().ListaContasPermitidas().ToDictionary(c => c.Id);
            var lancamentosContabeis = new List<LancamentoContabilBO>();
           
            foreach (var lancamento in lote.Lancamentos) {
                if (!contasCorrentesPermitidas.ContainsKey(lancamento.IdContaCorrente)) {
                    throw new Exception(string.Format("Conta corrente {0} não cadastrada ou não acessível ao usuário {1}!",
                        lancamento.IdContaCorrente,
                        usuario.Nome));
                }

                var contaCorrente = contasCorrentesPermitidas[lancamento.IdContaCorrente];
                if (!contaCorrente.IsAtiva) {
                    throw new Exception(string.Format("Conta corrente {0} inativa!", lancamento.IdContaCorrente));
                }

                var contaContabilRepository = new ContaContabilRepository();
                foreach (var partidaContabil in lancamento.PartidasContabeis) {

                    // An unknown reduced code stops the whole batch with an exception naming that
                    // code.
                    var contaContabil = contaContabilRepository.ConsultaContaPeloCodigoReduzido(partidaContabil.CodigoReduzidoDaContaContabil);
                    if (contaContabil == null) {
                        throw new Exception(string.Format("Conta contábil {0} não cadastrada!",
                            partidaContabil.CodigoReduzidoDaContaContabil));
                    }

                    // The resolved id is written back onto the part so that the factory can use it
                    // when building the entry.
                    partidaContabil.IdContaContabil = contaContabil.Id;
                }

                var lancamentoContabil = new LancamentoContabilFactory().Cria(lancamento,
                    contaCorrente.IdEmpresa,
                    contaCorrente.IdContaContabil.Value);
                lancamentosContabeis.Add(lancamentoContabil);
            }

            new LancamentoContabilRepository().Salva(lancamentosContabeis);
        }

        private void atualizaEntity(LoteFinanceiro.Lancamento lancamento, MovimentacaoFinanceira entity) {
            entity.Data = lancamento.Data.Date;
            // The due date is always the movement date.
            entity.DataVencimento = lancamento.Data.Date;
            // Trim throws NullReferenceException if the description, the name or the document
            // number is null.
            entity.Descricao = lancamento.Descricao.Trim();
            entity.IdAnoAgricola = lancamento.IdAnoAgricola;
            entity.IdContaCorrente = lancamento.IdContaCorrente;
            entity.Natureza = lancamento.Natureza;
            entity.NomeFavorecido = lancamento.NomeDoDepositanteOuFavorecido.Trim();
            entity.NumeroDoDocumento = lancamento.NumeroDoDocumento.Trim();
            // Every saved movement starts with situation "N".
            entity.Situacao = "N";
            entity.Valor = lancamento.Valor;
        }
    }
}
