/// <summary>
/// Static build state shared across scripts: the active build mode, a cursor-on-GUI flag and a
/// placer object.
/// </summary>
public class BuildMenu : UnityEngine.MonoBehaviour {

	public enum buildMode {DIG, SPIKETRAP, SENTRY, ROADTRACK, HOME, TREE, UPGRADE}
	public static BuildMenu.buildMode currentMode;

	public static bool cursorOnGUI = false;

	public static UnityEngine.GameObject buildPlacer;

	public void Start() {

	}
}
