/// <summary>
/// The states of the game, kept by GameManager.State
/// </summary>
public enum StateEnum
{
    MainMenu,
    AnimateIn,
    Painting,
    AnimateOut,
    ScoreScreen,
    GamePaused
}
