/*
 * Lose screen whose Restart reloads the scene named underground.
 */
using UnityEngine;

#region Documentation
/// <Summary>
/// self explanatory, sends you back to the first screen.
/// </Summary>
#endregion
public class YouLosePanel : GamePanel {
	
	public void Restart() {
		Application.LoadLevel("underground");
	}
}
