/// <summary>
/// The screens that can ask for a rewarded video.
/// </summary>
public enum ScreenNameEnum
{
    Home,
    EndGame
}
