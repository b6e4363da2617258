/*
 * One tab: its header text plus a content control.
 */
namespace DeviceBanking.DTO.Content
{
    public class TabItem : Control
    {
        public string Header { get; set; }
        public Control Content { get; set; }
    }
}
