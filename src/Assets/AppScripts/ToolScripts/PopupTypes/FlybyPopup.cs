/*
 * Shows a full-screen timed notice whose title and message slide in from the right, drift, then
 * slide off to the left, and can open a store menu afterwards. The block constructor builds a "not
 * enough" message and picks a redirect flag, while the string constructor takes any text. Both
 * constructors funnel into CommonSetup for layout and font fitting. CustomAnimations starts
 * customAnimationsRoutine through a coroutine proxy; the routine queues every tween up front and
 * hangs FinishPopup on the last one. FinishPopup marks the popup complete and then switches menu
 * according to the redirect flags.
 */
using UnityEngine;
using System.Collections;

public class FlybyPopup : PopupView
{
    LTRect backgroundRect, titleRect, messageRect;
    string title;
    string message;
    GUIStyle titleStyle;
    GUIStyle messageStyle;
    float duration;
    /// <summary>
    /// Set only by the block constructor, and no path there sets both flags; FinishPopup checks
    /// runicRedirect first.
    /// </summary>
    bool runicRedirect;
    bool chestRedirect;

    public FlybyPopup(BlockIndex block, float popupDuration = 2.5f)
    {
        if (block == BlockIndex.Runic)
        {
            CommonSetup("Oh noes!", "You do not have enough\n\nRunic for this!\n\n\nCheck the Runic Store!", popupDuration);
            runicRedirect = true;
        }
        else if (block == BlockIndex.GunPowder || block == BlockIndex.TumbleWeed || block == BlockIndex.StarfishShard || block == BlockIndex.AsteroidShard)
        {
            // Gathered materials get a where-to-find hint instead of the chest suggestion, and
            // they leave both redirect flags false.
            string itemName = Inventory.getName(Inventory.GetInventoryIndexForBlock(block));
            string hint = (block == BlockIndex.GunPowder) ? "Hunt for Creeps!"
                : (block == BlockIndex.TumbleWeed) ? "Look for Tumbleweeds\nin the Mesa!"
                : (block == BlockIndex.StarfishShard) ? "Look for Starfish\nin the Ocean!"
                : "Look for Asteroids\non the Moon!";
            CommonSetup("Oh noes!", "You do not have enough\n\n" + itemName + " for this!\n\n\n" + hint, popupDuration);
        }
        else
        {
            string itemName = Inventory.getName(Inventory.GetInventoryIndexForBlock(block));
            CommonSetup("Oh noes!", "You do not have enough\n\n" + itemName + " for this!\n\n\nTry buying a Chest!", popupDuration);
            chestRedirect = true;
        }
    }

    public FlybyPopup(string popupTitle, string popupMessage, float popupDuration = 2.5f)
    {
        CommonSetup(popupTitle, popupMessage, popupDuration);
    }

    void CommonSetup(string popupTitle, string popupMessage, float popupDuration)
    {
        title = popupTitle;
        message = popupMessage;
        duration = popupDuration;

        // Alpha starts at 0 here; customAnimationsRoutine fades this dim layer in over 0.1 s.
        backgroundRect = new LTRect(0, 0, Screen.width, Screen.height, 0f);
        // The text rects start at x = 1.5 screen widths, fully off the right edge. On a
        // 1000-pixel-wide screen that is x = 1500 with a width of 1000.
        titleRect = new LTRect(Screen.width * 1.5f, Screen.height * 0.4f, Screen.width, Screen.height * 0.2f, 1f);
        messageRect = new LTRect(Screen.width * 1.5f, Screen.height * 0.55f, Screen.width, Screen.height * 0.2f, 1f);

        //style setup
        titleStyle = new GUIStyle(GUIUtil.baseTextStyle);
        titleStyle.alignment = TextAnchor.UpperCenter;
        // The title is fitted to 40% of its rect width and the message below to 70%. messageStyle
        // copies titleStyle, including the title-fitted size, before it is refitted.
        titleStyle.fontSize = GUIUtil.FontSizeCalc(titleStyle, title, new Vector2(titleRect.width * 0.4f, titleRect.height));

        messageStyle = new GUIStyle(titleStyle);
        messageStyle.fontSize = GUIUtil.FontSizeCalc(messageStyle, message, new Vector2(messageRect.width * 0.7f, messageRect.height));

        // animationRects is never filled here; all movement comes from customAnimationsRoutine
        // instead.
        customAnimations = true;
    }

    public override void DrawView()
    {
        GUI.DrawTexture(backgroundRect.rect, ResourceManager.black60Pixel);
        GUI.Label(titleRect.rect, title, titleStyle);
        GUI.Label(messageRect.rect, message, messageStyle);
    }

    public override void CustomAnimations()
    {
        ResourceManager.gameLogic.StartCoroutineProxy(customAnimationsRoutine());
    }

    IEnumerator customAnimationsRoutine()
    {
        ResourceManager.AudioManager.Play(ResourceManager.AudioLabel.FlyBy);
        LeanTween.alpha(backgroundRect, 1f, 0.1f).setEase(LeanTweenType.easeInOutCubic);

        // Every later tween is queued at once after this wait, with delays counted from here. With
        // the default duration of 2.5 on a 1000-pixel screen, the fly-in to x = 60 runs 0.1–0.4 s
        // and the drift toward x = -60 runs 0.25–2.75 s. The fly-out to x = -1500 runs 2.7–3.0 s.
        yield return new WaitForSeconds(0.25f);

        //fly in from the right
        Vector2 inPos = new Vector2(Screen.width * 0.06f, titleRect.y);
        LeanTween.move(titleRect, inPos, 0.3f).setEase(LeanTweenType.easeOutCubic).setDelay(0.1f);
        LeanTween.move(messageRect, new Vector2(inPos.x, messageRect.y), 0.3f).setEase(LeanTweenType.easeOutCubic).setDelay(0.1f);

        //drift slowly across
        Vector2 acrossPos = new Vector2(-Screen.width * 0.06f, titleRect.y);
        LeanTween.move(titleRect, acrossPos, duration).setDelay(0.25f);
        LeanTween.move(messageRect, new Vector2(acrossPos.x, messageRect.y), duration).setDelay(0.25f);

        //fly out to the left
        Vector2 endPos = new Vector2(-Screen.width * 1.5f, titleRect.y);
        LeanTween.move(titleRect, endPos, 0.3f).setEase(LeanTweenType.easeInCubic).setDelay(duration + 0.2f);
        // Only the message tween carries the completion callback, so FinishPopup runs once.
        LeanTween.move(messageRect, new Vector2(endPos.x, messageRect.y), 0.3f).setEase(LeanTweenType.easeInCubic).setDelay(duration + 0.2f).setOnComplete(FinishPopup);
    }

    void FinishPopup()
    {
        // Completion is flagged before the menu switch, so the popup also ends when no redirect
        // applies, as with the string constructor.
        popUpComplete = true;

        if (runicRedirect)
        {
            ResourceManager.mainGUI.switchToRunicMenu();
        }
        else if (chestRedirect)
        {
            ResourceManager.mainGUI.switchToChestMenu();
        }
    }
}
