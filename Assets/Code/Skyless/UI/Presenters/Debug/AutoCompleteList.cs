/*
 * Populate asks the caller to create each item's entry and records the item's label with the entry
 * that was added, then wires the filter field so that finishing an edit reapplies the filter.
 * SetChoice writes the filter text and applies it directly. Matching is a case-insensitive
 * substring test, and an empty filter shows every entry.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Skyless.Assets.Code.Skyless.UI.Presenters.Debug
{
    // The debug window's quality picker: one entry per item under Content, narrowed to the names holding the typed filter.
    public class AutoCompleteList : MonoBehaviour
    {
        public InputField Filter;
        public RectTransform Content;

        private readonly List<KeyValuePair<string, Transform>> _entries = new List<KeyValuePair<string, Transform>>();

        public void Populate<T>(IList<T> items, Func<T, string> label, Action<int> createEntry)
        {
            _entries.Clear();
            for (int i = 0; i < items.Count; i++)
            {
                // An item is recorded only if createEntry added a child under Content, and it is
                // paired with the last child; if item 2 adds nothing, the entries hold items 0, 1
                // and 3.
                int before = Content.childCount;
                createEntry(i);
                if (Content.childCount > before)
                {
                    _entries.Add(new KeyValuePair<string, Transform>(label(items[i]), Content.GetChild(Content.childCount - 1)));
                }
            }

            if (Filter != null)
            {
                // Removing old listeners first keeps repeated Populate calls from stacking filter
                // handlers.
                Filter.onEndEdit.RemoveAllListeners();
                Filter.onEndEdit.AddListener(ApplyFilter);
            }
        }

        public void SetChoice(string choice)
        {
            if (Filter != null)
            {
                Filter.text = choice;
            }
            ApplyFilter(choice);
        }

        private void ApplyFilter(string text)
        {
            foreach (var entry in _entries)
            {
                bool shown = string.IsNullOrEmpty(text) || entry.Key.IndexOf(text, StringComparison.OrdinalIgnoreCase) >= 0;
                entry.Value.gameObject.SetActive(shown);
            }
        }
    }
}
