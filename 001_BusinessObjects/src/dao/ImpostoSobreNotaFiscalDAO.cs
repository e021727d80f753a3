/*
 * Keeps the taxes on one invoice, keyed by invoice type and invoice id, in step with a list from
 * the caller. The Lista overloads filter rows and pass them to the private join, which fills each
 * row's tax name and minimum withholding value from the Imposto table. Salva updates rows that are
 * already stored, inserts new ones and deletes stored ones missing from the list, all in one
 * SubmitChanges. Exclui deletes the given stored rows.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Domain.entity;
using System.Data.Linq.SqlClient;

namespace BusinessObjects.dao
{
    public class ImpostoSobreNotaFiscalDAO : DAO<ImpostoSobreNotaFiscal>
    {
        public List<ImpostoSobreNotaFiscal> Lista(string tipoDeNota, int idNota)
        {
            var impostosDaNota = from impostoSobreNota in db.GetTable<ImpostoSobreNotaFiscal>()
                                 where impostoSobreNota.TipoDeNota == tipoDeNota &&
                                       impostoSobreNota.IdNota == idNota
                                 select impostoSobreNota;
            return join(impostosDaNota);
        }

        public List<ImpostoSobreNotaFiscal> Lista(string tipoDeNota, List<int> idsNotas)
        {
            // idsNotas.Contains is translated by LINQ to SQL into an IN test on IdNota.
            var impostosDaNota = from imposto in db.GetTable<ImpostoSobreNotaFiscal>()
                                 where imposto.TipoDeNota == tipoDeNota && idsNotas.Contains(imposto.IdNota)
                                 select imposto;
            return join(impostosDaNota);
        }

        public void Salva(IEnumerable<ImpostoSobreNotaFiscal> impostos, string tipoDeNota, int idNota)
        {
            try
            {
                // Loaded by invoice type and id, so rows of another invoice type with the same
                // IdNota stay untouched.
                var impostosDoBanco = db.GetTable<ImpostoSobreNotaFiscal>().Where(i => i.TipoDeNota == tipoDeNota && i.IdNota == idNota).ToDictionary(i => i.Id);
                // Example: the stored Ids are 5 and 7, and the incoming Ids are 5 and 0. Row 5 is
                // updated in place and the Id-0 row is inserted. Row 7 is still in the dictionary
                // after the loop, so it is deleted.
                foreach (var imposto in impostos)
                {
                    if (impostosDoBanco.ContainsKey(imposto.Id))
                    {
                        ImpostoSobreNotaFiscal impostoDoBanco = impostosDoBanco[imposto.Id];
                        // The stored TimeStamp is kept aside before Copia and put back after it.
                        // The tracked row therefore keeps the version value it was read with, not
                        // whatever the caller's object carries.
                        byte[] numero = impostoDoBanco.TimeStamp;
                        ImpostoSobreNotaFiscal.Copia(imposto, impostoDoBanco);
                        impostoDoBanco.TimeStamp = numero;
                        // Removing matched Ids leaves in the dictionary only the stored rows
                        // absent from the incoming list.
                        impostosDoBanco.Remove(imposto.Id);
                        continue;
                    }
                    // Any incoming row whose Id is not among this invoice's stored rows, including
                    // Id 0, is inserted under idNota. TipoDeNota is not set here, so it comes from
                    // the caller's object.
                    imposto.IdNota = idNota;
                    db.GetTable<ImpostoSobreNotaFiscal>().InsertOnSubmit(imposto);
                }
                if (impostosDoBanco.Any())
                {
                    db.GetTable<ImpostoSobreNotaFiscal>().DeleteAllOnSubmit(impostosDoBanco.Values);
                }
                // Updates, inserts and deletes all reach the database in this single call.
                db.SubmitChanges();
            }
            catch (Exception ex)
            {
                // A failure naming the IMPOSTOSOBRENOTAFISCAL_FK01 constraint is reported as a
                // missing invoice. Any other error is rethrown.
                if (ex.Message.ToUpper().Contains("IMPOSTOSOBRENOTAFISCAL_FK01"))
                {
                    throw new Exception("Nota fiscal não encontrada!");
                }
                throw;
            }
        }

        public void Exclui(IEnumerable<ImpostoSobreNotaFiscal> impostos)
        {
            foreach (var imposto in impostos)
            {
                // Rows with Id 0 were never stored, so there is nothing to delete for them.
                if (imposto.Id == 0)
                {
                    continue;
                }
                // DeleteOnSubmit needs the entity to be known to the DataContext, which is why
                // attach is called first.
                attach(imposto);
                db.GetTable<ImpostoSobreNotaFiscal>().DeleteOnSubmit(imposto);
            }
            // An empty list still reaches SubmitChanges, with nothing pending.
            db.SubmitChanges();
        }

        private List<ImpostoSobreNotaFiscal> join(IQueryable<ImpostoSobreNotaFiscal> impostosRetidos)
        {
            // This is an inner join, so a row whose IdImposto matches no Imposto is dropped from
            // the result.
            var impostosSobreNota = from impostoSobreNota in impostosRetidos
                                    join imposto in db.GetTable<Imposto>() on impostoSobreNota.IdImposto equals imposto.Id
                                    select new
                                               {
                                                   impostoSobreNota,
                                                   imposto
                                               };
            foreach (var linha in impostosSobreNota)
            {
                // Enumerating the query runs it and fills the display fields on each row.
                linha.impostoSobreNota.NomeDoImposto = linha.imposto.Nome;
                linha.impostoSobreNota.ValorMinimoRetencao = linha.imposto.ValorMinimoRetencao;
            }
            // This enumerates the query a second time instead of reusing the rows from the loop.
            return impostosSobreNota.Select(row => row.impostoSobreNota).ToList();
        }
    }
}
