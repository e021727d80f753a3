/*
 * Caches companies as a list plus an Id dictionary and keeps both in step on update and delete.
 * After each change it stamps the cache version in CacheInfo.
 */
using System.Collections.Generic;
using System.Linq;
using Domain.bo;
using RENRAVO.Infra.TypeExtension;


namespace BusinessObjects.cache
{
    public class EmpresaCache :CacheBase
    {
        public List<EmpresaBO> Empresas { get; private set; }
        public Dictionary<int, EmpresaBO> EmpresasPorId { get; private set; }

        public EmpresaCache(IEnumerable<EmpresaBO> empresas)
        {
            Empresas = empresas.ToList();
            EmpresasPorId = empresas.ToDictionary(empresa => empresa.Id);
            calculaVersao();
        }

        public void Atualiza(EmpresaBO empresa)
        {
            // The stored object is replaced rather than changed in place, so the list keeps one
            // entry per Id and the new object goes to the end.
            var empresaAnterior = Empresas.FirstOrDefault(e => e.Id == empresa.Id);

            if (empresaAnterior != null)
            {
                Empresas.Remove(empresaAnterior);
            }

            Empresas.Add(empresa);

            // Either branch leaves exactly one dictionary entry for the Id, pointing at the new
            // object.
            if (EmpresasPorId.ContainsKey(empresa.Id))
            {
                EmpresasPorId[empresa.Id] = empresa;
            }
            else
            {
                EmpresasPorId.Add(empresa.Id, empresa);
            }

            calculaVersao();
        }

        public void Exclui(int idEmpresa)
        {
            var empresaAnterior = Empresas.FirstOrDefault(e => e.Id == idEmpresa);

            if (empresaAnterior != null)
            {
                Empresas.Remove(empresaAnterior);
            }


            if (EmpresasPorId.ContainsKey(idEmpresa))
            {
                EmpresasPorId.Remove(idEmpresa);
            }

            // Deletion pins the version to long.MaxValue instead of recomputing it from the
            // remaining companies' TimeStamps.
            CacheInfo.Versao = long.MaxValue;

        }
        protected sealed override void calculaVersao()
        {
            // An empty cache gives version 0; otherwise the version is the largest converted
            // TimeStamp.
            CacheInfo.Versao = Empresas.Any() ? Empresas.OrderByDescending(e => e.TimeStamp.ConvertToInt()).Select(e => e.TimeStamp.ConvertToInt()).First() : 0;
        }

    }
}
