/*
 * Extends a binding list with sorting by property name, text filtering and forward search; each of
 * these rebuilds the visible items, while originalSource keeps the unfiltered set. Sort and Search
 * read item values by reflection. reload then clears the list and re-adds the chosen items with
 * change events off, followed by one reset notification. An optional ignorable count keeps that
 * many trailing items out of the sort or filter and re-appends them last, in their original order.
 * Only the methods that also write originalSource keep it in step; the inherited Add, Insert and
 * Remove change only the visible items.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Reflection;

namespace Domain.type
{
    [Serializable]
    public class ExtendedBindingList<T>
        : BindingList<T>
    {
        public string SortPropertyName { get; set; }

        public ListSortDirection SortDirection { get; set; }

        /// <summary>
        /// Unfiltered, unsorted items; blank-text Search and RestoreOriginalSource rebuild the
        /// visible list from here.
        /// </summary>
        private readonly List<T> originalSource = new List<T>();
        /// <summary>
        /// Last search text, trimmed and uppercased. compare matches against it, and Search uses it
        /// to choose between narrowing the current list and restarting from originalSource.
        /// </summary>
        private string currentTextToSearch;

        public ExtendedBindingList()
            : base()
        {
        }

        /// <summary>
        /// BindingList uses the given list as its own storage, while originalSource receives a
        /// separate copy of the items.
        /// </summary>
        public ExtendedBindingList(List<T> source)
            : base(source)
        {
            originalSource.AddRange(source);
        }

        public void Sort(string propertyName, ListSortDirection direction)
        {
            // The false flag also silences the ResetBindings inside reload, so subscribers get a
            // single reset once sorting is done.
            RaiseListChangedEvents = false;

            Sort(propertyName, direction, 0);

            RaiseListChangedEvents = true;
            ResetBindings();
        }

        public void Sort(string propertyName)
        {
            RaiseListChangedEvents = false;

            Sort(propertyName, 0);

            RaiseListChangedEvents = true;
            ResetBindings();
        }

        /// <summary>
        /// Repeated calls with the same name flip the direction; a different name starts ascending.
        /// Example: rows C, A, B and Total with ignorable 1 sort the first three to A, B, C and put
        /// Total back last.
        /// </summary>
        public void Sort(string propertyName, int ignorable)
        {
            if (propertyName == SortPropertyName)
            {
                SortDirection = SortDirection == ListSortDirection.Ascending ? ListSortDirection.Descending : ListSortDirection.Ascending;
            }
            else
            {
                SortDirection = ListSortDirection.Ascending;
            }

            SortPropertyName = propertyName;

            var notIgnorable = this.Take(Count - ignorable).ToList();
            // This query is lazy and is consumed at AddRange, before reload clears the list, so
            // the tail can still be read there.
            var ignorableReversed = ignorable > 0 ? this.Reverse().Take(ignorable) : null;

            var itemType = typeof(T);

            PropertyInfo property = itemType.GetProperty(propertyName);

            // Keys are boxed property values compared by the default comparer, so the property's
            // values must be comparable with each other; nulls sort first when ascending.
            var result = SortDirection == ListSortDirection.Ascending
                                 ? notIgnorable.OrderBy(c => property.GetValue(c, null)).ToList()
                                 : notIgnorable.OrderByDescending(c => property.GetValue(c, null)).ToList();

            if (ignorableReversed != null) result.AddRange(ignorableReversed.Reverse());

            reload(result);
        }

        /// <summary>
        /// Sets the direction it is given instead of toggling it, and suspends events only through
        /// reload.
        /// </summary>
        public void Sort(string propertyName, ListSortDirection direction, int ignorable)
        {
            SortDirection = direction;
            SortPropertyName = propertyName;

            var notIgnorable = this.Take(Count - ignorable).ToList();
            var ignorableReversed = ignorable > 0 ? this.Reverse().Take(ignorable) : null;

            var itemType = typeof(T);

            PropertyInfo property = itemType.GetProperty(propertyName);

            var result = SortDirection == ListSortDirection.Ascending
                                 ? notIgnorable.OrderBy(c => property.GetValue(c, null)).ToList()
                                 : notIgnorable.OrderByDescending(c => property.GetValue(c, null)).ToList();

            if (ignorableReversed != null) result.AddRange(ignorableReversed.Reverse());

            reload(result);
        }

        public void RestoreOriginalSource()
        {
            reload(originalSource);
        }

        public void Search(string textToSearch)
        {
            Search(textToSearch, 0);
        }

        public void Search(string textToSearch, int ignorable)
        {
            RaiseListChangedEvents = false;

            // Blank text ends the filter: the full originalSource comes back, and storing the
            // blank text makes the next search restart from originalSource.
            if (textToSearch == null || textToSearch.Trim().Length == 0)
            {
                currentTextToSearch = textToSearch;

                restoreOriginalSource();

                RaiseListChangedEvents = true;
                ResetBindings();

                return;
            }

            textToSearch = textToSearch.Trim().ToUpper();

            List<T> source;
            List<T> ignorableReversed;

            // Text that extends the previous search, like AB then ABC, can match only a subset of
            // the current results, so the current list is filtered; anything else, like AB then
            // AC, restarts from originalSource.
            if (string.IsNullOrEmpty(currentTextToSearch) || !textToSearch.StartsWith(currentTextToSearch))
            {
                source = originalSource.Take(originalSource.Count - ignorable).ToList();
                // The trailing items come from the same source as the rest and are re-appended
                // whether they match or not; an ignorable larger than the count makes GetRange
                // throw.
                ignorableReversed = ignorable > 0 ? Enumerable.Reverse(originalSource.GetRange(originalSource.Count - ignorable, ignorable)).ToList() : new List<T>();
            }
            else
            {
                source = this.Take(Count - ignorable).ToList();
                ignorableReversed = ignorable > 0 ? Enumerable.Reverse(this.ToList().GetRange(Count - ignorable, ignorable)).ToList() : new List<T>();
            }

            currentTextToSearch = textToSearch;

            var result = source.Where(c => compare(c)).ToList();
            if (ignorableReversed.Any())
            {
                // List.Reverse works in place, undoing the reversal above so the tail keeps its
                // original order.
                ignorableReversed.Reverse();
                result.AddRange(ignorableReversed);
            }

            reload(result);

            RaiseListChangedEvents = true;
            ResetBindings();
        }

        /// <summary>
        /// The caller's event setting is restored rather than forced on, so calling this while
        /// events are suspended keeps them suspended.
        /// </summary>
        public void Replace(List<T> items)
        {
            var raiseListChangedEvents = RaiseListChangedEvents;

            RaiseListChangedEvents = false;

            Clear();

            foreach (var item in items)
            {
                Add(item);
            }

            originalSource.Clear();
            originalSource.AddRange(items);

            RaiseListChangedEvents = raiseListChangedEvents;

            ResetBindings();
        }

        public void Add(List<T> items)
        {
            foreach (var item in items)
            {
                Add(item);
            }

            originalSource.AddRange(items);
        }

        public void AddItem(T item)
        {
            Add(item);
            originalSource.Add(item);
        }

        /// <summary>
        /// The same index is used in both lists, so the positions line up only while the visible
        /// list holds originalSource in its order.
        /// </summary>
        public void InsertNewItem(int index, T item)
        {
            Insert(index, item);
            originalSource.Insert(index, item);
        }

        public void RemoveItem(T item)
        {
            Remove(item);
            originalSource.Remove(item);
        }

        public void RemoveItens(IEnumerable<T> itens)
        {
            foreach (var item in itens)
            {
                Remove(item);
                originalSource.Remove(item);
            }
        }

        public void ClearAll()
        {
            Clear();
            originalSource.Clear();
        }

        /// <summary>
        /// Searches forward from the item after initialPosition, starting at 0 only when that is
        /// past the end. With 5 items, initialPosition 4 scans from index 0, while 2 checks only
        /// indexes 3 and 4 and returns -1 if neither matches.
        /// </summary>
        public int Find(string textToSearch, int initialPosition)
        {
            if (textToSearch == null || textToSearch.Trim().Length == 0)
            {
                return -1;
            }

            textToSearch = textToSearch.Trim().ToUpper();

            var initial = initialPosition + 1; //Inicia logo apos a posicao corrente
            if (initial >= Count)
            {
                initial = 0; //Se estiver no fim, retornar do inicio
            }

            var list = this.Skip(initial);

            // Storing the text here also affects whether the next Search narrows or restarts.
            currentTextToSearch = textToSearch;
            var source = list.Where(c => compare(c)).ToList();

            if (!source.Any())
            {
                return -1; //Nada foi encontrado
            }

            return IndexOf(source.First());
        }

        private void restoreOriginalSource()
        {
            // Any exception during the rebuild is discarded, leaving whatever items were added
            // before it.
            try
            {
                Clear();
                foreach (var item in originalSource)
                {
                    Add(item);
                }
            }
            catch
            {
            }
        }

        private void reload(List<T> source)
        {
            // ResetBindings raises its reset only while the flag is true, so a caller that turned
            // events off gets no notification from here.
            var raiseListChangedEvents = RaiseListChangedEvents;

            RaiseListChangedEvents = false;

            Clear();

            foreach (var item in source)
            {
                Add(item);
            }

            RaiseListChangedEvents = raiseListChangedEvents;

            ResetBindings();
        }

        private bool compare(T c)
        {
            var itemType = typeof(T);

            var itemFields = itemType.GetProperties();
            foreach (PropertyInfo field in itemFields)
            {
                // Indexer properties would need arguments for GetValue, so they are skipped along
                // with Tag.
                if (field.Name == "Tag" || field.GetIndexParameters().Length > 0)
                {
                    continue;
                }

                string propertyValue = toString(field.GetValue(c, null));

                // currentTextToSearch is already uppercased, so this is a case-insensitive
                // substring test on each remaining public property.
                if (propertyValue.ToUpper().Contains(currentTextToSearch))
                {
                    return true;
                }
            }

            return false;
        }

        private string toString(object value)
        {
            // Null or unconvertible values become empty text, which never contains non-blank
            // search text.
            if (value == null) return "";

            try
            {
                return Convert.ToString(value);
            }
            catch (Exception)
            {
                return "";
            }
        }
    }
}
