/*
 * Caches municipalities in a list and an Id-keyed dictionary that are kept in step, recomputing
 * CacheInfo.Versao as the newest TimeStamp on construction and on each Atualiza, while Exclui sets
 * it to Int64.MaxValue.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Domain.bo;
using RENRAVO.Infra.TypeExtension;

namespace BusinessObjects.cache
{
    public class MunicipioCache : CacheBase
    {
        public List<MunicipioBO> Municipios { get; private set; }
        public Dictionary<int, MunicipioBO> MunicipiosPorId { get; private set; }

        public MunicipioCache(System.Collections.Generic.IEnumerable<MunicipioBO> municipios)
        {
            // The input is enumerated once for the list and once for the dictionary, so a lazy
            // sequence runs twice; a repeated Id throws in ToDictionary.
            Municipios = municipios.ToList();
            MunicipiosPorId = municipios.ToDictionary(a => a.Id);
            calculaVersao();
        }

        public void Atualiza(MunicipioBO municipio)
        {
            // The new object takes the old one's place in both collections, but in the list it
            // lands at the end.
            var alvo = Municipios.FirstOrDefault(a => a.Id == municipio.Id);
            if (alvo != null) Municipios.Remove(alvo);
            Municipios.Add(municipio);
            if (MunicipiosPorId.ContainsKey(municipio.Id))
                MunicipiosPorId[municipio.Id] = municipio;
            else
                MunicipiosPorId.Add(municipio.Id, municipio);
            calculaVersao();
        }

        public void Exclui(int idMunicipio)
        {
            var municipio = Municipios.FirstOrDefault(a => a.Id == idMunicipio);
            if (municipio != null) Municipios.Remove(municipio);
            if (MunicipiosPorId.ContainsKey(idMunicipio))
                MunicipiosPorId.Remove(idMunicipio);
            CacheInfo.Versao = Int64.MaxValue;
        }


        protected override sealed void calculaVersao()
        {
            // The maximum converted TimeStamp wins; an empty list yields 0.
            CacheInfo.Versao = Municipios.Any() ? Municipios.OrderByDescending(e => e.TimeStamp.ConvertToInt()).Select(e => e.TimeStamp.ConvertToInt()).First() : 0;
        }
    }
}
