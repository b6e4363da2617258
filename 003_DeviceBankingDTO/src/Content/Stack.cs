/*
 * Control holding an ordered list of child controls, with an orientation binding string.
 */
using System.Collections.Generic;

namespace DeviceBanking.DTO.Content
{
    public class Stack : Control
    {
        public List<Control> Items { get; set; }
        public string OrientationBinding { get; set; }

        public Stack()
        {
            // Centers both ways instead of Control's Leading horizontal default, and starts Items
            // empty.
            HorizontalAlignment = Alignments.Center;
            VerticalAlignment = Alignments.Center;
            Items = new List<Control>();
        }
    }
}
