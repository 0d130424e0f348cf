/// <summary>
/// Build indices of the scenes that scripts compare against or load; Game is the menu scene.
/// </summary>
public class GameManager
{
    public enum ArrayNameScene { Game = 0 }
}
