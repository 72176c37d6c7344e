/*
 * Draws the social menu: four square image buttons in a 2x2 block for achievements, leaderboards,
 * share and rate, and two wide text buttons for About and FAQ below them. The constructor fixes
 * the rectangles, fonts and most textures from the window rect. updateData chooses the share
 * image, so it has to run before DrawWindow can show that button. DrawWindow paints images, then
 * shadows, then text, and then lays invisible buttons over the same rectangles to route taps.
 */
using UnityEngine;

public class SocialMenu
{
  //coordinates
  private Rect windowRect;
	private Rect achieveLoc;
	private Rect leaderboardLoc;
	private Rect shareLoc;
  private Rect rateLoc;
  private Rect aboutLoc;
  private Rect faqLoc;

  private Rect achieveTextLoc;
  private Rect leaderboardTextLoc;
  private Rect shareTextLoc;
  private Rect rateTextLoc;

  private Rect achieveTextLoc_shadow;
  private Rect leaderboardTextLoc_shadow;
  private Rect shareTextLoc_shadow;
  private Rect rateTextLoc_shadow;
  private Rect aboutTextLoc_shadow;
  private Rect faqTextLoc_shadow;


  // images and textures
  private GUIStyle buttonTextStyle;
  private GUIStyle buttonTextStyle2;
  private GUIStyle buttonTextStyle_shadow;
  private GUIStyle buttonTextStyle2_shadow;

  private string achieveText = "Achievements";
  private string leaderboardText = "Leaderboards";
  private string shareText = "Share";
  private string rateText = "Rate";
  private string aboutText = "About";
  private string faqText = "FAQ";

  private Texture2D achieveImg;
  private Texture2D leaderboardImg;
  private Texture2D shareImg;
  private Texture2D rateImg;
  private Texture2D buttonImg;

