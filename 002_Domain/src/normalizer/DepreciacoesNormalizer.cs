/*
 * Builds lookup lists of companies, categories, business units, ledger accounts and cost centers
 * from depreciation items, keyed by the ids already on each item rather than generated keys.
 * Denormalize writes names and account details back from those lists. Asset accounts and
 * depreciation accounts share one account list. Normalize leaves the item fields untouched.
 * Denormalize overwrites them, and sets null or 0 when an id is not in its list.
 */
using Domain.dto;
using Domain.vo;
using System.Collections.Generic;
using System.Linq;

namespace Domain.normalizer
{
    public static class DepreciacoesNormalizer
    {
        /// <summary>
        /// For each id, the first item that carries it supplies the stored name or account details.
        /// </summary>
        public static void Normalize(this DepreciacoesDTO depreciacoes)
        {
            var empresas = new Dictionary<int, GenericoVO>();
            var categorias = new Dictionary<int, GenericoVO>();
            var unidadesDeNegocio = new Dictionary<int, GenericoVO>();
            var contasContabeis = new Dictionary<int, ContaContabilVO>();
            var centrosDeCustos = new Dictionary<int, GenericoVO>();

            foreach (var depreciacao in depreciacoes.Itens)
            {
                if (!empresas.ContainsKey(depreciacao.IdEmpresa))
                    empresas.Add(depreciacao.IdEmpresa, new GenericoVO(depreciacao.IdEmpresa, depreciacao.NomeDaEmpresa));

                if (!categorias.ContainsKey(depreciacao.IdCategoria))
                    categorias.Add(depreciacao.IdCategoria, new GenericoVO(depreciacao.IdCategoria, depreciacao.NomeDaCategoria));

                // Optional links are added only when the id has a value, so items without a
                // business unit contribute nothing.
                if (depreciacao.IdUnidadeDeNegocio.HasValue)
                    if (!unidadesDeNegocio.ContainsKey(depreciacao.IdUnidadeDeNegocio.Value))
                        unidadesDeNegocio.Add(depreciacao.IdUnidadeDeNegocio.Value, new GenericoVO(depreciacao.IdUnidadeDeNegocio.Value, depreciacao.NomeDaUnidadeDeNegocio));

                // Asset and depreciation accounts share one map. If id 7 is the asset account on
                // the first item and the depreciation account on the second, only the first item's
                // code, classification and name are kept.
                if (!contasContabeis.ContainsKey(depreciacao.IdContaContabilImobilizado))
                    contasContabeis.Add(depreciacao.IdContaContabilImobilizado, new ContaContabilVO(depreciacao.IdContaContabilImobilizado, depreciacao.CodigoReduzidoDaContaContabilImobilizado, depreciacao.ClassificacaoDaContaContabilImobilizado, depreciacao.NomeDaContaContabilImobilizado));

                // This assumes the reduced code has a value whenever the depreciation account id
                // does. A null code here throws InvalidOperationException.
                if (depreciacao.IdContaContabilDepreciacao.HasValue)
                    if (!contasContabeis.ContainsKey(depreciacao.IdContaContabilDepreciacao.Value))
                        contasContabeis.Add(depreciacao.IdContaContabilDepreciacao.Value, new ContaContabilVO(depreciacao.IdContaContabilDepreciacao.Value, depreciacao.CodigoReduzidoDaContaContabilDepreciacao.Value, depreciacao.ClassificacaoDaContaContabilDepreciacao, depreciacao.NomeDaContaContabilDepreciacao));

                if (depreciacao.IdCentroDeCustoDepreciacao.HasValue)
                    if (!centrosDeCustos.ContainsKey(depreciacao.IdCentroDeCustoDepreciacao.Value))
                        centrosDeCustos.Add(depreciacao.IdCentroDeCustoDepreciacao.Value, new GenericoVO(depreciacao.IdCentroDeCustoDepreciacao.Value, depreciacao.NomeDoCentroDeCustoDepreciacao));
            }

            // A list is empty, not null, when no item carries that kind of id.
            depreciacoes.Empresas = empresas.Values.ToList();
            depreciacoes.Categorias = categorias.Values.ToList();
            depreciacoes.UnidadesDeNegocio = unidadesDeNegocio.Values.ToList();
            depreciacoes.ContasContabeis = contasContabeis.Values.ToList();
            depreciacoes.CentrosDeCustos = centrosDeCustos.Values.ToList();
        }

