/*
 * Shows the picks earned from an ad or a social share. A roulette of random digits settles into
 * the real amount, and with a daily bonus the digits scramble again and settle on five times the
 * award. The constructor builds one of two layouts: a short one, or a taller one with bonus rows.
 * It then fits fonts and sets the inherited animation fields. Once the background is fully opaque,
 * DrawView drives handleAdRoulette and then handleDailyBonusRoulette, timed by the wall clock
 * through AdTime. Okay credits the picks through GameData.earnPicks and sets popUpComplete.
 */
using UnityEngine;

/// <summary>
/// Represents a PopUp for player Ad Rewards
/// </summary>
public class AdRewardPopup : PopupView
{
    private LTRect backgroundRect,
                   titleRect,
                   picksTitleRect,
                   rewardRect,
                   bonusTitleRect,
                   bonusRect,
                   okayButton;

    private string title,
                   picksTitle,
				   bonusTitle,
				   bonusText,
                   okayString;

    private GUIStyle titleStyle,
                     bodyTitleStyle,
                     bodyStyle,
					 bodyStyleYellow,
                     buttonStyle;
    private Texture2D buttonTexture;

    /// <summary>
    /// awardPicks is the base reward. bonusAwardPicks is set only when dBonus is true, and in that
    /// case Okay grants it instead.
    /// </summary>
    private double awardPicks, bonusAwardPicks;
    private double delayDuration;
    private string picksString, picksAnimationString;
    /// <summary>
    /// Counts the leading characters still shown scrambled. It starts at the length of picksString
    /// and counts down to 0.
    /// </summary>
    private int picksAnimationIndex;
    private bool dailyBonus, dailyBonusAnimating, textAnimationComplete;
    /// <summary>
    /// A default DateTime marks the roulette as not yet started. After that, AdTime holds the time
    /// of the last roulette step.
    /// </summary>
    System.DateTime AdTime;

