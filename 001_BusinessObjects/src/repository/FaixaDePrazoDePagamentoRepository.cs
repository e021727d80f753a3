/*
 * Reads and writes payment-term bands (faixas), each with a set of installment terms (prazos),
 * through the inherited data context and maps database entities to business objects. Reads project
 * entities into BO instances with montaFaixas and montaPrazos. Saving runs in two steps:
 * salvaFaixa writes the faixa row, then salvaPrazos reconciles its prazos against those already
 * stored. Deleting removes only the faixa row.
 */
#region

using System;
using System.Collections.Generic;
using System.Linq;
using Domain.bo;
using Domain.entity;

#endregion

namespace BusinessObjects.repository {
  public class FaixaDePrazoDePagamentoRepository : RepositoryBase {
    /// <summary>
    /// Uses two queries, one for all faixas and one for all prazos, then groups the prazos by
    /// IdFaixa in memory; a faixa with no prazos gets an empty list, because a lookup returns an
    /// empty sequence for a missing key.
    /// </summary>
    public List<FaixaDePrazoDePagamentoBO> ListaFaixas() {
      IQueryable<FaixaDePrazoDePagamento> queryBase = Db.GetTable<FaixaDePrazoDePagamento>().Select(f => f);
      List<FaixaDePrazoDePagamentoBO> faixas = montaFaixas(queryBase);
      IQueryable<PrazoDePagamento> queryBasePrazo = Db.GetTable<PrazoDePagamento>().Select(p => p);
      ILookup<int, FaixaDePrazoDePagamentoBO.Prazo> prazos = montaPrazos(queryBasePrazo).ToLookup(p => p.IdFaixa);

      foreach (FaixaDePrazoDePagamentoBO faixaBO in faixas) {
        faixaBO.Prazos = prazos[faixaBO.Id].OrderBy(p => p.NumeroDaParcela).ToList();
      }

      return faixas;
    }

    public FaixaDePrazoDePagamentoBO ConsultaFaixa(int idFaixa) {
      // Runs the same projections as ListaFaixas, filtered to one faixa Id.
      IQueryable<FaixaDePrazoDePagamento> queryBase = from f in Db.GetTable<FaixaDePrazoDePagamento>() where f.Id == idFaixa select f;
      FaixaDePrazoDePagamentoBO faixa = montaFaixas(queryBase).FirstOrDefault();
      IQueryable<PrazoDePagamento> queryBasePrazo = from p in Db.GetTable<PrazoDePagamento>() where p.IdFaixa == idFaixa select p;
      faixa.Prazos = montaPrazos(queryBasePrazo);
      return faixa;
    }

    public void SalvaFaixa(FaixaDePrazoDePagamentoBO faixa) {
      // The faixa is saved first so that a new one has its generated Id before salvaPrazos copies
      // that Id into each prazo's IdFaixa.
      salvaFaixa(faixa);
      salvaPrazos(faixa);
    }

    public void ExcluiFaixa(int idFaixa) {
      FaixaDePrazoDePagamento faixa = (from f in Db.GetTable<FaixaDePrazoDePagamento>() where f.Id == idFaixa select f).FirstOrDefault();

      if (faixa == null) {
        throw new Exception("Faixa de prazo não encontrada!");
      }

      Db.GetTable<FaixaDePrazoDePagamento>().DeleteOnSubmit(faixa);
      Db.SubmitChanges();
    }

    #region auxiliares

    private List<FaixaDePrazoDePagamentoBO> montaFaixas(IQueryable<FaixaDePrazoDePagamento> queryBase) {
      // Both ListaFaixas and ConsultaFaixa get their faixas in ascending ValorLimite order from
      // here.
      queryBase = queryBase.OrderBy(faixa => faixa.ValorLimite);

      IQueryable<FaixaDePrazoDePagamentoBO> queryFaixas = queryBase.Select(faixa => new FaixaDePrazoDePagamentoBO {
        Id = faixa.Id,
        TimeStamp = faixa.TimeStamp,
        ValorLimite = faixa.ValorLimite
      }).AsQueryable();

      // The query runs on the database only at this ToList call.
      return queryFaixas.ToList();
    }