        /// <summary>
        /// All five lists must be non-null and have unique Ids, because ToDictionary throws
        /// otherwise.
        /// </summary>
        public static void Denormalize(this DepreciacoesDTO depreciacoes)
        {
            var empresas = depreciacoes.Empresas.ToDictionary(e => e.Id);
            var categorias = depreciacoes.Categorias.ToDictionary(e => e.Id);
            var unidadesDeNegocio = depreciacoes.UnidadesDeNegocio.ToDictionary(e => e.Id);
            var contasContabeis = depreciacoes.ContasContabeis.ToDictionary(e => e.Id);
            var centrosDeCustos = depreciacoes.CentrosDeCustos.ToDictionary(e => e.Id);

            foreach (var depreciacao in depreciacoes.Itens)
            {
                // An id that is missing from its list yields a null name.
                depreciacao.NomeDaEmpresa = empresas.ContainsKey(depreciacao.IdEmpresa) ? empresas[depreciacao.IdEmpresa].Nome : null;
                depreciacao.NomeDaCategoria = categorias.ContainsKey(depreciacao.IdCategoria) ? categorias[depreciacao.IdCategoria].Nome : null;
                depreciacao.NomeDaUnidadeDeNegocio = depreciacao.IdUnidadeDeNegocio.HasValue && unidadesDeNegocio.ContainsKey(depreciacao.IdUnidadeDeNegocio.Value) ? unidadesDeNegocio[depreciacao.IdUnidadeDeNegocio.Value].Nome : null;
                // A missing asset account yields a reduced code of 0 and a null classification and
                // name.
                depreciacao.CodigoReduzidoDaContaContabilImobilizado = contasContabeis.ContainsKey(depreciacao.IdContaContabilImobilizado) ? contasContabeis[depreciacao.IdContaContabilImobilizado].CodigoReduzido : 0;
                depreciacao.ClassificacaoDaContaContabilImobilizado = contasContabeis.ContainsKey(depreciacao.IdContaContabilImobilizado) ? contasContabeis[depreciacao.IdContaContabilImobilizado].Classificacao : null;
                depreciacao.NomeDaContaContabilImobilizado = contasContabeis.ContainsKey(depreciacao.IdContaContabilImobilizado) ? contasContabeis[depreciacao.IdContaContabilImobilizado].Nome : null;
                // Items without a depreciation account, or with one that is not in the list, get 0
                // for the code and null for the texts.
                depreciacao.CodigoReduzidoDaContaContabilDepreciacao = depreciacao.IdContaContabilDepreciacao.HasValue && contasContabeis.ContainsKey(depreciacao.IdContaContabilDepreciacao.Value) ? contasContabeis[depreciacao.IdContaContabilDepreciacao.Value].CodigoReduzido : 0;
                depreciacao.ClassificacaoDaContaContabilDepreciacao = depreciacao.IdContaContabilDepreciacao.HasValue && contasContabeis.ContainsKey(depreciacao.IdContaContabilDepreciacao.Value) ? contasContabeis[depreciacao.IdContaContabilDepreciacao.Value].Classificacao : null;
                depreciacao.NomeDaContaContabilDepreciacao = depreciacao.IdContaContabilDepreciacao.HasValue && contasContabeis.ContainsKey(depreciacao.IdContaContabilDepreciacao.Value) ? contasContabeis[depreciacao.IdContaContabilDepreciacao.Value].Nome : null;
                depreciacao.NomeDoCentroDeCustoDepreciacao = depreciacao.IdCentroDeCustoDepreciacao.HasValue && centrosDeCustos.ContainsKey(depreciacao.IdCentroDeCustoDepreciacao.Value) ? centrosDeCustos[depreciacao.IdCentroDeCustoDepreciacao.Value].Nome : null;
            }
        }
    }
}
