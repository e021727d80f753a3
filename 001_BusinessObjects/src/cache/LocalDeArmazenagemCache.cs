/*
 * Caches storage locations in a list and an Id-keyed dictionary, and sets CacheInfo.Versao to the
 * higher of the newest location TimeStamp and the highest VersaoDasPermissoes, so a permissions
 * change alone can raise it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Domain.bo;
using RENRAVO.Infra.TypeExtension;

namespace BusinessObjects.cache
{
    public class LocalDeArmazenagemCache : CacheBase
    {
        public List<LocalDeArmazenagemBO> Locais { get; private set; }
        public Dictionary<int, LocalDeArmazenagemBO> LocaisPorId { get; private set; }

        public LocalDeArmazenagemCache(System.Collections.Generic.IEnumerable<LocalDeArmazenagemBO> locais)
        {
            Locais = locais.ToList();
            // The sequence is read twice, and a duplicated Id makes ToDictionary throw.
            LocaisPorId = locais.ToDictionary(a => a.Id);
            calculaVersao();
        }

        public void Atualiza(LocalDeArmazenagemBO local)
        {
            var alvo = Locais.FirstOrDefault(a => a.Id == local.Id);
            if (alvo != null) Locais.Remove(alvo);
            Locais.Add(local);
            if (LocaisPorId.ContainsKey(local.Id))
                LocaisPorId[local.Id] = local;
            else
                LocaisPorId.Add(local.Id, local);
            calculaVersao();
        }

        public void Exclui(int idItem)
        {
            var alvo = Locais.FirstOrDefault(a => a.Id == idItem);
            if (alvo != null) Locais.Remove(alvo);
            if (LocaisPorId.ContainsKey(idItem))
                LocaisPorId.Remove(idItem);
            // The version stays at Int64.MaxValue until Atualiza runs calculaVersao again.
            CacheInfo.Versao = Int64.MaxValue;
        }

            
        protected override sealed void calculaVersao()
        {
            var versaoLocais = Locais.Any() ? Locais.OrderByDescending(l => l.TimeStamp.ConvertToInt()).Select(l => l.TimeStamp.ConvertToInt()).First() : 0;
            var versaoPermissoes = Locais.Any() ? Locais.OrderByDescending(l => l.VersaoDasPermissoes).Select(l => l.VersaoDasPermissoes).First() : 0;

            // Example: timestamps converting to 10 and 12 with permission versions 15 and 3 give
            // Math.Max(12, 15) = 15; with no locations both parts are 0.
            CacheInfo.Versao = Math.Max(versaoLocais, versaoPermissoes);
        }
    }
}