  public SocialMenu(Rect windowR) {
    windowRect = windowR;

    // buttons space settings
    float buttonMargin = windowRect.height*0.02f; // plus spaceing of 2% of height
    // Squares are 36% of the window height each, and marginOffset is half of what remains after
    // two squares are taken from 98% of the width. For a 600x800 window: squares are 288,
    // buttonMargin is 16 and marginOffset is (588 - 576)/2 = 6, so the leaderboard square starts
    // 310 in from the left edge.
    float marginOffset = (windowRect.width*0.98f - windowRect.height*0.72f) / 2;
    achieveLoc = new Rect( windowRect.x+marginOffset, windowRect.y+windowRect.height*0.02f,
                          windowRect.height*0.36f, windowRect.height*0.36f ); //0.72
    leaderboardLoc = new Rect( achieveLoc.xMax+buttonMargin, achieveLoc.y, achieveLoc.width, achieveLoc.height );
    shareLoc = new Rect( windowRect.x+marginOffset,
                        achieveLoc.yMax+windowRect.height*0.02f, achieveLoc.width, achieveLoc.height );
    // The second row sits 2% of the height below the first, with rate under leaderboards.
    rateLoc = new Rect(leaderboardLoc.x, shareLoc.y, achieveLoc.width, achieveLoc.height );

    // About and FAQ share the width left after both offsets and one margin, (600 - 12 - 16)/2 =
    // 286 in the example, and are 18% of the height tall. FAQ lines up with the leaderboard
    // column.
    aboutLoc = new Rect( windowRect.x+marginOffset,
                        rateLoc.yMax+windowRect.height*0.02f, (windowRect.width-marginOffset*2-buttonMargin)/2, windowRect.height*0.18f );
    faqLoc = new Rect(  leaderboardLoc.x, aboutLoc.y, aboutLoc.width, aboutLoc.height );

    //button text
    achieveTextLoc = new Rect(achieveLoc.x, achieveLoc.y+achieveLoc.height/2, achieveLoc.width, achieveLoc.height/2 );
    // Each square's label fills the lower half of its square.
    leaderboardTextLoc = new Rect(leaderboardLoc.x, leaderboardLoc.y+leaderboardLoc.height/2,
                                  leaderboardLoc.width, leaderboardLoc.height/2 );
    shareTextLoc = new Rect(shareLoc.x, shareLoc.y+shareLoc.height/2, shareLoc.width, shareLoc.height/2 );
    rateTextLoc = new Rect(rateLoc.x, rateLoc.y+rateLoc.height/2, rateLoc.width, rateLoc.height/2 );

    //shadow
    achieveTextLoc_shadow = new Rect(achieveTextLoc.x+Screen.width*0.005f, achieveTextLoc.y+Screen.width*0.005f,
                              achieveTextLoc.width, achieveTextLoc.height );
    // Shadows shift by 0.5% of the screen width for square labels and by 0.6% for About and FAQ,
    // whose text uses the whole button rect.
    leaderboardTextLoc_shadow = new Rect(leaderboardTextLoc.x+Screen.width*0.005f, leaderboardTextLoc.y+Screen.width*0.005f,
                              leaderboardTextLoc.width, leaderboardTextLoc.height );
    shareTextLoc_shadow = new Rect(shareTextLoc.x+Screen.width*0.005f, shareTextLoc.y+Screen.width*0.005f,
                              shareTextLoc.width, shareTextLoc.height );
    rateTextLoc_shadow = new Rect(rateTextLoc.x+Screen.width*0.005f, rateTextLoc.y+Screen.width*0.005f,
                              rateTextLoc.width, rateTextLoc.height );
    aboutTextLoc_shadow = new Rect(aboutLoc.x+Screen.width*0.006f, aboutLoc.y+Screen.width*0.006f,
                              aboutLoc.width, aboutLoc.height );
    faqTextLoc_shadow = new Rect(faqLoc.x+Screen.width*0.006f, faqLoc.y+Screen.width*0.006f,
                              faqLoc.width, faqLoc.height );


    // Style button text - check for phone aspect, use smaller font if not phone size
    float aspect = ((float)Screen.width/(float)Screen.height);
    // For example, 1080x1920 (aspect 0.5625) picks 22 and gives (int)(1080/640*22) = 37, while
    // 1536x2048 (aspect 0.75) picks 18 and gives 43.
    int fSize = (aspect)>0.69f ? 18 : 22;
    buttonTextStyle = new GUIStyle(GUIUtil.baseTextStyle);
    buttonTextStyle.fontSize = (int)(Screen.width/640f*fSize);
    buttonTextStyle.alignment = TextAnchor.MiddleCenter;
    buttonTextStyle.clipping = TextClipping.Overflow;
    buttonTextStyle_shadow = new GUIStyle(buttonTextStyle);
    buttonTextStyle_shadow.normal.textColor = Color.black;


    // About and FAQ use a base size of 30, scaled the same way.
    buttonTextStyle2 = new GUIStyle(buttonTextStyle);
    buttonTextStyle2.fontSize = (int)(Screen.width/640f*30);
    buttonTextStyle2_shadow = new GUIStyle(buttonTextStyle2);
    buttonTextStyle2_shadow.normal.textColor = Color.black;

    // load textures
    achieveImg = (Texture2D)Resources.Load("Textures/GUI/achieve");
    leaderboardImg = (Texture2D)Resources.Load("Textures/GUI/leaderboards");
    // shareImg is left unset here because updateData assigns it.
    rateImg = (Texture2D)Resources.Load("Textures/GUI/rate");

    // button
    buttonImg = (Texture2D)Resources.Load("Textures/GUI/empty_button");

  }

  /// <summary>
  /// Reloads the share texture on each call, so the image follows whether a share reward is
  /// available.
  /// </summary>
  public void updateData()
  {
    //share image check for reward
    if( SocialEvent.shareRewardAvailable() ) {
      shareImg = (Texture2D)Resources.Load("Textures/GUI/shareReward");
    } else {
      shareImg = (Texture2D)Resources.Load("Textures/GUI/share");
    }
  }

