/*
 * Kinds of data that a Label or ChooserInput declares; Text is the default.
 */
namespace DeviceBanking.DTO.Content
{
    public enum DataTypes
    {
        Text,
        Day,
        Time,
        DayTime,
        Number,
        Image
    }
}
