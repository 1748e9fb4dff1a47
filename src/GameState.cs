/// <summary>
/// 游戏状态
/// </summary>
public enum GameState
{
    Menu,
    Game,
    GameOver
}
