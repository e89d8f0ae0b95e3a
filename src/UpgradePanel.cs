/*
 * Pop-up shown when an upgrade is bought. Start applies the upgrade through
 * MinionManager.upgradePick, then fills the title, effect and image from the resulting
 * upgradeLevel, and unlockPickUpgrade returns to mainGamePanel.
 */
using UnityEngine;
using UnityEngine.UI;

#region Documentation
/// <Summary>
/// Informs the player on the upgrade they just bought. Nice pop up panel when they have enough dough
/// </Summary>
#endregion
public class UpgradePanel : GamePanel {
    public GamePanel mainGamePanel;
    public Text title;
    public Text effect;
    public Image itemImage;
    public Sprite[] itemSprites;
    public void Start()
    {
        MinionManager.instance.upgradePick();

        //then present the panel showing the information
        int num = MinionManager.instance.upgradeLevel;
        title.text = "Unlocked " + MinionManager.instance.getUpgradeName(num);
        effect.text = MinionManager.instance.getUpgradeEffect(num);
        // A level beyond the end of the sprite array keeps the image's current sprite instead of
        // throwing.
        if(num < itemSprites.Length) {
            itemImage.sprite = itemSprites[num];
        }
    }

    public void unlockPickUpgrade()
    {
        canvas.swapPanel(mainGamePanel);
    }


}
