/*
 * Each of the three overloads walks its sequence once and hands every record to a fresh
 * SelectableItemFactory. Each item is appended unchanged, so the list has exactly one entry per
 * record.
 */
using System.Collections.Generic;
using Domain.bo;

namespace Domain.selectable
{
    /// <summary>
    /// Builds a SelectableList from each kind of record through SelectableItemFactory.Cria, in the
    /// order the sequence yields them.
    /// </summary>
    public class SelectableListFactory
    {
        public SelectableList Cria(IEnumerable<EmpresaBO> empresas)
        {
            // One factory serves the whole loop. An empty sequence gives an empty list, while a
            // null sequence makes foreach throw NullReferenceException.
            var factory = new SelectableItemFactory();
            var list = new SelectableList();

            foreach (var empresa in empresas)
            {
                list.Add(factory.Cria(empresa));
            }

            return list;
        }

        public SelectableList Cria(IEnumerable<UnidadeDeNegocioBO> unidades)
        {
            var factory = new SelectableItemFactory();
            var list = new SelectableList();

            foreach (var unidade in unidades)
            {
                list.Add(factory.Cria(unidade));
            }

            return list;
        }

        public SelectableList Cria(IEnumerable<AnoAgricolaBO> anos)
        {
            var factory = new SelectableItemFactory();
            var list = new SelectableList();

            foreach (var ano in anos)
            {
                list.Add(factory.Cria(ano));
            }

            return list;
        }
    }
}
