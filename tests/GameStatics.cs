/*
 * Snapshots each non-const static field of every closed type in the game's assembly once, when
 * GameStatics is first initialized, and writes those values back on each Restore call. Lists and
 * dictionaries also have their contents copied, so Restore can refill the same instances in place
 * and then point the field back at them. Other reference values are kept by reference only, so
 * changes made inside those objects are not undone. Readonly fields are never reassigned.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace Game.Tests
{
    /// <summary>
    /// Tests start the game many times in one process, where a real start is a new process. This
    /// puts the game's static fields back to the values they had when first initialized, as a
    /// new process would have them.
    /// </summary>
    static class GameStatics
    {
        private class Saved
        {
            public FieldInfo Field;
            public object Value;
            /// <summary>
            /// Null unless the value was a list or dictionary; otherwise a copy of its elements as
            /// they were at capture, and its presence picks the refill path in Restore.
            /// </summary>
            public object[] Items;
        }

        private static readonly List<Saved> initial = Capture();

        private static List<Saved> Capture()
        {
            var saved = new List<Saved>();
            foreach (Type type in typeof(Skatebirb.Util.ImportantStuff).Assembly.GetTypes())
            {
                // Static fields of an open generic type cannot be read without type arguments, so
                // such types are passed over.
                if (type.ContainsGenericParameters)
                {
                    continue;
                }
                foreach (FieldInfo field in type.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (field.IsLiteral)
                    {
                        continue;
                    }
                    object value = field.GetValue(null);
                    object[] items = null;
                    // Arrays qualify here too, since they implement IList. A null field fails the
                    // pattern and is saved with no items, so Restore later just assigns null back.
                    if (value is ICollection collection && (value is IList || value is IDictionary))
                    {
                        items = new object[collection.Count];
                        collection.CopyTo(items, 0);
                    }
                    saved.Add(new Saved { Field = field, Value = value, Items = items });
                }
            }
            return saved;
        }

        public static void Restore()
        {
            foreach (Saved saved in initial)
            {
                // Collections are refilled in place so any code still holding that instance sees
                // the captured contents. Other fields are reset by assignment, and a readonly one
                // is left as it is.
                if (saved.Items != null)
                {
                    RefillCollection(saved);
                }
                else if (!saved.Field.IsInitOnly)
                {
                    saved.Field.SetValue(null, saved.Value);
                }
            }
        }

        private static void RefillCollection(Saved saved)
        {
            // Growable lists are cleared and refilled. Arrays are fixed-size, so they fall through
            // to the next branch and are overwritten element by element at their original length.
            if (saved.Value is IList list && !list.IsFixedSize)
            {
                list.Clear();
                foreach (object item in saved.Items)
                {
                    list.Add(item);
                }
            }
            else if (saved.Value is Array array)
            {
                saved.Items.CopyTo(array, 0);
            }
            else if (saved.Value is IDictionary dictionary)
            {
                // Cleared first so keys added since the capture do not remain.
                dictionary.Clear();
                foreach (DictionaryEntry entry in saved.Items)
                {
                    dictionary.Add(entry.Key, entry.Value);
                }
            }
            // Puts the captured instance back in case the field was pointed at a different
            // collection in the meantime.
            if (!saved.Field.IsInitOnly)
            {
                saved.Field.SetValue(null, saved.Value);
            }
        }
    }
}
