/*
 * Each frame, switches to the upgrade panel once an upgrade is available, and otherwise shows
 * population progress toward the next upgrade requirement.
 */
using UnityEngine;
using UnityEngine.UI;

public class MainPanel : GamePanel {


    public GamePanel buildMenu;
    public GamePanel mainMenuPanel;

    public GamePanel upgradePanel; 
    public HealthBar progressBar; 
    public Text goalText; 

    public void Update()
    {

        if (MinionManager.instance.canUpgradePick())
        {
            canvas.swapPanel(upgradePanel);
        }
        else
        {
            int target = MinionManager.instance.getUpgradePopulationRequirement();

            // A target of 0 hides both the bar and the goal text.
            if (target == 0)
            {
                progressBar.gameObject.SetActive(false);
                goalText.gameObject.SetActive(false);

            }
            else
            {
                int current = StatusIndicator.instance.numMinions;


                progressBar.setValues(current, target);
                goalText.text = "Reach population " + target;
            }
        }



    }

    public void Start()
    {
        BuildMenu.currentMode = BuildMenu.buildMode.DIG; 
    }

    /// <summary>
    /// These only change nextDepth; LevelGen.Update clamps it and redraws the level on its next
    /// frame.
    /// </summary>
    public void goDown()
    {
        LevelGen.instance.nextDepth++;
    }

    public void goUp()
    {
        LevelGen.instance.nextDepth--;
    }


    public void openBuildMenu()
    {
        this.canvas.swapPanel(buildMenu);
    }

    public void openMainMenu()
    {
        this.canvas.swapPanel(mainMenuPanel); 
    }
	
}