    public AdRewardPopup(bool dBonus, double award, bool isFBShare = false) : base()
    {
        //Initilize Strings
        this.awardPicks = award;
        this.picksString = this.awardPicks.ToString();
        this.picksAnimationString = string.Empty;
        this.picksAnimationIndex = this.picksString.Length;
        this.dailyBonus = dBonus;
        this.dailyBonusAnimating = textAnimationComplete = false;
        this.AdTime = new System.DateTime();
        this.title = isFBShare ? "Social Reward!" : "Ad Reward!";
        this.picksTitle = "Picks Earned:";
        this.bonusTitle = "BONUS:\nFirst watch of the day";
		this.bonusText = "X5";
        this.okayString = "Okay";

        //Initialize rects
        backgroundRect = new LTRect(Screen.width * .1f, Screen.height * .3f, Screen.width * 0.8f, Screen.height * 0.3f, 0f);
        float vertSpacer = backgroundRect.height * 0.05f;
        float horzSpacer = backgroundRect.width * 0.08f;
        titleRect = new LTRect(Screen.width * .1f, backgroundRect.y + (vertSpacer * 2), Screen.width * 0.8f, backgroundRect.height * .1f, 0f);
        picksTitleRect = new LTRect(backgroundRect.x + horzSpacer, titleRect.rect.yMax + (vertSpacer*2), backgroundRect.width - (horzSpacer * 2), backgroundRect.height * .2f, 0f);
        rewardRect = new LTRect(picksTitleRect.x, picksTitleRect.rect.yMax, picksTitleRect.width, backgroundRect.height * .2f, 0f);
        bonusTitleRect = new LTRect(picksTitleRect.x, rewardRect.rect.yMax + vertSpacer, picksTitleRect.width, backgroundRect.height * .26f, 0f);
        bonusRect = new LTRect(picksTitleRect.x, bonusTitleRect.rect.yMax + vertSpacer, picksTitleRect.width, backgroundRect.height * .13f, 0f);
        // Without a bonus, okay sits just below the reward row. The bonus rects are still built,
        // but they are drawn only when dailyBonus is set.
        okayButton = new LTRect(backgroundRect.x + (backgroundRect.width * 0.2f), rewardRect.rect.yMax + vertSpacer, backgroundRect.width * .6f, backgroundRect.height * .17f, 0f);
        if (dailyBonus)
        {
            // The bonus is rounded up: an award of 7 gives 35, and 2.3 gives 11.5, which becomes
            // 12.
            this.bonusAwardPicks = System.Math.Ceiling(award * 5);
            // The bonus layout rebuilds every rect. The background is taller (0.4 of the screen
            // height instead of 0.3), the gaps shrink to 3%, and okay moves below the bonus row.
            backgroundRect = new LTRect(Screen.width * .1f, Screen.height * .3f, Screen.width * 0.8f, Screen.height * 0.4f, 0f);
            vertSpacer = backgroundRect.height * 0.03f;
            horzSpacer = backgroundRect.width * 0.08f;
            titleRect = new LTRect(Screen.width * .1f, backgroundRect.y + (vertSpacer * 2), Screen.width * 0.8f, backgroundRect.height * .1f, 0f);
            picksTitleRect = new LTRect(backgroundRect.x + horzSpacer, titleRect.rect.yMax + (vertSpacer * 2), backgroundRect.width - (horzSpacer * 2), backgroundRect.height * .08f, 0f);
            rewardRect = new LTRect(picksTitleRect.x, picksTitleRect.rect.yMax + vertSpacer, picksTitleRect.width, backgroundRect.height * .13f, 0f);
            bonusTitleRect = new LTRect(picksTitleRect.x, rewardRect.rect.yMax + vertSpacer, picksTitleRect.width, backgroundRect.height * .13f, 0f);
            bonusRect = new LTRect(picksTitleRect.x, bonusTitleRect.rect.yMax + vertSpacer, picksTitleRect.width, backgroundRect.height * .13f, 0f);
            okayButton = new LTRect(backgroundRect.x + (backgroundRect.width * 0.2f), bonusRect.rect.yMax + vertSpacer, backgroundRect.width * .6f, backgroundRect.height * .15f, 0f);
        }

        //Initialize styles
        titleStyle = new GUIStyle(GUIUtil.baseTextStyle);
        titleStyle.alignment = TextAnchor.MiddleCenter;
        titleStyle.fontSize = GUIUtil.FontSizeCalc(titleStyle, title, new Vector2(titleRect.width, titleRect.height));
        bodyTitleStyle = new GUIStyle(titleStyle);
        bodyTitleStyle.alignment = TextAnchor.MiddleLeft;
        bodyTitleStyle.fontSize = GUIUtil.FontSizeCalc(bodyTitleStyle, bonusTitle, new Vector2(bonusTitleRect.width, bonusTitleRect.height));
        bodyStyle = new GUIStyle(bodyTitleStyle);
        bodyStyle.alignment = TextAnchor.MiddleCenter;
		bodyStyleYellow = new GUIStyle(bodyStyle);
		bodyStyleYellow.normal.textColor = Color.yellow;
        buttonStyle = new GUIStyle(titleStyle);
        buttonStyle.fontSize = GUIUtil.FontSizeCalc(buttonStyle, okayString, new Vector2(okayButton.width * 0.6f, okayButton.height * 0.6f));
        buttonTexture = (Texture2D)Resources.Load("Textures/GUI/empty_button");

        //Assign pop-up sound effect and animation rects
        this.popupJingle = ResourceManager.AudioLabel.CheerfulPopup;
        animationRects = new LTRect[] { backgroundRect, titleRect, picksTitleRect, rewardRect, bonusTitleRect, bonusRect, okayButton };
        animationSpeed = 0.4f;
        animationTween = LeanTweenType.easeOutBounce;
    }

