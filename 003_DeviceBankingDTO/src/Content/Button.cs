/*
 * Clickable control with label text, optional confirmation text, a style and an enabled flag.
 */
namespace DeviceBanking.DTO.Content
{
    public enum ButtonStyles
    {
        Action,
        Accept,
        Cancel,
        Back
    }

    public class Button : Control
    {
        public string Text { get; set; }
        public string ConfirmationText { get; set; }
        public ButtonStyles Style { get; set; }
        public bool Enabled { get; set; }

        public Button()
        {
            // Every Button sets IsButton to true, while other controls leave it false; Style
            // starts at its zero member, Action.
            IsButton = true;
            Enabled = true;
        }
    }
}
