/*
 * Control holding separate header, content and footer controls, each null until set.
 */
namespace DeviceBanking.DTO.Content
{
    public class Frame : Control
    {
        public Control Header { get; set; }
        public Control Content { get; set; }
        public Control Footer { get; set; }
    }
}
