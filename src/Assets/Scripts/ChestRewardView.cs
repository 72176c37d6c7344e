/*
 * Builds and animates an immediate-mode reward panel for an opened chest. The constructor lays out
 * eight item slots from the window rect and the chest's drop data, then loads the textures, labels
 * and text styles. DrawWindow, called on every GUI pass, starts the IntroAnimations coroutine once
 * and draws whatever the tweens have grown so far. The coroutine opens the window and title, pops
 * each item in turn with a sound, and then fades in and enables the continue button; a tap
 * anywhere before that skips the waits between items. Pressing the button shrinks the window,
 * stops drawing its contents and moves the chest state machine to ChestClose.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Collections;

public class ChestRewardView {
    private const bool INSTANT_MENU = false;

    private string titleString = "Chest Treasures!";
    private string buttonString = "Continue";
    
    private Rect windowRect;
    private Rect screenRect;
    /// <summary>
    /// Every size and font size is derived from itemWidth, which is 9% of screen height; at 1080 px
    /// that is 97.2 px.
    /// </summary>
    private float itemWidth;
    private Rect[] itemBlock_counts;
    /// <summary>
    /// Slots 0-2 form the top row of three blocks, 3-4 a middle row of two blocks, and 5, 6 and 7
    /// hold the companion or seasonal item, the treasure and the pickaxe.
    /// </summary>
    private LTRect[] itemBlock_animations;
    private LTRect titleRect_ani;
    private LTRect windowRect_ani;
    private LTRect okayButton_ani;
    private LTRect okayButton_ani_shadow;
    
    /// <summary>
    /// These flags are the only link between DrawWindow and the coroutine, which sets them across
    /// frames.
    /// </summary>
    private bool animationsCalled, buttonEnabled, GUIclosingDown, readyForInput, animationSpeedUp;
    
    private GUIStyle titleText, buttonText, buttonText_shadow, labelText, countText;
    private Texture2D buttonTex;
    private Texture2D[] genBlocks;
    
    private int[] genBlockCounts;
    private Texture2D ppsItem_won, upgradeItem_won, pickaxe_won;
    private string[] genLabels;
    
    public ChestRewardView(Rect wRect, ChestDrops tChest) {
        windowRect = wRect;
        itemWidth = Screen.height * 0.09f;
        
        screenRect = new Rect(0, 0, Screen.width, Screen.height);
        // spaceX splits the width left over after three items into four equal gaps, and spaceX_sub
        // splits the width left after two items into three; with width 600 and itemWidth 100 they
        // are 75 and about 133.3.
        float spaceX = (windowRect.width - 3f * itemWidth)/4f;
        float spaceX_sub = (windowRect.width - 2f * itemWidth)/3f;
        
        // The title starts at alpha 0 and the window at height 0, so nothing is visible until the
        // coroutine tweens them.
        titleRect_ani = new LTRect(windowRect.x, windowRect.y, windowRect.width, itemWidth/2f, 0);
        windowRect_ani = new LTRect(windowRect.x, windowRect.y, windowRect.width, 0, 1);
        
        itemBlock_animations = new LTRect[8];
        // Each slot starts with zero size at its item's centre, which is the left edge plus n gaps
        // plus n-1.5 item widths (600/100 example: x + 75 + 50); rows sit at 1.5, 3 and 4.5 item
        // widths down.
        itemBlock_animations[0] = new LTRect(wRect.x + spaceX + itemWidth/2f, wRect.y + itemWidth*3f/2f, 0, 0, 1);
        itemBlock_animations[1] = new LTRect(wRect.x + spaceX*2f + itemWidth*3f/2f, wRect.y + itemWidth*3f/2f, 0, 0, 1);
        itemBlock_animations[2] = new LTRect(wRect.x + spaceX*3f + itemWidth*5f/2f, wRect.y + itemWidth*3f/2f, 0, 0, 1);
        itemBlock_animations[3] = new LTRect(wRect.x + spaceX_sub + itemWidth/2f, wRect.y + itemWidth*3, 0, 0, 1);
        itemBlock_animations[4] = new LTRect(wRect.x + spaceX_sub*2 + itemWidth*3f/2f, wRect.y + itemWidth*3, 0, 0, 1);
        itemBlock_animations[5] = new LTRect(wRect.x + spaceX + itemWidth/2f, wRect.y + itemWidth*9f/2f, 0, 0, 1);
        itemBlock_animations[6] = new LTRect(wRect.x + spaceX*2f + itemWidth*3f/2f, wRect.y + itemWidth*9f/2f, 0, 0, 1);
        itemBlock_animations[7] = new LTRect(wRect.x + spaceX*3f + itemWidth*5f/2f, wRect.y + itemWidth*9f/2f, 0, 0, 1);

        // The button spans the middle 60% of the window, one item width above its bottom, with
        // alpha 0 until the coroutine fades it in; the shadow is offset by 0.5% of screen width.
        okayButton_ani = new LTRect(wRect.x + windowRect.width*0.2f, wRect.y + windowRect.height - itemWidth, windowRect.width*0.6f, itemWidth*0.8f, 0f);
        okayButton_ani_shadow = new LTRect(okayButton_ani.rect.x + Screen.width*0.005f, okayButton_ani.rect.y + Screen.width*0.005f, okayButton_ani.rect.width, okayButton_ani.rect.height, 0f);

		// Only the first five quantities are copied, so blockQuantity and generatedBlocks need at
		// least five entries.
		genBlockCounts = new int[5];
		for(int i = 0; i < 5; i++)
			genBlockCounts[i] = tChest.blockQuantity[i];

		itemBlock_counts = new Rect[ 5 ];
		// Each count box is 0.3 item widths square, running from 0.2 to 0.5 widths right and below
		// the slot centre, which is the lower-right corner of the grown item; it is computed here
		// while the rects still sit on their centres.
		for(int i = 0; i < 5; i++)
			itemBlock_counts[i] = new Rect( itemBlock_animations[i].rect.x + itemWidth/2f - itemWidth*0.3f, itemBlock_animations[i].rect.y + itemWidth/2f - itemWidth*0.3f, itemWidth*0.3f, itemWidth*0.3f );
		
		
		titleText = new GUIStyle( GUIUtil.baseTextStyle );
		// Font sizes scale linearly with itemWidth, so the title is 16 at itemWidth 49.41 and
		// about 31 at 97.2.
		titleText.fontSize = (int)(itemWidth/49.41f*16f);
		titleText.alignment = TextAnchor.LowerCenter;
		
		labelText = new GUIStyle( titleText );
		labelText.fontSize = (int)(itemWidth/49.41f*8f);
		labelText.alignment = TextAnchor.MiddleCenter;

		countText = new GUIStyle( titleText );
		countText.fontSize = (int)(itemWidth/49.41f*11f);
		countText.alignment = TextAnchor.MiddleLeft;
		countText.clipping = TextClipping.Overflow;
		
		buttonText = new GUIStyle( labelText );
		buttonText.fontSize = (int)(itemWidth/49.41f*14f);
		
		buttonText_shadow = new GUIStyle( buttonText );
		buttonText_shadow.normal.textColor = Color.black;
		
		buttonTex = (Texture2D)Resources.Load( "Textures/GUI/empty_button" );
        
        genBlocks = new Texture2D[ tChest.generatedBlocks.Length ];

		for(int i = 0; i < tChest.generatedBlocks.Length; i++)
        {
			genBlocks[i] = ResourceManager.GetBlockInventoryTexture( tChest.generatedBlocks[i] );
        }
        
        //Preset the gen labels for the currency blocks
        genLabels = new string[8];
        // Only the five block labels are set here; entries 5-7 are filled or nulled below.
        for(int i = 0; i < 5; i++)
        {
            genLabels[i] = Inventory.getShortName( Inventory.GetInventoryIndexForBlock( tChest.generatedBlocks[i] ) );
        }

        // The companion and the seasonal item share slot 5, and the companion wins when both are
        // present.
        if(tChest.genPPScompanion != null)
        {
            ppsItem_won = (Texture2D)Resources.Load( "Textures/Items/Companions/" + tChest.genPPScompanion.ToString() );
            genLabels[5] = Struts.GetEnumDescription( tChest.genPPScompanion );
        }
        else if (tChest.genSeasonalItem != null) {
			ppsItem_won = (Texture2D)Resources.Load( "Textures/Items/Seasonal/" + tChest.genSeasonalItem.ToString() );
			genLabels[5] = Struts.GetEnumDescription( tChest.genSeasonalItem );
		}
        else
        {
            ppsItem_won = null;
            genLabels[5] = null;
        }
        
        // The chest treasure and the seasonal treasure share slot 6 in the same way.
        if(tChest.genChestTreasure != null) {
            upgradeItem_won = (Texture2D)Resources.Load( "Textures/Items/Treasures/" + tChest.genChestTreasure.ToString() );
            genLabels[6] = Struts.GetEnumDescription( tChest.genChestTreasure );
        }
		else if (tChest.genSeasonalTreasure != null) {
			upgradeItem_won = (Texture2D)Resources.Load( "Textures/Items/Seasonal/" + tChest.genSeasonalTreasure.ToString() );
			genLabels[6] = Struts.GetEnumDescription( tChest.genSeasonalTreasure );
		}
        else
        {
            upgradeItem_won = null;
            genLabels[6] = null;
        }
        
        if(tChest.genPickaxe != null)
        {
			Pickaxe pick = tChest.genPickaxe.Value;
			pickaxe_won = ResourceManager.GetPickaxeInventoryTexture( pick, false );
			genLabels[7] = PickaxeController.GetName( pick );
        }
        else
        {
            pickaxe_won = null;
            genLabels[7] = null;
        }
    }
    
    public void DrawWindow() {
        // Lower GUI.depth draws on top, so this panel covers OnGUI output at higher depths such as
        // the fade overlay at 6.
        GUI.depth = 4;
        // The class is not a MonoBehaviour, so the coroutine runs through the game logic's proxy,
        // started once on the first draw.
        if(!animationsCalled) {
            animationsCalled = true;
            ResourceManager.gameLogic.StartCoroutineProxy( IntroAnimations() );
        }
        
        // The backdrop is drawn even while closing, so the shrink tween stays visible.
        GUI.DrawTexture(windowRect_ani.rect, ResourceManager.black85Pixel);
        
        if(!GUIclosingDown) {
            if(titleRect_ani.alpha > 0) {
                GUI.Label(titleRect_ani.rect, titleString, titleText);
            }
            for(int i = 0; i < 5; i++) {
                GUI.DrawTexture(itemBlock_animations[i].rect, genBlocks[i]);
            }
            if(ppsItem_won != null) {
                GUI.DrawTexture(itemBlock_animations[5].rect, ppsItem_won);
            }
            if(upgradeItem_won != null) {
                GUI.DrawTexture(itemBlock_animations[6].rect, upgradeItem_won);
            }
            if(pickaxe_won != null) {
                GUI.DrawTexture(itemBlock_animations[7].rect, pickaxe_won);
            }
            
            for(int i = 0; i < itemBlock_animations.Length; i++) {
                // Labels and counts appear only once a slot's width equals itemWidth; slots 5-7
                // without an item stay zero-sized, so their null labels are never drawn.
                if(itemBlock_animations[i].width == itemWidth)
                {
                    GUI.Label(new Rect(itemBlock_animations[i].rect.x - itemWidth*0.3f, itemBlock_animations[i].rect.y - itemWidth*0.3f, itemBlock_animations[i].rect.width*1.6f, itemBlock_animations[i].rect.height*0.3f), genLabels[i], labelText);
					if ( i < 5 ) 
						GUI.Label( itemBlock_counts[ i ], genBlockCounts[ i ].ToString( ), countText );
                }
            }
            
            if(okayButton_ani.alpha > 0) {
                GUI.DrawTexture(okayButton_ani.rect, buttonTex);
                GUI.Label(okayButton_ani_shadow.rect, buttonString, buttonText_shadow);
                GUI.Label(okayButton_ani.rect, buttonString, buttonText);
            }
            // The invisible button sits over the drawn texture and reacts only after
            // buttonEnabled; setting GUIclosingDown skips this whole block on later frames.
            if(buttonEnabled && GUI.Button(okayButton_ani.rect, GUIContent.none, GUIStyle.none)) {
                LeanTween.scale(windowRect_ani, new Vector2(windowRect.width, 0f), 0.3f).setEase(LeanTweenType.easeOutCirc);
                GUIclosingDown = true;
                GameData.Chest_stateMachine(Struts.Chest_state.ChestClose);
            }
            
            // From 0.2 s after the first draw until the button is enabled, a full-screen invisible
            // button turns any click into a speed-up.
            if(readyForInput && !buttonEnabled && GUI.Button(screenRect, GUIContent.none, GUIStyle.none)) {
                animationSpeedUp = true;
            }
        }
    }
    
    private IEnumerator IntroAnimations() {
        ResourceManager.AudioManager.Play( ResourceManager.AudioLabel.ChestMenu );
        
        yield return new WaitForSeconds(0.2f);
        
        // Taps are accepted only from here, so the click that opened the chest does not trigger
        // the speed-up.
        readyForInput = true;
        
        LeanTween.scale(windowRect_ani, new Vector2(windowRect.width, windowRect.height), 0.4f).setEase(LeanTweenType.easeOutBounce);
        LeanTween.alpha(titleRect_ani, 1f, 0.4f).setDelay(0.25f);
        
        bool ani_final_audio = false;
        
        List<AnimationItem> aniItems = new List<AnimationItem>();
        // The five blocks are always queued; the extra items are queued only when their textures
        // loaded.
        for(int i = 0; i < 5; i++) {
            aniItems.Add(new AnimationItem(itemBlock_animations[i], new Vector2(itemWidth, itemWidth), new Vector2(itemBlock_animations[i].rect.x - itemWidth/2f, itemBlock_animations[i].rect.y - itemWidth/2f), ResourceManager.AudioLabel.ChestItem));
        }
        if(ppsItem_won != null) { aniItems.Add(new AnimationItem(itemBlock_animations[5], new Vector2(itemWidth, itemWidth), new Vector2(itemBlock_animations[5].rect.x - itemWidth/2f, itemBlock_animations[5].rect.y - itemWidth/2f), ResourceManager.AudioLabel.ChestItemSpecial)); }
        if(upgradeItem_won != null) { aniItems.Add(new AnimationItem(itemBlock_animations[6], new Vector2(itemWidth, itemWidth), new Vector2(itemBlock_animations[6].rect.x - itemWidth/2f, itemBlock_animations[6].rect.y - itemWidth/2f), ResourceManager.AudioLabel.ChestItemSpecial)); }
        if(pickaxe_won != null) { aniItems.Add(new AnimationItem(itemBlock_animations[7], new Vector2(itemWidth, itemWidth), new Vector2(itemBlock_animations[7].rect.x - itemWidth/2f, itemBlock_animations[7].rect.y - itemWidth/2f), ResourceManager.AudioLabel.ChestItemPickaxe)); }
        
        foreach(AnimationItem aItem in aniItems) {
            // Without a speed-up, items start 0.5 s apart; once it is set, the remaining items
            // start in the same frame.
            if(!animationSpeedUp) { yield return new WaitForSeconds(0.5f); }
            
            // Once any sound plays during a speed-up, later ChestItem sounds are skipped so they
            // do not stack; special and pickaxe sounds still play.
            if(aItem.sfx != ResourceManager.AudioLabel.ChestItem || !ani_final_audio) {
                ResourceManager.AudioManager.Play( aItem.sfx );
                if(animationSpeedUp) { ani_final_audio = true; }
            }
            
            // Scaling to itemWidth while moving half a width up and left makes each item grow
            // around its centre.
            LeanTween.scale(aItem.origin, aItem.scaleDest, 0.5f).setEase(LeanTweenType.easeOutBounce);
            LeanTween.move(aItem.origin, aItem.moveDest, 0.5f).setEase(LeanTweenType.easeOutBounce);
        }
        
        // The button is enabled only after its 0.5 s fade finishes, so it cannot be pressed before
        // it is fully shown.
        yield return new WaitForSeconds(0.5f);
        LeanTween.alpha(okayButton_ani, 1f, 0.5f).setEase(LeanTweenType.easeOutCirc);
        LeanTween.alpha(okayButton_ani_shadow, 1f, 0.5f).setEase(LeanTweenType.easeOutCirc);
        yield return new WaitForSeconds(0.5f);
        
        buttonEnabled = true;
    }

    /// <summary>
    /// Holds one queued pop-in: the slot rect, its target size and position, and its sound.
    /// </summary>
    private class AnimationItem {
        public LTRect origin;
        public Vector2 scaleDest, moveDest;
        public ResourceManager.AudioLabel sfx;
        
        public AnimationItem(LTRect _origin, Vector2 _scaleDest, Vector2 _moveDest, ResourceManager.AudioLabel _sfx) {
            origin = _origin; scaleDest = _scaleDest; moveDest = _moveDest; sfx = _sfx;
        }
    }
}
