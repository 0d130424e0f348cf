/// <summary>
/// Build indices of the scenes that scripts compare against; Game is the menu scene, the one
/// C_Loader.LoadLevel(0) opens.
/// </summary>
public class GameManager
{
    public enum ArrayNameScene { Game = 0 }
}
