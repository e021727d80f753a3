/*
 * Keeps a bindable list of selectable items and answers which ones are selected, as ids, captions
 * or a short caption summary for display. Every query reads each item's Selected flag as it stands
 * now. ApplySelection, ApplySelectedIds, ApplySelectedCaptions, ComuteSelection and
 * SynchronizeWith all overwrite that flag in place. Clone builds new items, while Replace reuses
 * the instances it is given.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Domain.type;
using RENRAVO.Infra.TypeExtension;

namespace Domain.selectable
{
    public class ExtendedSelectableList : ExtendedBindingList<SelectableItem>
    {
        public List<int> SelectedIds()
        {
            return (from item in this
                    where item.Selected
                    select item.Id).ToList();
        }

        public List<string> SelectedCaptions()
        {
            return (from item in this
                    where item.Selected
                    select item.Caption).ToList();
        }

        public string SelectedCaptions(string separator)
        {
            return string.Format("{0}", (from item in this where item.Selected select item.Caption).ToArray().FromArray(separator));
        }

        /// <summary>
        /// Example with 5 items where A, B and C are selected and maxVisibleCaptions is 2: the
        /// count of 3 is neither 0 nor 5 and exceeds 2, so the result is A and B joined by FromList
        /// with the separator, followed by " ...". An empty list returns noneCaption. When every
        /// item is selected, allCaption wins even if the count would fit under the limit.
        /// </summary>
        public string SelectedCaptions(string separator, int maxVisibleCaptions, string noneCaption, string allCaption)
        {
            var selectedCaptions = SelectedCaptions();
            if (selectedCaptions.Count == 0)
            {
                return noneCaption;
            }

            if (selectedCaptions.Count == Count)
            {
                return allCaption;
            }

            if (selectedCaptions.Count <= maxVisibleCaptions)
            {
                return SelectedCaptions(separator);
            }

            maxVisibleCaptions = Math.Min(maxVisibleCaptions, selectedCaptions.Count);

            var visibles = selectedCaptions.Take(maxVisibleCaptions).ToList();

            return visibles.FromList(separator) + " ...";
        }

        /// <summary>
        /// All-or-nothing toggle: if any item is unselected, every item becomes selected, and only
        /// when all are already selected are they all cleared. On an empty list 0 &lt; 0 is false,
        /// so it clears, which changes nothing.
        /// </summary>
        public void ComuteSelection()
        {
            ApplySelection(SelectedIds().Count < Count);
        }

        /// <summary>
        /// Each copy is a new SelectableItem, so changing Selected on the clone leaves the original
        /// untouched.
        /// </summary>
        public ExtendedSelectableList Clone()
        {
            var result = new ExtendedSelectableList();

            foreach(var item in this)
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

        public void ApplySelection(bool selected)
        {
            foreach (var item in this)
            {
                item.Selected = selected;
            }
        }

        public void ApplySelectedIds(List<int> selectedIds)
        {
            ApplySelection(false);

            foreach (var item in this)
            {
                item.Selected = selectedIds.Contains(item.Id);
            }
        }

        public void ApplySelectedCaptions(List<string> selectedCaptions)
        {
            ApplySelection(false);

            foreach (var item in this)
            {
                item.Selected = selectedCaptions.Contains(item.Caption);
            }
        }

        /// <summary>
        /// SingleOrDefault returns null when no item has the id and throws
        /// InvalidOperationException when two or more do.
        /// </summary>
        public SelectableItem GetItem(int id)
        {
            return (from item in this where item.Id == id select item).SingleOrDefault();
        }

        /// <summary>
        /// The given instances are added as they are, so both lists then share them, and a Selected
        /// change made through one shows in the other.
        /// </summary>
        public void Replace(ExtendedSelectableList list)
        {
            Clear();

            foreach(var item in list)
            {
                Add(item);
            }
        }

        public int SelectedItensCount()
        {
            return (from i in this where i.Selected select i).Count();
        }

        /// <summary>
        /// Items that are missing from source end unselected. ToDictionary throws ArgumentException
        /// if source holds two items with the same Id.
        /// </summary>
        public void SynchronizeWith(ExtendedSelectableList source)
        {
            Dictionary<int, SelectableItem> candidates = source.ToDictionary(s => s.Id);

            foreach (var item in this)
            {
                item.Selected = candidates.ContainsKey(item.Id) && candidates[item.Id].Selected;
            }
        }
    }
}
