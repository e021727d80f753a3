/*
 * Caches PermissaoPorFuncionalidadeBO entries in a two-level map, IdPerfil to
 * IdElementoDeInterface to permission, so a profile's permission for one interface element is
 * found with two key lookups. Permissoes flattens that map into a new list on every read and feeds
 * the version calculation. Atualiza upserts one entry and recomputes the version. Exclui removes
 * one entry and sets the version to Int64.MaxValue, doing nothing when either key is missing.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using RENRAVO.Infra.TypeExtension;

namespace BusinessObjects.cache
{
    public class PermissaoPorFuncionalidadeCache : CacheBase
    {
        public Dictionary<int, Dictionary<int, Domain.bo.PermissaoPorFuncionalidadeBO>> PermissoesPorPerfil { get; private set; }
        /// <summary>
        /// Builds a new list on each access; adding to or removing from it does not change
        /// PermissoesPorPerfil.
        /// </summary>
        public List<Domain.bo.PermissaoPorFuncionalidadeBO> Permissoes
        {
            get
            {
                List<Domain.bo.PermissaoPorFuncionalidadeBO> listaPermissoes = new List<Domain.bo.PermissaoPorFuncionalidadeBO>();
                foreach (Dictionary<int, Domain.bo.PermissaoPorFuncionalidadeBO> dicionario in PermissoesPorPerfil.Values)
                    foreach (Domain.bo.PermissaoPorFuncionalidadeBO permissao in dicionario.Values)
                        listaPermissoes.Add(permissao);

                return listaPermissoes;
            }
        }



        public PermissaoPorFuncionalidadeCache(IEnumerable<Domain.bo.PermissaoPorFuncionalidadeBO> permissoes)
        {
            PermissoesPorPerfil = new Dictionary<int, Dictionary<int, Domain.bo.PermissaoPorFuncionalidadeBO>>();
            // Grouping by profile first lets each group become its own inner dictionary; a profile
            // with two permissions for the same element makes ToDictionary throw.
            var gruposPorPerfil = permissoes.ToLookup(p => p.IdPerfil);
            foreach (var grupoPorPerfil in gruposPorPerfil)
            {
                Dictionary<int, Domain.bo.PermissaoPorFuncionalidadeBO> dictionaryPermissao = grupoPorPerfil.ToDictionary(p => p.IdElementoDeInterface);
                PermissoesPorPerfil.Add(grupoPorPerfil.Key, dictionaryPermissao);
            }

            calculaVersao();
        }

        public void Atualiza(Domain.bo.PermissaoPorFuncionalidadeBO permissao)
        {
            // Inner dictionaries are created on demand, so a permission for a new profile needs no
            // prior setup.
            if (!PermissoesPorPerfil.ContainsKey(permissao.IdPerfil))
                PermissoesPorPerfil.Add(permissao.IdPerfil, new Dictionary<int,Domain.bo.PermissaoPorFuncionalidadeBO>());

            Dictionary<int, Domain.bo.PermissaoPorFuncionalidadeBO> dictionaryPermissao = PermissoesPorPerfil[permissao.IdPerfil];
            if (!dictionaryPermissao.ContainsKey(permissao.IdElementoDeInterface))
                dictionaryPermissao.Add(permissao.IdElementoDeInterface, permissao);
            else
                dictionaryPermissao[permissao.IdElementoDeInterface] = permissao;

            calculaVersao();
        }

        public void Exclui(int idPerfil, int idElementoDeInterface)
        {
            // A missing profile or element returns early and leaves the version as it was.
            if (!PermissoesPorPerfil.ContainsKey(idPerfil))
                return;

            Dictionary<int, Domain.bo.PermissaoPorFuncionalidadeBO> dictionaryPermissao = PermissoesPorPerfil[idPerfil];
            if (!dictionaryPermissao.ContainsKey(idElementoDeInterface))
                return;

            // An emptied inner dictionary stays under its profile key.
            dictionaryPermissao.Remove(idElementoDeInterface);
            
            CacheInfo.Versao = Int64.MaxValue;
        }



        protected sealed override void calculaVersao()
        {
            // Permissoes is evaluated twice here, each time building the full flattened list; with
            // no permissions at all the version is 0.
            CacheInfo.Versao = Permissoes.Any() ?
                                    Permissoes.OrderByDescending(e => e.TimeStamp.ConvertToInt())
                                                    .Select(e => e.TimeStamp.ConvertToInt())
                                                    .First() :
                                    0;
        }
    }
}
