/*
 * Page with a title, orientation bindings and one root control; inside DeviceBanking.DTO, the bare
 * name Screen refers to the enum.
 */
using System.Collections.Generic;

namespace DeviceBanking.DTO.Content
{
    public class Screen
    {
        public string Title { get; set; }
        public List<string> OrientationBindings { get; set; }
        public Control Content { get; set; }
    }
}
