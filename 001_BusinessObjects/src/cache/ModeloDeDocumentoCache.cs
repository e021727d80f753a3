/*
 * Holds document templates in a list and in a dictionary keyed by Id, changed together by Atualiza
 * and Exclui. Construction and updates set the version to the largest converted TimeStamp. Exclui
 * sets it to Int64.MaxValue.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Domain.bo;
using RENRAVO.Infra.TypeExtension;

namespace BusinessObjects.cache
{
    public class ModeloDeDocumentoCache : CacheBase
    {
        public List<ModeloDeDocumento> Modelos { get; private set; }

        public Dictionary<int, ModeloDeDocumento> ModelosPorId { get; private set; }

        public ModeloDeDocumentoCache(IEnumerable<ModeloDeDocumento> modelos)
        {
            Modelos = modelos.ToList();
            // Duplicate Ids in the input make ToDictionary throw.
            ModelosPorId = modelos.ToDictionary(a => a.Id);
            calculaVersao();
        }

        public void Atualiza(ModeloDeDocumento modelo)
        {
            // An existing template with the same Id is removed first, so the list holds one entry
            // per Id. The new one is appended at the end.
            var existente = Modelos.FirstOrDefault(a => a.Id == modelo.Id);
            if (existente != null)
                Modelos.Remove(existente);
            Modelos.Add(modelo);
            if (ModelosPorId.ContainsKey(modelo.Id))
                ModelosPorId[modelo.Id] = modelo;
            else
                ModelosPorId.Add(modelo.Id, modelo);
            calculaVersao();
        }

        public void Exclui(int idModeloDeDocumento)
        {
            var existente = Modelos.FirstOrDefault(a => a.Id == idModeloDeDocumento);
            if (existente != null)
                Modelos.Remove(existente);
            if (ModelosPorId.ContainsKey(idModeloDeDocumento))
                ModelosPorId.Remove(idModeloDeDocumento);
            // This runs whether or not the id was present.
            CacheInfo.Versao = Int64.MaxValue;
        }

        protected sealed override void calculaVersao()
        {
            // An empty template list gives version 0.
            CacheInfo.Versao = Modelos.Any() ? Modelos.OrderByDescending(e => e.TimeStamp.ConvertToInt()).Select(e => e.TimeStamp.ConvertToInt()).First() : 0;
        }

    }
}