    private List<FaixaDePrazoDePagamentoBO.Prazo> montaPrazos(IQueryable<PrazoDePagamento> queryBase) {
      IQueryable<FaixaDePrazoDePagamentoBO.Prazo> queryPrazos = queryBase.Select(prazo => new FaixaDePrazoDePagamentoBO.Prazo {
        DiasDePrazo = prazo.DiasDePrazo,
        Id = prazo.Id,
        IdFaixa = prazo.IdFaixa,
        NumeroDaParcela = prazo.NumeroDaParcela,
        Percentagem = prazo.Percentagem
      }).AsQueryable();

      return queryPrazos.ToList();
    }

    private void salvaFaixa(FaixaDePrazoDePagamentoBO faixa) {
      FaixaDePrazoDePagamento faixaPrazoPag;

      // An Id of 0 marks a faixa not yet stored. Any other Id must match an existing row, or an
      // exception is thrown.
      if (faixa.Id == 0) {
        faixaPrazoPag = new FaixaDePrazoDePagamento();
        new Domain.adapter.FaixaDePrazoDePagamentoAdapter().Adapta(faixa, faixaPrazoPag);

        Db.GetTable<FaixaDePrazoDePagamento>().InsertOnSubmit(faixaPrazoPag);
        // Submitted at once so the generated Id and TimeStamp can be copied back to the BO.
        Db.SubmitChanges();

        faixa.Id = faixaPrazoPag.Id;
        faixa.TimeStamp = faixaPrazoPag.TimeStamp;
      } else {
        faixaPrazoPag = (from f in Db.GetTable<FaixaDePrazoDePagamento>() where f.Id == faixa.Id select f).FirstOrDefault();
        if (faixaPrazoPag == null) {
          throw new Exception(string.Format("Faixa de prazo não encontrada!"));
        }
        new Domain.adapter.FaixaDePrazoDePagamentoAdapter().Adapta(faixa, faixaPrazoPag);
        Db.SubmitChanges();
        faixa.TimeStamp = faixaPrazoPag.TimeStamp;
      }
    }

    private void salvaPrazos(FaixaDePrazoDePagamentoBO faixa) {
      try {
        // Stored prazos of this faixa, keyed by Id. Whatever is left in this dictionary after the
        // loop is deleted.
        Dictionary<int, PrazoDePagamento> prazosPersitentes = Db.GetTable<PrazoDePagamento>().Where(p => p.IdFaixa == faixa.Id).ToDictionary(i => i.Id);

       List<PrazoDePagamento> prazos = new List<PrazoDePagamento>();

        PrazoDePagamento prazoDePagamento;
        foreach (FaixaDePrazoDePagamentoBO.Prazo prazoBO in faixa.Prazos) {
          prazoBO.IdFaixa = faixa.Id;

          // Example: stored Ids {5,6,7} and incoming Ids [5,0,7] give updates to 5 and 7, one
          // insert and a delete of 6. A repeated incoming Id finds its key already removed and
          // gets a new row.
          if (prazosPersitentes.ContainsKey(prazoBO.Id)) {
            prazoDePagamento = prazosPersitentes[prazoBO.Id];
            prazosPersitentes.Remove(prazoBO.Id);
          } else {
            prazoDePagamento = new PrazoDePagamento();
            Db.GetTable<PrazoDePagamento>().InsertOnSubmit(prazoDePagamento);
          }

          new Domain.adapter.FaixaDePrazoDePagamentoAdapter().Adapta(prazoBO, prazoDePagamento);

          prazos.Add(prazoDePagamento);
        }

        if (prazosPersitentes.Any()) {
          Db.GetTable<PrazoDePagamento>().DeleteAllOnSubmit(prazosPersitentes.Values);
        }

        Db.SubmitChanges();

        // Index i pairs each BO with its entity because both lists share the same order. After the
        // submit, inserted entities carry their new Ids.
        for (int i = 0; i < faixa.Prazos.Count; i++) {
          faixa.Prazos[i].Id = prazos[i].Id;
        }
      } catch (Exception ex) {
        // A failure whose message names this foreign-key constraint is rethrown as a readable
        // error. Any other exception is rethrown unchanged.
        if (ex.Message.ToUpper().Contains("PRAZODEPAGAMENTO_FK01")) {
          throw new Exception("Faixa de prazo inexistente!");
        } else {
          throw;
        }
      }
    }

    #endregion
  }
}