    public override void DrawView()
    {

        GUI.DrawTexture(backgroundRect.rect, ResourceManager.black95Pixel);
        GUI.Box(backgroundRect.rect, GUIContent.none, ResourceManager.whiteBorder80);
        GUI.Label(titleRect.rect, title, titleStyle);
        GUI.Label(picksTitleRect.rect, picksTitle, bodyTitleStyle);
        GUI.DrawTexture(okayButton.rect, buttonTexture);
        GUI.Label(okayButton.rect, okayString, buttonStyle);
        // The reward text, the bonus rows and the Okay click all wait until the background alpha
        // is exactly 1.
        if (backgroundRect.alpha == 1f)
        {
            if (dailyBonusAnimating)
            {
                GUI.Label(rewardRect.rect, picksAnimationString, bodyStyleYellow);
            }
            else
            {
                GUI.Label(rewardRect.rect, picksAnimationString, bodyStyle);
            }
            if (dailyBonus)
            {

                GUI.Label(bonusTitleRect.rect, bonusTitle, bodyTitleStyle);
                GUI.Label(bonusRect.rect, bonusText, bodyStyle);
            }
            if (!textAnimationComplete)
            {
                handleAdRoulette();
            }
            else if (dailyBonus && dailyBonusAnimating)
            {
                // This is drawn over the white bonus label above it, so the multiplier shows
                // yellow while the bonus animates.
                GUI.Label(bonusRect.rect, bonusText, bodyStyleYellow);
                handleDailyBonusRoulette();
            }
            // Okay works mid-animation as well, and grants the amount chosen by dailyBonus rather
            // than what is currently shown.
            if (GUI.Button(okayButton.rect, GUIContent.none, GUIStyle.none))
            {
				GameData.earnPicks(dailyBonus ?  bonusAwardPicks : awardPicks);
                popUpComplete = true;
            }
        }
    }

    private void handleAdRoulette()
    {
        // On the first call only the start time and step delay are set, so the reward row stays
        // empty for that frame.
        if (AdTime == new System.DateTime())
        {
            AdTime = System.DateTime.Now;
            // For example, a 3-character string gives 2/3 + 0.15 ≈ 0.82 s per step, or about 2.45
            // s for all three steps.
            delayDuration = (2.0 / picksString.Length) + (0.05 * picksString.Length);
        }
        else
        {
            System.TimeSpan settingTime = System.DateTime.Now - AdTime;
            if (settingTime.TotalSeconds >= delayDuration)
            {
                AdvancePicksText();
                ResourceManager.AudioManager.Play(ResourceManager.AudioLabel.ChestItem);
                AdTime = System.DateTime.Now;
            }
            else
            {
                // Between steps, each frame redraws the first picksAnimationIndex characters as
                // fresh random digits and shows the rest as the real value, so digits settle from
                // right to left. For "150" at index 2, this shows two random digits followed by 0.
                picksAnimationString = randomNumString(picksAnimationIndex) + picksString.Substring(picksAnimationIndex);
            }
        }

    }

    private void AdvancePicksText()
    {
        // Each step fixes one more character. At index 0 the real string is shown and the roulette
        // ends.
        picksAnimationIndex--;
        if (picksAnimationIndex < 1)
        {
            picksAnimationString = picksString;
            textAnimationComplete = true;
            if (dailyBonus)
            {
                dailyBonusAnimating = true;
                // Restarting AdTime gives the bonus roulette its own clock, counted from zero.
                AdTime = System.DateTime.Now;
                ResourceManager.AudioManager.Play(ResourceManager.AudioLabel.GUISnap, 0.1f);
            }
        }
    }

    private void handleDailyBonusRoulette()
    {
        System.TimeSpan settingTime = System.DateTime.Now - AdTime;
        // Bonus timeline: from 0 to 1.5 s the base amount stays. From 1.5 to 2.5 s it is replaced
        // each frame by random digits of the same length. At 2.5 s the bonus total is shown and
        // dailyBonusAnimating ends.
        if (settingTime.TotalSeconds >= 2.5)
        {
            picksAnimationString = bonusAwardPicks.ToString();
			ResourceManager.AudioManager.Play(ResourceManager.AudioLabel.ChestItemPickaxe);
            dailyBonusAnimating = false;
        }
        else if (settingTime.TotalSeconds >= 1.5)
        {
            // The length comes from the current string, so a one-digit award scrambles as a single
            // digit before the longer bonus total replaces it.
            picksAnimationString = randomNumString(picksAnimationString.Length);
        }

    }

    /// <summary>
    /// Unity's integer Random.Range excludes 58, so the codes 48 to 57 give the ASCII digits '0' to
    /// '9'. Any length below 1 returns an empty string.
    /// </summary>
    private string randomNumString(int length)
    {
        if (length < 1)
        {
            return string.Empty;
        }
        char[] charArray = new char[length];
        for (int i = 0; i < length; i++)
        {
            charArray[i] = (char)Random.Range(48, 58);
        }
        return new string(charArray);
    }

}
