/*
 * Keeps client/supplier categories in memory as a list and as a dictionary keyed by Id, and keeps
 * the two in step on every update or delete. The version is the highest converted TimeStamp among
 * the categories. A delete instead sets the version to Int64.MaxValue.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Domain.bo;
using RENRAVO.Infra.TypeExtension;

namespace BusinessObjects.cache
{
    public class CategoriaDeClienteFornecedorCache : CacheBase
    {

        public List<CategoriaDeClienteFornecedorBO> Categorias { get; private set; }

        public Dictionary<int, CategoriaDeClienteFornecedorBO> CategoriasPorId { get; private set; }

        public CategoriaDeClienteFornecedorCache(IEnumerable<CategoriaDeClienteFornecedorBO> categorias)
        {
            Categorias = categorias.ToList();
            // ToDictionary throws if two categories share an Id, so the input must have unique
            // ids.
            CategoriasPorId = categorias.ToDictionary(a => a.Id);
            calculaVersao();
        }

        public void Atualiza(CategoriaDeClienteFornecedorBO categoria)
        {
            // An update replaces the old entry by Id, and the new one goes to the end of the list.
            // An unknown Id is simply added.
            var existente = Categorias.FirstOrDefault(a => a.Id == categoria.Id);
            if (existente != null)
                Categorias.Remove(existente);
            Categorias.Add(categoria);
            if (CategoriasPorId.ContainsKey(categoria.Id))
                CategoriasPorId[categoria.Id] = categoria;
            else
                CategoriasPorId.Add(categoria.Id, categoria);
            calculaVersao();
        }

        public void Exclui(int idCategoria)
        {
            var existente = Categorias.FirstOrDefault(a => a.Id == idCategoria);
            if (existente != null)
                Categorias.Remove(existente);
            if (CategoriasPorId.ContainsKey(idCategoria))
                CategoriasPorId.Remove(idCategoria);
            // A delete, even of an id that is not present, sets the version to the largest long,
            // not to a recalculated value.
            CacheInfo.Versao = Int64.MaxValue;
        }

        protected sealed override void calculaVersao()
        {
            // An empty list gives version 0.
            CacheInfo.Versao = Categorias.Any() ? Categorias.OrderByDescending(e => e.TimeStamp.ConvertToInt()).Select(e => e.TimeStamp.ConvertToInt()).First() : 0;
        }

    }
}
