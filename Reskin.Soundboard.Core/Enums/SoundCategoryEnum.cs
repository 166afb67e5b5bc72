namespace Reskin.Soundboard.Core.Enums
{
    /// <summary>
    /// A sound button's category; All is no category of its own and stands for every button.
    /// </summary>
    public enum SoundCategoryEnum
    {
        All,
        Effect,
        Funny,
        Weapons,
        Horror,
        Sirens,
        Audience,
        Animals,
        Utility
    }
}
