/*
 * Menu panel whose buttons return to the game panel or open external web pages; the store link is
 * built from the bundle identifier, and the site link ends with the app version.
 */
using UnityEngine;

public class MainMenuPanel : GamePanel {

    public GamePanel backToGame; 

	public void Advance()
    {
        canvas.swapPanel(backToGame);

    }


    public void RateApp()
    {
        Application.OpenURL("http://play.google.com/store/apps/details?id=" + Application.bundleIdentifier);
    }

    public void MySite()
    {
        Application.OpenURL("http://www.developer-site.example/?referral=tokelau"+Application.version);
    }

    public void Twitter()
    {
        Application.OpenURL("https://twitter.com/example_dev");

    }

}
