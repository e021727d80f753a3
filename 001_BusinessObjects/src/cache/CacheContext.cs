/*
 * Groups the per-entity caches as settable properties and lets callers look up version info for
 * caches by type name. Caches builds a fresh name-to-cache dictionary on every read, skipping
 * unset properties, and ListaCacheInfos uses it to return CacheInfo entries for the requested
 * names. The companies cache is the exception: its version is recomputed from the repository's
 * current EmpresaBO rows instead of being taken from the cached info.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Domain.dto;
using BusinessObjects.repository;
using Domain;
using RENRAVO.Infra.TypeExtension;

namespace BusinessObjects.cache
{
    public class CacheContext
    {
        /// <summary>
        /// Each property may be null; a null cache is left out of Caches and so is never reported
        /// by ListaCacheInfos.
        /// </summary>
        public EmpresaCache Empresas { get; set; }
        public ElementoDeInterfaceCache ElementosDeInterface { get; set; }
        public PreferenciaDeUsuarioCache PreferenciasDeUsuarios { get; set; }
        public PermissaoPorFuncionalidadeCache PermissoesPorFuncionalidade { get; set; }
        public ContaContabilCache ContasContabeis { get; set; }
        public ContaIRPFCache ContasIRPF { get; set; }
        public ParametroDeSistemaCache ParametrosDeSistema { get; set; }
        public AnoAgricolaCache AnosAgricolas { get; set; }
        public UnidadeDeMedidaCache UnidadesDeMedida { get; set; }
        public GrupoDeEstoqueCache GruposDeEstoque { get; set; }
        public ItemDeEstoqueCache ItensDeEstoque { get; set; }
        public ContaCorrenteCache ContasCorrentes { get; set; }
        public UnidadeDeNegocioCache UnidadesDeNegocio { get; set; }
        public ClienteFornecedorCache ClientesFornecedores { get; set; }
        public LocalDeArmazenagemCache LocaisDeArmazenagem { get; set; }
        public MunicipioCache Municipios { get; set; }
        public ModeloDeDocumentoCache ModelosDeDocumentos { get; set; }
        public CategoriaDeClienteFornecedorCache CategoriasDeClientesFornecedores { get; set; }
        public TagCache Tags { get; set; }


        #region Info


        /// <summary>
        /// Keys are the runtime class names, e.g. "AnoAgricolaCache", which is what callers of
        /// ListaCacheInfos must pass. A new dictionary is built on each access, so hold the result
        /// in a local when reading it more than once, as ListaCacheInfos does.
        /// </summary>
        public Dictionary<String, CacheBase> Caches
        {
            get
            {
                Dictionary<String, CacheBase> dictionary = new Dictionary<string, CacheBase>();

                if (Empresas != null)
                    dictionary.Add(Empresas.GetType().Name, Empresas);
                if (LocaisDeArmazenagem != null)
                    dictionary.Add(LocaisDeArmazenagem.GetType().Name, LocaisDeArmazenagem);
                if (ElementosDeInterface != null)
                    dictionary.Add(ElementosDeInterface.GetType().Name, ElementosDeInterface);
                if (PreferenciasDeUsuarios != null)
                    dictionary.Add(PreferenciasDeUsuarios.GetType().Name, PreferenciasDeUsuarios);
                if (PermissoesPorFuncionalidade != null)
                    dictionary.Add(PermissoesPorFuncionalidade.GetType().Name, PermissoesPorFuncionalidade);
                if (ContasContabeis != null)
                    dictionary.Add(ContasContabeis.GetType().Name, ContasContabeis);
                if (ContasIRPF != null)
                    dictionary.Add(ContasIRPF.GetType().Name, ContasIRPF);
                if (ParametrosDeSistema != null)
                    dictionary.Add(ParametrosDeSistema.GetType().Name, ParametrosDeSistema);
                if (AnosAgricolas != null)
                    dictionary.Add(AnosAgricolas.GetType().Name, AnosAgricolas);
                if (UnidadesDeMedida != null)
                    dictionary.Add(UnidadesDeMedida.GetType().Name, UnidadesDeMedida);
                if (GruposDeEstoque != null)
                    dictionary.Add(GruposDeEstoque.GetType().Name, GruposDeEstoque);
                if (ItensDeEstoque != null)
                    dictionary.Add(ItensDeEstoque.GetType().Name, ItensDeEstoque);
                if (ContasCorrentes != null)
                    dictionary.Add(ContasCorrentes.GetType().Name, ContasCorrentes);
                if (UnidadesDeNegocio != null)
                    dictionary.Add(UnidadesDeNegocio.GetType().Name, UnidadesDeNegocio);
                if (ClientesFornecedores != null)
                    dictionary.Add(ClientesFornecedores.GetType().Name, ClientesFornecedores);
                if (Municipios != null)
                    dictionary.Add(Municipios.GetType().Name, Municipios);
                if (ModelosDeDocumentos != null)
                    dictionary.Add(ModelosDeDocumentos.GetType().Name, ModelosDeDocumentos);
                if (CategoriasDeClientesFornecedores != null)
                    dictionary.Add(CategoriasDeClientesFornecedores.GetType().Name, CategoriasDeClientesFornecedores);
                if (Tags != null)
                    dictionary.Add(Tags.GetType().Name, Tags);

                return dictionary;
            }
        }

        /// <summary>
        /// Names not present in Caches are skipped silently, output order follows cacheNames, and a
        /// repeated name yields a repeated entry; an empty input gives an empty list.
        /// </summary>
        public List<CacheInfo> ListaCacheInfos(IEnumerable<String> cacheNames)
        {
            List<CacheInfo> cacheInfos = new List<CacheInfo>();

            Dictionary<String, CacheBase> dictionary = Caches;

            foreach (String cacheName in cacheNames)
            {
                if (dictionary.ContainsKey(cacheName))
                {
                    CacheBase cacheBase = dictionary[cacheName];
                    // Versao is overridden below on the result of Clone, not on
                    // cacheBase.CacheInfo itself.
                    CacheInfo cacheInfo = cacheBase.CacheInfo.Clone();

                    // For EmpresaCache the stored version is replaced on every call by one
                    // computed from EmpresaRepository, so this entry follows the repository's
                    // current rows even if the cache was not updated.
                    if (cacheName == typeof(EmpresaCache).Name)
                        cacheInfo.Versao = calculaCacheVersionEmpresas();

                    cacheInfos.Add(cacheInfo);
                }
            }

            return cacheInfos;
        }

        /// <summary>
        /// Returns the largest converted TimeStamp over all companies, e.g. 3, 11 and 8 give 11, or
        /// 0 when the repository returns none; this matches how the entity caches compute their own
        /// versions.
        /// </summary>
        private long calculaCacheVersionEmpresas()
        {
            // A new repository is created and the full company list loaded on each call.
            List<Domain.bo.EmpresaBO> empresas = new EmpresaRepository().ListaEmpresas();


            if (!empresas.Any())
                return 0;
            return empresas.OrderByDescending(e => e.TimeStamp.ConvertToInt())
                                             .Select(e => e.TimeStamp.ConvertToInt())
                                             .First();
        }

        #endregion Info
    }
}
