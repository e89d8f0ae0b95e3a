/*
 * Typewriter effect for tutorial text. Start copies the Text component's authored string into
 * m_fullText and blanks the display, then Update reveals one more character each time the timer
 * passes TEXTCHARACTERSPEED. Advance swaps to nextTutorial at any moment, whether or not the text
 * has finished.
 */
using UnityEngine;
using UnityEngine.UI;

#region Documentation
/// <Summary>
/// A tutorial panel whose text appears letter by letter
/// 
/// This is one of several flavors of "tutorial" scripts, which just overview mechanics in the game and explain gameplay bit by bit. These all inherit from GamePanel, and do a little bit more than that
/// </Summary>
#endregion
public class TutorialTextPanel : GamePanel {
	private const float TEXTCHARACTERSPEED = 0.01f; //letters appear every 0.01 seconds
    public Text bodyText; //text to say
    public GamePanel nextTutorial; //which panel to move onto after this one

	//internal variables:
	private string m_fullText; //the full string to output
	private int m_currentCharacter; //what place the letters are in, should get up to the full length of the string, then the string doesn't change
	private bool m_reachedText; //we've reached the full text
	private float m_textTimer; //a little timer to make a letter appear every ten milliseconds
	
	void Start() {
		m_fullText = bodyText.text;
		bodyText.text = string.Empty;
	}
  
    public void Advance() //when we press on the panel, move onto the next tutorial
    {
        canvas.swapPanel(nextTutorial); //go to next panel
    }
	
	void Update() {
		m_textTimer += Time.unscaledDeltaTime; //don't slow down if the game is slow
		if (m_textTimer > TEXTCHARACTERSPEED) {
			// The timer resets to zero instead of subtracting the interval, so at most one
			// character appears per frame; at 60 frames per second that is about one every 16 ms,
			// not every 10 ms.
			m_textTimer = 0f;
			if (m_currentCharacter < m_fullText.Length) {
				m_currentCharacter++;
			}
			// Once m_currentCharacter reaches the length, the same full string is assigned again
			// on every tick.
			bodyText.text = m_fullText.Substring(0, m_currentCharacter);
		}
	}
}
