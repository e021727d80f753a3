/*
 * Turns each forecast of a receivables batch into a ContaAReceber row of type "Previsao" and
 * returns the new ids, and lists and removes a client's forecasts. Salva gets or creates the
 * agricultural year from each issue date, queues every insert, and sends them all in one
 * SubmitChanges. Exclui only queues the deletes and does not submit them itself.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Domain.entity;
using Domain.bo;

namespace BusinessObjects.repository {
    public class LoteDePrevisoesDeContasaReceberRepository : RepositoryBase {


        public List<int> Salva(LoteDePrevisoesDeContasAReceber lote) {
            try {
                foreach (var previsao in lote.Previsoes) {
                    int idAnoAgricola = new AnoAgricolaRepository().ConsultaOuCriaAno(previsao.DataDeEmissao).Id;
                    var entity = new ContaAReceber();
                    atualizaEntity(previsao, entity, idAnoAgricola);
                    Db.GetTable<ContaAReceber>().InsertOnSubmit(entity);
                }

                // The pending inserts are read before SubmitChanges, because the change set is
                // empty once submitted; the same objects then carry their database-generated Id
                // values.
                var inserts = Db.GetChangeSet().Inserts;
                Db.SubmitChanges();

                return inserts.Cast<ContaAReceber>().Select(c => c.Id).ToList();
            } catch (Exception e) {
                // Database messages naming a foreign key constraint become user-facing messages;
                // any other exception is rethrown with its original stack trace.
                if (e.Message.ToUpper().Contains("CONTAARECEBER_FK01")) {
                    throw new Exception("Empresa não cadastrada!");
                } else if (e.Message.ToUpper().Contains("CONTAARECEBER_FK02")) {
                    throw new Exception("Cliente não cadastrado!");
                } else if (e.Message.ToUpper().Contains("CONTAARECEBER_FK05")) {
                    throw new Exception("Ano não cadastrado!");
                } else {
                    throw;
                }
            }
        }

        public List<int> Exclui(int idCliente) {
            // This query is deferred, so the ids are read into a list before the delete is queued.
            var previsoes = Db.GetTable<ContaAReceber>().Where(c => c.Tipo == "Previsao" && c.IdCliente == idCliente);
            var ids = previsoes.Select(c => c.Id).ToList();

            Db.GetTable<ContaAReceber>().DeleteAllOnSubmit(previsoes);

            return ids;
        }

        private void atualizaEntity(LoteDePrevisoesDeContasAReceber.Previsao previsao, ContaAReceber entity, int idAnoAgricola) {
            entity.DataEmissao = previsao.DataDeEmissao.Date;
            // The cash-flow date is always the due date, and every stored date drops its time of
            // day.
            entity.DataFluxoDeCaixa = previsao.DataDeVencimento.Date;
            entity.DataVencimento = previsao.DataDeVencimento.Date;
            entity.IdAnoAgricola = idAnoAgricola;
            entity.IdCliente = previsao.IdCliente;
            entity.IdEmpresa = previsao.IdEmpresa;
            entity.NumeroDocumento = previsao.NumeroDoDocumento;
            entity.Tipo = "Previsao";
            entity.ValorPrincipal = previsao.Valor;
            // The currency id is fixed at 1 for every forecast, whatever the input holds.
            entity.IdMoeda = 1;
        }
    }
}
