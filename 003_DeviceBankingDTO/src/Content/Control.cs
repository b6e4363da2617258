/*
 * Base type for every layout control, with a name, a button flag, alignment, margins and
 * size-binding strings, plus the alignment and margin enums. Its KnownType hook lists Control and
 * every subclass in this assembly for DataContract serialization.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.Serialization;

namespace DeviceBanking.DTO.Content
{
    public enum Alignments
    {
        Leading,
        Center,
        Trailing
    }

    public enum Thicknesses
    {
        None,
        Small,
        Medium,
        Large
    }

    [KnownType("GetKnownTypes")]
    public class Control
    {
        public string Name { get; set; }
        public bool IsButton { get; set; }
        public Alignments HorizontalAlignment { get; set; }
        public Alignments VerticalAlignment { get; set; }
        public Thicknesses HorizontalMargin { get; set; }
        public Thicknesses VerticalMargin { get; set; }
        public string WidthBinding { get; set; }
        public string HeightBinding { get; set; }

        public Control()
        {
            // New controls start Leading horizontally and Center vertically, with margins at None;
            // Stack and TabContainer switch to Center both ways.
            HorizontalAlignment = Alignments.Leading;
            VerticalAlignment = Alignments.Center;
        }

        /// <summary>
        /// Scans this assembly for Control and all of its direct or indirect subclasses, such as
        /// TextInput through Input. Control-typed members like Frame.Header or Stack.Items can
        /// therefore hold derived controls, and new subclasses here need no registration.
        /// </summary>
        private static IEnumerable<Type> GetKnownTypes()
        {
            var types = new List<Type>();

            foreach (var type in Assembly.GetExecutingAssembly().GetTypes())
            {
                if (type == typeof(Control) || type.IsSubclassOf(typeof(Control)))
                {
                    types.Add(type);
                }
            }

            return types;
        }
    }
}
