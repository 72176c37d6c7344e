/*
 * Shows floating "+N" score labels. displayPickPlus places each at a random point in the middle of
 * the screen and uses LeanTween to move it up and fade it out. OnGUI draws the live labels and
 * drops those whose alpha has reached zero. Start creates the list and styles, so displayPickPlus
 * can only be called after Start has run.
 */
using UnityEngine;
using System.Collections.Generic;


public class GUI_pointsHUD : MonoBehaviour {
    
    private List<pointHUD> HUD_list;
    private float SPAWN_RANGE_X_MIN;
    private float SPAWN_RANGE_X_MAX;
    private float SPAWN_RANGE_Y_MIN;
    private float SPAWN_RANGE_Y_MAX;
    private GUIStyle normalStyle;
    private GUIStyle trueSwingStyle;
    private GUIStyle criticalStyle;

    
    public GUI_pointsHUD(){ 
    
    }
    
    
    
    void Start () {
        // Spawn points fall in the middle 80% of the width and between 30% and 70% of the height.
        SPAWN_RANGE_X_MIN = Screen.width * 0.1f;
        SPAWN_RANGE_X_MAX = Screen.width * 0.9f;
        SPAWN_RANGE_Y_MIN = Screen.height * 0.3f;
        SPAWN_RANGE_Y_MAX = Screen.height * 0.7f;
        HUD_list = new List<pointHUD>();
        normalStyle = new GUIStyle(GUIUtil.baseTextStyle);
        // Font sizes scale from a 640 px-wide reference. At 1280 wide, normal text is 60, true
        // swing 72 and critical 88.
        normalStyle.fontSize = (int)((Screen.width / 640.0f)* 30);
        normalStyle.alignment = TextAnchor.MiddleCenter;
        normalStyle.clipping = TextClipping.Overflow;

        trueSwingStyle = new GUIStyle(normalStyle);
        trueSwingStyle.normal.textColor = Color.yellow;
        trueSwingStyle.fontSize = (int)((Screen.width / 640.0f) * 36);

        criticalStyle = new GUIStyle(normalStyle);
        criticalStyle.normal.textColor = new Color(1.0f, 0.5f, 0f);
        criticalStyle.fontSize = (int)((Screen.width / 640.0f) * 44);
    }
	
    void OnGUI() {
        GUI.depth = 6;
        // Finished labels are gathered first and removed after the loop, because removing from
        // HUD_list inside the foreach would break the enumeration.
        List<pointHUD> tempDeletionList = new List<pointHUD>();
        foreach (pointHUD hud in HUD_list) {
            // A label is removed only when its alpha is exactly 0, which the alpha tween reaches
            // at its end.
            if (hud.TweenRect.alpha == 0.0f) {
                tempDeletionList.Add(hud);
            } else {
                GUI.Label (hud.TweenRect.rect, hud.text, hud.style);
            }
        }
        foreach (pointHUD hud in tempDeletionList) {
            HUD_list.Remove(hud);
        }
    }

    //trueSwing or crit will invoke their respective styles.
    public void displayPickPlus(int pickValue, bool trueSwing = false, bool crit = false) {
        // Values below 1 show nothing.
        if (pickValue < 1)
            return;

        // The rect is 1x1 with alpha 1. With overflow clipping and centred alignment, the text is
        // drawn centred on that point.
        LTRect tempRect = new LTRect(Random.Range(SPAWN_RANGE_X_MIN, SPAWN_RANGE_X_MAX),
                                       Random.Range(SPAWN_RANGE_Y_MIN, SPAWN_RANGE_Y_MAX),
                                       1,1,1);

        string display = "+" + pickValue.ToString();
        pointHUD newPoint = new pointHUD();
        newPoint.TweenRect = tempRect;
        newPoint.text = display;
        // If both flags are set, crit wins.
        if (crit)
            newPoint.style = criticalStyle;
        else if (trueSwing)
            newPoint.style = trueSwingStyle;
        else
            newPoint.style = normalStyle;

        HUD_list.Add(newPoint);
        // The label rises 20% of the screen height over 1 s. The fade starts at 0.5 s and lasts
        // 0.25 s, so the label disappears at 0.75 s, before the move ends.
        LeanTween.move(newPoint.TweenRect, new Vector2(newPoint.TweenRect.rect.x, newPoint.TweenRect.rect.y - (Screen.height * 0.2f)), 1.0f);
        LeanTween.alpha(newPoint.TweenRect, 0.0f, 0.25f).setDelay(0.5f);
    }

    private class pointHUD {
        public LTRect TweenRect;
        public string text;
        public GUIStyle style;

        public pointHUD() { 
        
        }
    
    }

}
