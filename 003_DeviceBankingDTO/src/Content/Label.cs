/*
 * Read-only text control; Style defaults to Title and DataType to Text, their zero members.
 */
namespace DeviceBanking.DTO.Content
{
    public enum TextStyles
    {
        Title,
        Paragraph,
        Data,
        Details,
        Error
    }

    public class Label : Control
    {
        public string Value { get; set; }
        public TextStyles Style { get; set; }
        public DataTypes DataType { get; set; }
        public string Format { get; set; }
    }
}
