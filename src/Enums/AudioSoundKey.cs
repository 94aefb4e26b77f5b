namespace Enums
{
    /// <summary>
    /// Keys of the sounds set on AudioManager; MenuTheme and GameTheme are music.
    /// </summary>
    public enum AudioSoundKey
    {
        MenuTheme,
        GameTheme,
        Lose,
        Bee,
    }
}