  public void DrawWindow() {
    // Depth 4 is what each button below passes to mainGUI.IsGUIinteractable. Drawing images, then
    // shadows, then text puts each label over its shadow and image.
    GUI.depth = 4;

    //textures
    GUI.DrawTexture(achieveLoc, achieveImg) ;
    GUI.DrawTexture(leaderboardLoc, leaderboardImg) ;
    GUI.DrawTexture(shareLoc, shareImg) ;
    GUI.DrawTexture(rateLoc, rateImg) ;
    GUI.DrawTexture(aboutLoc, buttonImg) ;
    GUI.DrawTexture(faqLoc, buttonImg) ;

    // text shadow
    GUI.Label(achieveTextLoc_shadow, achieveText, buttonTextStyle_shadow) ;
    GUI.Label(leaderboardTextLoc_shadow, leaderboardText, buttonTextStyle_shadow) ;
    GUI.Label(shareTextLoc_shadow, shareText, buttonTextStyle_shadow);
    GUI.Label(rateTextLoc_shadow, rateText, buttonTextStyle_shadow);
    GUI.Label(aboutTextLoc_shadow, aboutText, buttonTextStyle2_shadow);
    GUI.Label(faqTextLoc_shadow, faqText, buttonTextStyle2_shadow) ;

    //text
    GUI.Label(achieveTextLoc, achieveText, buttonTextStyle) ;
    GUI.Label(leaderboardTextLoc, leaderboardText, buttonTextStyle) ;
    GUI.Label(shareTextLoc, shareText, buttonTextStyle);
    GUI.Label(rateTextLoc, rateText, buttonTextStyle);
    GUI.Label(aboutLoc, aboutText, buttonTextStyle2);
    GUI.Label(faqLoc, faqText, buttonTextStyle2) ;

    //button
    if (GUI.Button(achieveLoc, GUIContent.none, GUIStyle.none) && mainGUI.IsGUIinteractable(GUI.depth)) {
      // launch achievements
      Achievements.ViewCallFromGUI = true;
      // The achievements and leaderboard buttons set ViewCallFromGUI before View and then return
      // to the default GUI.
      Achievements.View(Achievements.WorkerTask.ViewAchievements);
			ResourceManager.mainGUI.returnToDefaultGUI();
    }
    if (GUI.Button(leaderboardLoc, GUIContent.none, GUIStyle.none) && mainGUI.IsGUIinteractable(GUI.depth)) {
      // launch leaderboard
      Achievements.ViewCallFromGUI = true;
      Achievements.View(Achievements.WorkerTask.ViewLeaderboards);
			ResourceManager.mainGUI.returnToDefaultGUI();
    }
    // Share returns to the default GUI before SocialEvent.Share runs, the reverse of the order
    // used by the other square buttons.
    if (GUI.Button(shareLoc, GUIContent.none, GUIStyle.none) && mainGUI.IsGUIinteractable(GUI.depth)) {
      // launch share screen
			ResourceManager.mainGUI.returnToDefaultGUI();
			//event to share
      SocialEvent.Share();
    }
    // Rate calls RatePopup.RateConfirmed directly and then leaves the menu.
    if (GUI.Button(rateLoc, GUIContent.none, GUIStyle.none) && mainGUI.IsGUIinteractable(GUI.depth)) {
      RatePopup.RateConfirmed();
			ResourceManager.mainGUI.returnToDefaultGUI();
    }

    // About and FAQ switch to their own screens instead of the default GUI.
    if (GUI.Button(aboutLoc, GUIContent.none, GUIStyle.none) && mainGUI.IsGUIinteractable(GUI.depth)) {
			ResourceManager.mainGUI.switchToAboutGUI();
    }

    if (GUI.Button(faqLoc, GUIContent.none, GUIStyle.none) && mainGUI.IsGUIinteractable(GUI.depth)) {
			ResourceManager.mainGUI.switchToFAQGUI();
    }
  }

}
