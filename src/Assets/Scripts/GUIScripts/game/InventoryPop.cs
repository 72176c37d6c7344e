/*
 * Animates item icons flying into the inventory button. AddPop spawns one icon per unit of
 * quantity near the button, moves it toward the button's centre and fades it out. A sound plays
 * when each move finishes, and the icon is dropped from popList when its fade completes.
 * TweenIntoPop first flies an icon from any origin rect to the pop start rect, then hands it to
 * AddPop. Both read rects computed in Start, so they should only be called after Start.
 */
using UnityEngine;
using System.Collections.Generic;

public class InventoryPop : MonoBehaviour {
    
    private List<popAnimation> popList = new List<popAnimation>();
    private List<popAnimation> tweenToPopList = new List<popAnimation>();
    private Rect inventoryPopStart;
    private Rect inventoryPopStartOversize;
    private Vector2 centerLoc;

    /// <summary>
    /// Unused in this file.
    /// </summary>
    private static System.Action aah;


    private class popAnimation {
        public Texture2D img;
        public LTRect tween_rect;

        public popAnimation(Texture2D image, Rect startPos) {
            img = image;
            tween_rect = new LTRect(startPos);
        }
    }

    void Start () {
        Rect invLoc = ResourceManager.mainGUI.baseButton1_imgLoc;
        // The normal start rect is a square 60% of the button width. It sits at the button's
        // horizontal middle, a quarter of the button height above its top.
        inventoryPopStart = new Rect(invLoc.x + (invLoc.width / 2), invLoc.y - (invLoc.height / 4), 
                                         invLoc.width * 0.6f, invLoc.width * 0.6f);
        // The oversized start is twice that size and a full button height above the button.
        inventoryPopStartOversize = new Rect(invLoc.x + (invLoc.width / 2), invLoc.y - invLoc.height, 
                                         invLoc.width * 1.2f, invLoc.width * 1.2f);
        centerLoc = invLoc.center;
    }
	
    void OnGUI() {
        // Depth 0 draws over GUI at higher depths. Icons from tweenToPopList are drawn first, so
        // popList icons appear on top of them.
        GUI.depth = 0;
        if (tweenToPopList.Count > 0) {
            foreach (popAnimation pAni in tweenToPopList) {
                // Icons with alpha 0 are skipped, but they stay in the list until their completion
                // callback removes them.
                if (pAni.tween_rect.alpha > 0) {
                    GUI.DrawTexture(pAni.tween_rect.rect, pAni.img);
                }
            }
        }
        if (popList.Count > 0) {
            foreach (popAnimation pAni in popList) {
                if (pAni.tween_rect.alpha > 0) {
                    GUI.DrawTexture(pAni.tween_rect.rect, pAni.img);
                }
            }
        }
    }

    public void AddPop(Texture2D image, int quantity = 1, bool oversized = false){
        // Each further icon starts 0.5 s after the previous one, so a quantity of 3 staggers the
        // icons at 0, 0.5 and 1.0 s.
        float delay = 0f; // offsets the additional popups by small delays
        for (int i = 0; i < quantity; i++) {
            float speed = oversized ? 1.2f : 0.7f;
            LeanTweenType ease = LeanTweenType.easeInCirc;
            popAnimation pOA = new popAnimation(image, oversized ? inventoryPopStartOversize : inventoryPopStart);
            popList.Add(pOA);
            // The move tween targets the button's centre point, and the arrival sound plays once
            // per icon when its move completes.
            LeanTween.move(pOA.tween_rect, centerLoc, speed).setEase(ease).setDelay(delay).setOnComplete(()=>{
                ResourceManager.AudioManager.Play(ResourceManager.AudioLabel.ItemToInventory);
            });
            LeanTween.scale(pOA.tween_rect, new Vector2(1f,1f), speed).setEase(ease).setDelay(delay);
            // The fade begins at 71% of the move time and lasts 42% of it. For speed 0.7 that is
            // 0.497 s to about 0.79 s after the icon's delay. The completion callback passes this
            // icon so PopRenderComplete can remove it.
            LeanTween.alpha(pOA.tween_rect, 0f, speed * 0.42f).setOnComplete(PopRenderComplete, pOA).setDelay(speed * 0.71f + delay);
            delay += 0.5f;
        }
   }

    public void TweenIntoPop(Texture2D image, Rect origin, float speed = 0.8f, float delay = 0.0f, LeanTweenType easing = LeanTweenType.easeInSine) {
        popAnimation pOA = new popAnimation(image, origin);
        tweenToPopList.Add(pOA);
        // The icon flies to the normal start rect's position and size, even when an oversized pop
        // would follow.
        LeanTween.move(pOA.tween_rect, new Vector2(inventoryPopStart.x, inventoryPopStart.y), speed)
                                .setEase(easing).setDelay(delay);
        LeanTween.scale(pOA.tween_rect, new Vector2(inventoryPopStart.width, inventoryPopStart.height), speed).setEase(easing).setDelay(delay)
                                .setOnComplete(()=>{
                                        AddPop (pOA.img);
                                        tweenToPopList.Remove(pOA);
                                });
    }

  
    /// <summary>
    /// Receives the icon as object through the tween's completion parameter and casts it back
    /// before removing it from popList.
    /// </summary>
    private void PopRenderComplete(object popObject) {
        popAnimation pop = popObject as popAnimation;
        popList.Remove(pop);

    }

}
