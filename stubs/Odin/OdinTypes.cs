// Stand-in for Sirenix Odin Inspector's runtime types the game uses: the serialized MonoBehaviour base, the dropdown list, two extension methods.
using System;
using System.Collections.Generic;

namespace Sirenix.OdinInspector
{
    /// <summary>
    /// Unlike Odin's, which serializes members Unity can't, such as dictionaries, this adds nothing
    /// to MonoBehaviour: only Unity's own serialization applies.
    /// </summary>
    public class SerializedMonoBehaviour : UnityEngine.MonoBehaviour { }

    public struct ValueDropdownItem<T>
    {
        public string Text;
        public T Value;

        public ValueDropdownItem(string text, T value)
        {
            Text = text;
            Value = value;
        }
    }

    public class ValueDropdownList<T> : List<ValueDropdownItem<T>>
    {
        public void Add(string text, T value)
        {
            Add(new ValueDropdownItem<T>(text, value));
        }
    }
}

namespace Sirenix.Utilities
{
    public static class StringExtensions
    {
        public static bool IsNullOrWhitespace(this string str)
        {
            return string.IsNullOrWhiteSpace(str);
        }
    }

    public static class LinqExtensions
    {
        public static IList<T> ForEach<T>(this IList<T> list, Action<T> action)
        {
            foreach (var item in list)
            {
                action(item);
            }
            return list;
        }
    }
}
