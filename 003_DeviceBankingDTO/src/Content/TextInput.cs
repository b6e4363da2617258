/*
 * Text input limited to 4096 characters by default, and single-line unless Multiline is set.
 */
namespace DeviceBanking.DTO.Content
{
    public class TextInput : Input
    {
        public int MaxLength { get; set; }
        public bool Multiline { get; set; }

        public TextInput()
        {
            MaxLength = 4096;
        }
    }
}
