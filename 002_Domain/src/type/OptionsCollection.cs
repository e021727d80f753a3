/*
 * A BindingList of any T that adds no members of its own.
 */
using System.ComponentModel;

namespace Domain.type
{
    public class OptionsCollection<T> : BindingList<T>
    {
    }
}
