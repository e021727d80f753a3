/*
 * Reads and saves each user's column visibility settings for a screen, using the data context db
 * inherited from DAO. Lista returns the stored rows for one user and screen. Salva merges a batch
 * of settings into those rows and commits them with a single SubmitChanges call.
 */
using System.Collections.Generic;
using System.Linq;
using Domain.entity;
using System.Linq.Expressions;


namespace BusinessObjects.dao {
    public class PreferenciaDeColunaDAO : DAO<PreferenciaDeColuna> {
        public List<PreferenciaDeColuna> Lista(int idUsuario, string nomeDaTela) {
            IQueryable<PreferenciaDeColuna> consulta = from preferencia in db.GetTable<PreferenciaDeColuna>()
                                                       where preferencia.IdUsuario == idUsuario &&
                                                             preferencia.NomeDaTela == nomeDaTela
                                                       select preferencia;
            return consulta.ToList();
        }
        public List<PreferenciaDeColuna> Salva(List<PreferenciaDeColuna> preferencias) {
            if (!preferencias.Any()) {
                return preferencias;
            }

            // The first item's user and screen are used for the whole batch, so every item is
            // expected to share them.
            PreferenciaDeColuna p = preferencias.First();
            int idUsuario = p.IdUsuario;
            string nomeDaTela = p.NomeDaTela;

            IQueryable<PreferenciaDeColuna> consulta = from preferencia in db.GetTable<PreferenciaDeColuna>()
                                                       where preferencia.IdUsuario == idUsuario &&
                                                             preferencia.NomeDaTela == nomeDaTela
                                                       select preferencia;
            

            // Keyed by column name; ToDictionary throws if the stored rows repeat a column name.
            Dictionary<string, PreferenciaDeColuna> mapa = consulta.ToDictionary<PreferenciaDeColuna, string>(c => c.NomeDaColuna);

            foreach (var pref in preferencias) {
                if (mapa.ContainsKey(pref.NomeDaColuna)) {
                    // Changing the loaded entity is enough for SubmitChanges to write the update.
                    mapa[pref.NomeDaColuna].IsVisivel = pref.IsVisivel;
                } else {
                    db.GetTable<PreferenciaDeColuna>().InsertOnSubmit(pref);
                    // Adding the new item to the map means a repeated column later in the batch
                    // updates this item instead of being inserted twice.
                    mapa.Add(pref.NomeDaColuna, pref);
                }
            }

            db.SubmitChanges();

            // The result also includes stored columns that were absent from the batch.
            return mapa.Values.ToList();
        }
    }
}
