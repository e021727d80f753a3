/*
 * Bindable entity list that adds reflection-based search and sorting to BindingList, plus lookup
 * by id and a bulk state change. Sort and Find take a property name matched case-insensitively,
 * and the sort path records its settings in the protected fields.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Linq;
using System.Reflection;
using Domain.entity;
using Domain.type;

namespace Domain.collection
{
  public class BasicEntitiesCollection<T> : BindingList<T>
  {

    protected bool isSortedValue;
    protected ListSortDirection sortDirectionValue;
    protected PropertyDescriptor sortPropertyValue;

    protected override bool SupportsSearchingCore => true;
    /// <summary>
    /// Returns the index of the first item whose property value Equals key, or -1; a null key never
    /// matches.
    /// </summary>
    protected override int FindCore(PropertyDescriptor prop, object key)
    {
      var p = typeof(T).GetProperty(prop.Name);

      if (key == null) return -1;
      for (var i = 0; i < Count; i++)
      {
        var o = Items[i];
        if (Equals(p.GetValue(o, null), key))
        {
          return i;
        }
      }
      return -1;
    }

    protected override bool SupportsSortingCore => true;
    protected override bool IsSortedCore => isSortedValue;

    /// <summary>
    /// Sorts by collecting the property values, sorting them ascending, and then swapping into slot
    /// i the first item at or after slot i whose value equals the i-th sorted value.
    /// </summary>
    protected override void ApplySortCore(PropertyDescriptor prop,
      ListSortDirection direction)
    {
      var list = new ArrayList();

      // Nullable properties such as int? fail this check because Nullable<T> does not implement
      // IComparable, so sorting on them throws.
      var comparableInterface = prop.PropertyType.GetInterface("IComparable");
      if (comparableInterface != null)
      {
        sortPropertyValue = prop;
        sortDirectionValue = direction;

        foreach (var item in Items)
        {
          list.Add(prop.GetValue(item));
        }
        list.Sort();

        if (direction == ListSortDirection.Descending) list.Reverse();

        // Example: values [3,1,2] sort to [1,2,3]; i=0 swaps slots 0 and 1 giving [1,3,2], then
        // i=1 swaps slots 1 and 2 giving [1,2,3]. Equal values end up adjacent, but the items
        // holding them may change relative order.
        for (var i = 0; i < Count; i++)
        {
          var position = IndexOfValue(prop, list[i], i);
          if (position != i)
          {
            var temp = this[i];
            this[i] = this[position];
            this[position] = temp;
          }
        }
        isSortedValue = true;

        OnListChanged(new ListChangedEventArgs(ListChangedType.Reset, -1));
      }
      else
      {
        throw new NotSupportedException("Cannot sort by " + prop.Name + ". This" +
          prop.PropertyType.ToString() +
          " does not implement IComparable");
      }
    }

    private int IndexOfValue(PropertyDescriptor prop, object value, int start)
    {
      for (var j = start; j < Count; j++)
        if (Equals(prop.GetValue(Items[j]), value)) return j;
      return -1;
    }

    protected void GenericSort(string property, ListSortDirection direction, Type type)
    {
      var props = TypeDescriptor.GetProperties(type);
      var prop = props.Find(property, true);
      ApplySortCore(prop, direction);
    }

    public int Find(string property, object key)
    {
      var props = TypeDescriptor.GetProperties(typeof(T));
      var prop = props.Find(property, true);
      if (prop == null) return -1;
      return FindCore(prop, key);
    }

    public void Put(BasicEntitiesCollection<T> collection)
    {
      foreach (var e in collection)
        Add(e);
    }

    public void Sort(string property, ListSortDirection direction)
    {
      if (Items.Count == 0) return;

      // Uses the first item's runtime type, so properties declared on a derived entity are found;
      // an empty list is left as is.
      GenericSort(property, direction, Items[0].GetType());
    }

    public T Find(int id)
    {
      // The lowercase name still matches an Id property because the lookup ignores case; a missing
      // item yields default(T), which is null for entity classes.
      var pos = Find("id", id);
      if (pos >= 0) return this[pos];
      return default(T);
    }

    /// <summary>
    /// Every item must be a BasicEntity, otherwise the cast throws InvalidCastException.
    /// </summary>
    public void setState(State newState)
    {
      foreach (var t in this)
        ((BasicEntity)(object)t).State = newState;
    }
  }
}
