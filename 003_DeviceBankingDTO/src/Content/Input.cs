/*
 * Base for editable controls: a string Value and an Enabled flag that starts true.
 */
namespace DeviceBanking.DTO.Content
{
    public class Input : Control
    {
        public string Value { get; set; }
        public bool Enabled { get; set; }

        public Input()
        {
            Enabled = true;
        }
    }
}
