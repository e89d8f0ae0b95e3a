/// <summary>
/// A build menu panel that switches the shared build mode and watches the pick upgrade. Each frame
/// it jumps to the upgrade panel when the upgrade is available. Otherwise it shows progress toward
/// the required population, or hides that progress when nothing is required.
/// </summary>
public class BuildMenuPanel : GamePanel {
  public GamePanel mainPanel;
  public UnityEngine.GameObject[] surfaceButtons;
  public UnityEngine.GameObject[] undergroundButtons;
  public GamePanel upgradePanel;
  public HealthBar progressBar;
  public UnityEngine.UI.Text goalText;

  public void Update() {
    // This check runs every frame, so the panel swaps as soon as the upgrade becomes possible.
    if (MinionManager.instance.canUpgradePick()) {
      canvas.swapPanel(upgradePanel);
    }
    else {
      int count = MinionManager.instance.getUpgradePopulationRequirement();
      // A requirement of 0 hides both the bar and the goal text.
      if (count == 0) {
        progressBar.gameObject.SetActive(false);
        goalText.gameObject.SetActive(false);
      } else {
        int stat = StatusIndicator.instance.numMinions;
        progressBar.setValues(stat, count);
        goalText.text = "Reach population " + count;
      }
    }
  }

  void Start() {
    // Depth 0 is the surface; the two button sets are chosen once, when the panel starts.
    bool isSurface = LevelGen.instance.currentDepth == 0;
    foreach (var go in surfaceButtons) {
      go.SetActive(isSurface);
    }
    foreach (var go in undergroundButtons) {
      go.SetActive(!isSurface);
    }
  }

	public void exitBuildMenu() {

    canvas.swapPanel(mainPanel);
	}
  

	public void house() {
		switchBuildMode(BuildMenu.buildMode.HOME);
	}

	public void road() {
		switchBuildMode(BuildMenu.buildMode.ROADTRACK);
	}

	public void sentry() {
		switchBuildMode(BuildMenu.buildMode.SENTRY);
	}

	public void spiketrap() {
		switchBuildMode(BuildMenu.buildMode.SPIKETRAP);
	}

	public void tree() {
		switchBuildMode(BuildMenu.buildMode.TREE);
	}

	private void switchBuildMode(BuildMenu.buildMode newMode) {
		// Picking the active mode a second time toggles it off, back to DIG.
		if (BuildMenu.currentMode != newMode) {
			BuildMenu.currentMode = newMode;
		} else {
			BuildMenu.currentMode = BuildMenu.buildMode.DIG;
		}
	}

	public void upgrade() {
		MinionManager.instance.upgradePick();
	}

}
