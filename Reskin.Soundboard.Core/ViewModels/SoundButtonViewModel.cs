using Reskin.Soundboard.Core.Model;

namespace Reskin.Soundboard.Core.ViewModels
{
    /// <summary>
    /// What a SoundButtonView shows of a button, and the message name its long press is sent
    /// under.
    /// </summary>
    public class SoundButtonViewModel
    {
        public string Id { get; set; }

        public string Caption { get; set; }

        public string SoundName { get; set; }

        public string ImageName { get; set; }

        /// <summary>
        /// ButtonModel holds no scale, so every button is drawn at its natural size.
        /// </summary>
        public double Scale { get; set; } = 1;

        public string LongPressedMessage { get; set; }

        public SoundButtonViewModel(ButtonModel button, string longPressedMessage)
        {
            this.Id = button.Id;
            this.Caption = button.Caption;
            this.SoundName = button.SoundName;
            this.ImageName = button.ImageName;
            this.LongPressedMessage = longPressedMessage;
        }
    }
}
