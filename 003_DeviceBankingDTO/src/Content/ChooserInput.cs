/*
 * Input whose choices sit in a string-to-string Items dictionary, with a DataType and a Format
 * string.
 */
using System.Collections.Generic;

namespace DeviceBanking.DTO.Content
{
    public class ChooserInput : Input
    {
        public Dictionary<string, string> Items { get; set; }
        public DataTypes DataType { get; set; }
        public string Format { get; set; }

        public ChooserInput()
        {
            // Items starts empty rather than null; calling Add with a key that is already present
            // throws.
            Items = new Dictionary<string, string>();
        }
    }
}
