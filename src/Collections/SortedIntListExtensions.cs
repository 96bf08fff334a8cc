/*
 * Wraps SortedIntList creation, adding and change-event subscription in static calls, and moves
 * the list's values to and from XML text. Values can be written as one element per value or as a
 * single element joining them with a separator string. ParseIntList reads a separated string back
 * into the list.
 */
namespace EVRALIX.Collections
{
    internal static class SortedIntListExtensions
    {
        public static SortedIntList CreateSortedIntList() => new SortedIntList();
        public static bool Add(SortedIntList list, int value) => list.Add(value);
        public static void AddHandler(SortedIntList list, System.EventHandler handler) => list.CollectionChanged += handler;
        public static void RemoveHandler(SortedIntList list, System.EventHandler handler) => list.CollectionChanged -= handler;

        public static void WriteIntList(this SortedIntList list, System.Xml.XmlWriter writer, string elementName)
        {
            foreach (int item in list)
            {
                int value = item;
                writer.WriteElementString(elementName, value.ToString());
            }
        }

        public static void WriteDelimitedIntList(this SortedIntList list, System.Xml.XmlWriter writer, string elementName)
        {
            System.Text.StringBuilder builder = new System.Text.StringBuilder(list.Count * global::ResourceArrays.GetInt32Element(22));
            foreach (int item in list)
            {
                int value = item;
                // The separator goes only between values, so 3 and 7 become 3, separator, 7, and
                // an empty list writes an empty element.
                if (builder.Length > 0)
                {
                    builder.Append((global::StringResolver.GetString(107692)));
                }
                builder.Append(value.ToString());
            }
            writer.WriteElementString(elementName, builder.ToString());
        }
        
        public static void ParseIntList(this EVRALIX.Collections.SortedIntList list, string text)
        {
            int value;
            // Null or whitespace text adds nothing. The break makes the body run once: it splits
            // on one character, drops empty pieces and skips any piece that is not an integer.
            while (!string.IsNullOrWhiteSpace(text))
            {
                string[] group = text.Split(new[] { (char)global::ResourceArrays.GetInt32Element(96) }, System.StringSplitOptions.RemoveEmptyEntries);
                for (int i = 0; i < group.Length; ++i)
                {
                    if (int.TryParse(group[i], out value))
                        list.Add(value);
                }
                break;
            }
        }
    }
}
