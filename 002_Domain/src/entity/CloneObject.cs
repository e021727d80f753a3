using System;
using System.ComponentModel;
using System.Reflection;

namespace Domain.entity {
    /// <summary>
    /// Shallow copies of objects: every public instance property that can be read and written is
    /// copied as it is, so lists and other referenced objects end up shared between the source and
    /// the copy unless the caller clones them too.
    /// </summary>
    public static class CloneObject<T> {

        /// <summary>
        /// Copies the properties of origem onto destino; a null destino gets a new instance first.
        /// A null origem leaves destino unchanged.
        /// </summary>
        public static void Clone(T origem, ref T destino) {
            if (origem == null) return;
            if (destino == null) destino = Activator.CreateInstance<T>();
            foreach (PropertyInfo propriedade in typeof(T).GetProperties(BindingFlags.Public | BindingFlags.Instance)) {
                if (!propriedade.CanRead || !propriedade.CanWrite || propriedade.GetIndexParameters().Length > 0) continue;
                propriedade.SetValue(destino, propriedade.GetValue(origem, null), null);
            }
        }

        /// <summary>
        /// Returns a new instance holding the same property values as origem, or null for null.
        /// </summary>
        public static T Clone(T origem) {
            if (origem == null) return default(T);
            T destino = Activator.CreateInstance<T>();
            Clone(origem, ref destino);
            return destino;
        }

        /// <summary>
        /// Returns a new list with a copy of each item, or null for a null list.
        /// </summary>
        public static BindingList<T> Clone(BindingList<T> origem) {
            if (origem == null) return null;
            var destino = new BindingList<T>();
            foreach (T item in origem) {
                destino.Add(Clone(item));
            }
            return destino;
        }
    }
}
