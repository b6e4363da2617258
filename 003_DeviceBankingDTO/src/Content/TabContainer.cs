/*
 * Input holding TabItem pages and centered both ways; Items starts empty, and Value and Enabled
 * come from Input.
 */
using System.Collections.Generic;

namespace DeviceBanking.DTO.Content
{
    public class TabContainer : Input
    {
        public List<TabItem> Items { get; set; }

        public TabContainer()
        {
            HorizontalAlignment = Alignments.Center;
            VerticalAlignment = Alignments.Center;
            Items = new List<TabItem>();
        }
    }
}
