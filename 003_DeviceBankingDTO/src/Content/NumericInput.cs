/*
 * Number input with bounds and decimal places; by default it allows 0 to 2147483647 (int.MaxValue)
 * with no decimals.
 */
namespace DeviceBanking.DTO.Content
{
    public class NumericInput : Input
    {
        public decimal MaxValue { get; set; }
        public decimal MinValue { get; set; }
        public int DecimalPlaces { get; set; }

        public NumericInput()
        {
            MaxValue = int.MaxValue;
            MinValue = 0;
        }
    }
}
