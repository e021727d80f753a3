/*
 * Turns a comma-separated list of category ids into their names, using the given dictionary for
 * lookup. The names are joined by MyString.FromList with ", " as the separator.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Domain.bo;
using RENRAVO.Infra.TypeExtension;

namespace Domain.factory
{
    public class CategoriaDeClienteFornecedorFactory
    {
        /// <summary>
        /// Null or empty input returns String.Empty. Each piece goes through Convert.ToInt32, which
        /// accepts surrounding spaces. A piece that fails to parse, or that is missing from the
        /// dictionary, is skipped. For example, "1, x,9" with only 1 known yields just the name for
        /// 1. Duplicate ids give duplicate names.
        /// </summary>
        public string MontaNomes(string idsCategorias, Dictionary<int, CategoriaDeClienteFornecedorBO> categorias)
        {
            if (String.IsNullOrEmpty(idsCategorias))
                return String.Empty;

            var ids = idsCategorias.Split(',');
            if (!ids.Any())
                return String.Empty;

            var nomes = new List<string>();
            foreach (var idString in ids)
            {
                try
                {
                    var id = Convert.ToInt32(idString);
                    if (!categorias.ContainsKey(id))
                        continue;

                    nomes.Add(categorias[id].Nome);
                }
                catch { }
            }

            if (nomes.Any())
                return MyString.FromList(nomes, ", ");

            return String.Empty;
        }
    }
}
