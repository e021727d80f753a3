using System.Collections.Generic;
using System.Linq;
using Domain.entity;

namespace Domain.selectable
{
    /// <summary>
    /// Plain list of selectable entries (Id, Caption, Selected) used by the report filters. Unlike
    /// ExtendedSelectableList it has no search or sort, so every item counts.
    /// </summary>
    public class SelectableList : List<SelectableItem>
    {
        public List<int> SelectedIds()
        {
            return (from item in this
                    where item.Selected
                    select item.Id).ToList();
        }

        public string SelectedCaptions(string separator)
        {
            return string.Join(separator, from item in this where item.Selected select item.Caption);
        }

        /// <summary>
        /// Selects all items unless they are all already selected, in which case it clears them
        /// all.
        /// </summary>
        public void SelectUnselectAll()
        {
            bool selected = SelectedIds().Count < Count;

            foreach (var item in this)
            {
                item.Selected = selected;
            }
        }

        /// <summary>
        /// Copies the items so that changing selection on the copy leaves the original untouched.
        /// </summary>
        public SelectableList Clone()
        {
            var result = new SelectableList();

            foreach (var item in this)
            {
                result.Add(new SelectableItem
                           {
                               Id = item.Id,
                               Caption = item.Caption,
                               Selected = item.Selected,
                               Tag = item.Tag
                           });
            }

            return result;
        }

        /// <summary>
        /// One selected entry per entity, shown by its Caption.
        /// </summary>
        public static SelectableList CastFrom<T>(IEnumerable<T> entities) where T : BasicEntity
        {
            var result = new SelectableList();

            foreach (var entity in entities)
            {
                result.Add(new SelectableItem(true, entity.Id, entity.Caption, null));
            }

            return result;
        }
    }
}
