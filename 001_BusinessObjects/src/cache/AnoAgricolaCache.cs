/*
 * Keeps AnoAgricolaBO records in memory as a list plus an Id index, and tracks a version number in
 * the inherited CacheInfo. The constructor and Atualiza keep both collections in step and
 * recompute the version from record timestamps. Exclui removes from both but pins the version at
 * Int64.MaxValue until the next Atualiza recomputes it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using RENRAVO.Infra.TypeExtension;

namespace BusinessObjects.cache
{
    public class AnoAgricolaCache : CacheBase
    {
        public List<Domain.bo.AnoAgricolaBO> Anos { get; private set; }
        public Dictionary<int, Domain.bo.AnoAgricolaBO> AnosPorId { get; private set; }



        public AnoAgricolaCache(IEnumerable<Domain.bo.AnoAgricolaBO> anos)
        {
            Anos = anos.ToList();
            // ToDictionary throws if two records share an Id, so the constructor fails on
            // duplicate input.
            AnosPorId = anos.ToDictionary(a => a.Id);

            calculaVersao();
        }

        public void Atualiza(Domain.bo.AnoAgricolaBO ano)
        {
            // Replaces by Id: the old entry is dropped and the new one appended, so an updated
            // year moves to the end of Anos.
            Domain.bo.AnoAgricolaBO anoExistente = Anos.FirstOrDefault(a => a.Id == ano.Id);
            if (anoExistente != null)
                Anos.Remove(anoExistente);

            Anos.Add(ano);
            if (AnosPorId.ContainsKey(ano.Id))
                AnosPorId[ano.Id] = ano;
            else
                AnosPorId.Add(ano.Id, ano);

            calculaVersao();
        }

        public void Exclui(int idAnoAgricola)
        {
            Domain.bo.AnoAgricolaBO anoExistente = Anos.FirstOrDefault(a => a.Id == idAnoAgricola);
            if (anoExistente != null)
                Anos.Remove(anoExistente);

            if (AnosPorId.ContainsKey(idAnoAgricola))
                AnosPorId.Remove(idAnoAgricola);

            CacheInfo.Versao = Int64.MaxValue;
        }



        protected sealed override void calculaVersao()
        {
            // Version is the largest converted TimeStamp, e.g. values 7, 15 and 9 give 15; an
            // empty list gives 0.
            CacheInfo.Versao = Anos.Any() ?
                                    Anos.OrderByDescending(e => e.TimeStamp.ConvertToInt())
                                        .Select(e => e.TimeStamp.ConvertToInt())
                                        .First() :
                                    0;
        }
    }
}
