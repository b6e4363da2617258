/*
 * Date input whose bounds are strings written with Format.
 */
using System;

namespace DeviceBanking.DTO.Content
{
    public class DayInput : Input
    {
        public string MaxValue { get; set; }
        public string MinValue { get; set; }
        public const string Format = "yyyy-MM-ddTHH:mm:ss z";

        public DayInput()
        {
            // The z in Format adds the local UTC offset, so both bounds depend on the server's
            // time zone.
            MaxValue = new DateTime(3000, 1, 1).ToString(Format);
            MinValue = new DateTime(1000, 1, 1).ToString(Format);
        }
    }
}
