/// <summary>
/// Build order: scene 0 is the main menu and scene 1 the level selection, so level n sits at build
/// index n + prevSceneCount.
/// </summary>
public class CurrentLevel {
	public static int prevSceneCount = 1;
}
