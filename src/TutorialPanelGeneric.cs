/*
 * Tutorial panel whose only behaviour is Advance, which swaps the canvas to nextTutorial.
 */
using UnityEngine;
using UnityEngine.UI;

#region Documentation
/// <Summary>
/// A simple tutorial panel that transitions to the next panel when Advance is called
/// 
/// This is one of several flavors of "tutorial" scripts, which just overview mechanics in the game and explain gameplay bit by bit. These all inherit from GamePanel, and do a little bit more than that
/// </Summary>
#endregion
public class TutorialPanelGeneric : GamePanel {
    public GamePanel nextTutorial; //the tutorial which is swapped to, and thus which panel comes up next

    /// <summary>
    /// Public, so it can be invoked from outside the class, for instance by a UI Button's click
    /// event.
    /// </summary>
    public void Advance()
    {
        canvas.swapPanel(nextTutorial); //continues onto the next panel
    }
}
