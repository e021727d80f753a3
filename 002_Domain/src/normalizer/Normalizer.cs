/*
 * Replaces repeated string values on a collection's items with integer keys and back, using
 * reflection on property names passed at call time. Normalize gathers the distinct strings, gives
 * each an id and writes it into a key property. Denormalize takes such a list and writes the
 * strings back by key. The collection is held by reference and enumerated on each call, so items
 * change in place.
 */
using Domain.vo;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace Domain.normalizer
{
    public class Normalizer<T>
    {
        private readonly IEnumerable<T> collection;

        public Normalizer(IEnumerable<T> collection)
        {
            this.collection = collection;
        }

        /// <summary>
        /// Given values "A", "B", "A" and null, "A" gets 1, "B" gets 2, the third item gets 1 and
        /// the null item's key is untouched; two entries are returned. Matching is case-sensitive.
        /// A property name that does not exist makes GetProperty return null, and the call then
        /// throws.
        /// </summary>
        public List<GenericoVO> Normalize(string dataPropertyName, string keyPropertyName)
        {
            var dictionary = new Dictionary<string, GenericoVO>();

            Type type = typeof(T);
            PropertyInfo dataProperty = type.GetProperty(dataPropertyName);
            PropertyInfo keyProperty = type.GetProperty(keyPropertyName);

            var key = 0;
            foreach (var item in collection)
            {
                string value = (string)dataProperty.GetValue(item, null);
                if (value != null)
                {
                    GenericoVO genericoVO;

                    if (dictionary.ContainsKey(value))
                        genericoVO = dictionary[value];
                    else
                    {
                        genericoVO = new GenericoVO(++key, value);
                        dictionary.Add(value, genericoVO);
                    }

                    keyProperty.SetValue(item, genericoVO.Id, null);
                }
            }

            return dictionary.Values.ToList();
        }

        public void Denormalize(List<GenericoVO> valueObjects, string dataPropertyName, string keyPropertyName)
        {
            // Duplicate Ids in valueObjects make ToDictionary throw.
            var dictionary = valueObjects.ToDictionary(o => o.Id);

            Type type = typeof(T);
            PropertyInfo dataProperty = type.GetProperty(dataPropertyName);
            PropertyInfo keyProperty = type.GetProperty(keyPropertyName);

            foreach (var item in collection)
            {
                // The key property must hold an int or int?. A null or 0 key, or a key absent from
                // the list, leaves the data property unchanged.
                var key = (int?)keyProperty.GetValue(item, null);

                if (key.HasValue && key.Value != 0)
                {
                    if (dictionary.ContainsKey(key.Value))
                    {
                        dataProperty.SetValue(item, dictionary[key.Value].Nome, null);
                    }
                }
            }
        }
    }
}
