/*
 * Shows one GamePanel at a time by instantiating a copy of the requested prefab, destroying the
 * previous one and logging each change to Analytics. Each frame, while no popup is up, it checks
 * StatusIndicator and opens the new-monster, win or lose popup, in that priority.
 */
using UnityEngine;

public class GameCanvas : MonoBehaviour {
	public GamePanel startPanel;
	public GamePanel currentPanel;

	public GamePanel newMonsterPopup;
	public GamePanel youWin;
	public GamePanel youLose;

	/// <summary>
	/// Static, so every canvas shares it; swapPanel clears it, which is why the show methods set it
	/// only after swapping.
	/// </summary>
	public static bool popup = false;

	// Use this for initialization
	void Start () {
		if(startPanel != null)
			swapPanel(startPanel);
	}
	
	public void swapPanel(GamePanel newPanel)
	{
		string oldPanel = string.Empty;
		string newPanelName = newPanel.gameObject.name;

		popup = false;

		if(currentPanel != null)
		{
			oldPanel = currentPanel.gameObject.name;
			Destroy(currentPanel.gameObject);
		}
		currentPanel = GameObject.Instantiate(newPanel);
		currentPanel.GetComponent<RectTransform>().SetParent(this.transform, false);
		currentPanel.GetComponent<RectTransform>().rect.Set(0,0,0,0);
		currentPanel.canvas = this;
		// Restores the prefab's name, which Instantiate would suffix with (Clone), so the next
		// swap logs the plain name as the old panel.
		currentPanel.gameObject.name = newPanel.name;
		GetComponent<AudioSource>().Play();

		Debug.Log(oldPanel +" => "+ newPanelName);

		Analytics.instance.logPanelChange(newPanelName, oldPanel);
	}

	void Update(){

		if(!popup)
		{
			if(StatusIndicator.instance.hasANewMonsterBeenDiscovered())
			{
				showNewMonsterPopup();
			}
			else if(StatusIndicator.instance.victory)
			{
				showYouWin();
			}
			else if(StatusIndicator.instance.gameOver)
			{
				showYouLose();
			}
		}
	}

	public void showNewMonsterPopup(){
		swapPanel(newMonsterPopup);
		popup = true;
	}
	public void showYouWin(){
		swapPanel(youWin);
		popup = true;
	}

	public void showYouLose(){
		swapPanel(youLose);
		popup = true;
	}
}
