/*
 * A one-off welcome screen. The constructor lays out a column from top to bottom: title,
 * pickaxe-and-potion images, four ability icons, four biome icons, a divider, a Runic image with
 * text, a "+20 Runic" award box, and an Okay button pinned to the bottom. It then fits fonts and
 * loads textures. DrawView paints all of it. The Okay tap starts a coroutine that pops twenty
 * Runic icons out of the award box while counting the label down, and only afterwards sets
 * popUpComplete.
 */
using System.Collections;
using UnityEngine;

public class WelcomeV2Popup : PopupView {

  private LTRect backgroundRect;
  private LTRect titleRect;
  private LTRect dividerRect;
  private LTRect okayBtn;

  private LTRect pickaxeImgRect;
  private LTRect pickaxeTextRect;
  private LTRect abilityTextRect;
  private LTRect biomeTextRect;
  private LTRect potionImgRect;

  private LTRect runicImgRect;
  private LTRect runicTextRect;
  private LTRect runicAwardRect;
  private LTRect runicAwardRect_text;
  private LTRect runicAwardRect_img;
  private LTRect runicAwardRect_text2;

  private LTRect[] biomeImgRects;
  private LTRect[] abilityImgRects;

  private string title;
  private string pickaxeStr;
  private string abilityStr;
  private string biomeStr;
  private string runicInfoStr;
  private string runicAwardStr;
  private string runicStr;
  private string okayStr;
  private GUIStyle titleStyle;
  private GUIStyle subtitleStyle;
  private GUIStyle runicStyle;
  private GUIStyle runicAwardStyleLeft;
  private GUIStyle runicAwardStyleRight;
  private GUIStyle buttonStyle;
  private Texture2D buttonTex;
  private Texture2D pickaxeTexture;
  private Texture2D potionTexture;
  private Texture2D runicIntro;
  private Texture2D runicTexture;
  private Texture2D[] biomeImgs;
  private Texture2D[] abilityImgs;
  /// <summary>
  /// This stops a second Okay tap from starting another close coroutine while the first is running.
  /// </summary>
  private bool closeAnimationStarted;


  public WelcomeV2Popup() {
    title = "Welcome to PickCrafter v2!";
    // Screens with a height-to-width ratio of 1.55 or less get wider gaps around the "&" in the
    // pickaxe subtitle.
    var isIphone4 = Screen.height / (float)Screen.width <= 1.55f;
    var spaces = isIphone4 ? "     " : "   ";
    biomeStr = "New Biomes!";
    abilityStr = "Abilties!";
    pickaxeStr = "New Pickaxes" + spaces + "&" + spaces + "Prestige!";
    runicInfoStr = "A new mineral, Runic, has been\n" +
                   "unearthed in the lands of PickCrafter.\n\n" +
                   "Here, take 20 to start\n" +
                   "on your new adventure!";
    runicAwardStr = "+20";
    runicStr = "Runic";
    okayStr = "Okay";

    // On a 1000x2000 screen (ratio 2) the background is (100, 320, 800, 1400), smallPadding is 35,
    // padding is 40, and the title spans y 355 to 453.
    backgroundRect = new LTRect(Screen.width * 0.10f,
                                Screen.height * 0.16f,
                                Screen.width * 0.8f,
                                Screen.height * 0.7f, 0f);

    float smallPadding = backgroundRect.height * 0.025f;
    float padding = backgroundRect.width * 0.05f;

    titleRect = new LTRect(backgroundRect.x,
                            backgroundRect.y + smallPadding,
                            backgroundRect.width,
                            backgroundRect.height * 0.07f, 0f);

    // Icons are sized from the background height. In the example, imgWidth is 126 and each caption
    // row (imgHeight) is 56.
    float imgWidth = backgroundRect.height * 0.09f;
    float imgHeight = backgroundRect.height * 0.04f;

    // This is the opposite test to isIphone4. Taller screens pull the pickaxe and potion images
    // closer to the edges; in the example the offset is 204.
    var isPastIphone4 = Screen.height / (float)Screen.width > 1.55f;
    float imgXOffset = isPastIphone4 ? backgroundRect.width * 0.255f  :
                                       backgroundRect.width * 0.3f;

    pickaxeImgRect = new LTRect(backgroundRect.x + imgXOffset,
                                titleRect.rect.yMax + (smallPadding / 4),
                                imgWidth * 1.43835f, imgWidth);

    // The potion is placed so its right edge sits imgXOffset in from the background's right edge,
    // mirroring the pickaxe's left inset. In the example it starts at x 595.2 and is 100.8 px
    // square.
    potionImgRect = new LTRect(backgroundRect.rect.xMax - (imgWidth * 0.8f) - imgXOffset,
                               pickaxeImgRect.y + (imgWidth * 0.1f),
                               imgWidth * 0.8f, imgWidth * 0.8f);

    pickaxeTextRect = new LTRect(backgroundRect.x,
                                  pickaxeImgRect.rect.yMax,
                                  backgroundRect.width,
                                  imgHeight);

    // The biome row splits the spare width into five equal gaps, around and between four icons:
    // (800 - 504) / 5 = 59.2. The ability row does the same inside the middle 90%: (800 - 80 -
    // 504) / 5 = 43.2. Its first icon therefore starts at 40 + 43.2 from the left and its last
    // ends 83.2 from the right, which centres it.
    float xPadding = (backgroundRect.width - (imgWidth * 4f)) / 5f;
    float abPadding = (backgroundRect.width - (backgroundRect.width * 0.1f) - (imgWidth * 4)) / 5f;
    abilityImgRects = new LTRect[4];
    biomeImgRects = new LTRect[4];
    // The ability row sits one smallPadding below the pickaxe caption; in the example it spans y
    // 678.75 to 804.75.
    abilityImgRects[0] = new LTRect(backgroundRect.x + abPadding + (backgroundRect.width * 0.05f),
                                  pickaxeTextRect.rect.yMax + smallPadding,
                                  imgWidth, imgWidth);

    abilityTextRect = new LTRect(backgroundRect.x,
                                abilityImgRects[0].rect.yMax,
                                backgroundRect.width,
                                imgHeight);

    // The biome row comes after the ability caption, so biomes are drawn below abilities even
    // though biomes are listed first in the field declarations.
    biomeImgRects[0] = new LTRect(backgroundRect.x + xPadding,
                                abilityTextRect.rect.yMax + smallPadding,
                                imgWidth, imgWidth);

    biomeTextRect = new LTRect(backgroundRect.x,
                              biomeImgRects[0].rect.yMax,
                              backgroundRect.width,
                              imgHeight);

    // Only index 0 carries the row's y and size. Each later icon starts one gap to the right of
    // the previous one's right edge.
    for (int i = 1; i < 4; i++) {
      biomeImgRects[i] = new LTRect(biomeImgRects[i-1].rect.xMax + xPadding,
                                  biomeImgRects[0].y,
                                  biomeImgRects[0].width,
                                  biomeImgRects[0].height);

      abilityImgRects[i] = new LTRect(abilityImgRects[i-1].rect.xMax + abPadding,
                                  abilityImgRects[0].y,
                                  abilityImgRects[0].width,
                                  abilityImgRects[0].height);
    }

    // In the example the divider is a 3.5 px line at y 1112.75, inset 10% on each side.
    dividerRect = new LTRect(backgroundRect.x + (backgroundRect.width * 0.1f),
                            biomeTextRect.rect.yMax + smallPadding,
                            backgroundRect.width * 0.8f,
                            backgroundRect.height * 0.0025f);

    // The Okay button is anchored to the bottom rather than stacked: it ends one smallPadding
    // above the background's bottom edge. In the example it starts at y 1587 and is 98 px tall.
    okayBtn = new LTRect(backgroundRect.x + (padding * 3),
                          backgroundRect.rect.yMax -
                          (backgroundRect.height * 0.07f) -
                          smallPadding,
                          backgroundRect.width - (padding * 6),
                          backgroundRect.height * 0.07f, 0f);

    runicImgRect = new LTRect(backgroundRect.x + ((backgroundRect.width - (imgWidth * 1.25f)) / 2f),
                               dividerRect.rect.yMax + (smallPadding / 2),
                               imgWidth * 1.25f,
                               imgWidth * 1.25f);

    // The Runic text takes whatever height is left between the Runic image and the button, after
    // reserving the award row (0.7 imgWidth) and half a smallPadding. In the example that is 1587
    // - 1291.25 - 88.2 - 17.5 = 190.05.
    float runicHeight = okayBtn.y - runicImgRect.rect.yMax - (imgWidth * 0.7f) - (smallPadding / 2);

    runicTextRect = new LTRect(backgroundRect.x,
                                runicImgRect.rect.yMax,
                                backgroundRect.width,
                                runicHeight);

    // This local Rect shadows the field of the same name. Below, the unqualified name means this
    // local row and this.runicAwardRect means the boxed LTRect. In the example the row spans y
    // 1481.3 to 1569.5, ending 17.5 above the button.
    var runicAwardRect = new Rect(backgroundRect.x,
                             runicTextRect.rect.yMax,
                             backgroundRect.width,
                             imgWidth * 0.7f);

    // The box takes the middle 40% of the row and 80% of its height; in the example it is (340,
    // 1490.12, 320, 70.56).
    this.runicAwardRect = new LTRect(backgroundRect.x + (runicAwardRect.width * 0.3f),
                                runicAwardRect.y + (runicAwardRect.height * 0.1f),
                                runicAwardRect.width * 0.4f,
                                runicAwardRect.height * 0.8f);

    // The "+N" label fills the box's left 30%, after a 5% inset; in the example it runs from x 356
    // and is 96 px wide.
    runicAwardRect_text = new LTRect(this.runicAwardRect.x + (this.runicAwardRect.rect.width * 0.05f),
                                      runicAwardRect.y + (runicAwardRect.height * 0.1f),
                                      this.runicAwardRect.rect.width * 0.3f,
                                      this.runicAwardRect.height);

    // The icon is square, at 70% of the local row's height (61.74 in the example), and sits just
    // right of the "+N" label.
    runicAwardRect_img = new LTRect(runicAwardRect_text.rect.xMax + (this.runicAwardRect.width * 0.02f),
                                     runicAwardRect_text.y + (runicAwardRect.height * 0.05f),
                                     runicAwardRect.height * 0.7f,
                                     runicAwardRect.height * 0.7f);

    // The "Runic" label starts just right of the icon, and its width is the distance from the
    // icon's right edge to the box's right edge.
    runicAwardRect_text2 = new LTRect(runicAwardRect_img.rect.xMax + (this.runicAwardRect.width * 0.02f),
                                        runicAwardRect_text.y,
                                        this.runicAwardRect.rect.xMax - runicAwardRect_img.rect.xMax,
                                        this.runicAwardRect.height);

    titleStyle = new GUIStyle(GUIUtil.baseTextStyle);
    titleStyle.alignment = TextAnchor.MiddleCenter;
    titleStyle.fontSize = GUIUtil.FontSizeCalc(titleStyle,
                                               title,
                                               new Vector2(titleRect.width * 0.9f,
                                                           titleRect.height * 0.95f));
    subtitleStyle = new GUIStyle(titleStyle);
    // The subtitle font is fitted to the pickaxe string, the longest of the three captions, and is
    // reused for the ability and biome captions.
    subtitleStyle.fontSize = GUIUtil.FontSizeCalc(subtitleStyle,
                                                  pickaxeStr,
                                                  new Vector2(backgroundRect.width * 0.9f,
                                                              imgHeight * 0.65f));
    runicStyle = new GUIStyle(titleStyle);
    runicStyle.alignment = TextAnchor.UpperCenter;
    // The info text is top-aligned so it starts directly under the Runic image however much of its
    // fitted rect it fills.
    runicStyle.fontSize = GUIUtil.FontSizeCalc(runicStyle,
                                              runicInfoStr,
                                              new Vector2(runicTextRect.width * 0.8f,
                                                          runicTextRect.height * 0.8f));
    // This style starts again from baseTextStyle, not titleStyle. It is fitted to "Runic" in its
    // rect, and the same size serves both award labels.
    runicAwardStyleLeft = new GUIStyle(GUIUtil.baseTextStyle);
    runicAwardStyleLeft.alignment = TextAnchor.MiddleRight;
    runicAwardStyleLeft.fontSize = GUIUtil.FontSizeCalc(runicAwardStyleLeft,
                                                        runicStr,
                                                        new Vector2(runicAwardRect_text2.width * 0.9f,
                                                                    runicAwardRect_text2.height * 0.65f));
    // "Left" aligns right, so "+N" hugs the icon from the left side; "Right" aligns left, so
    // "Runic" starts next to it.
    runicAwardStyleRight = new GUIStyle(runicAwardStyleLeft);
    runicAwardStyleRight.alignment = TextAnchor.MiddleLeft;

    buttonStyle = new GUIStyle(titleStyle);
    buttonStyle.fontSize = GUIUtil.FontSizeCalc(buttonStyle,
                                                okayStr,
                                                new Vector2(okayBtn.width * 0.6f,
                                                            okayBtn.height * 0.5f));

    buttonTex = Resources.Load("Textures/GUI/empty_button") as Texture2D;
    pickaxeTexture = Resources.Load("Textures/GUI/PickaxeUpgradePreview") as Texture2D;
    potionTexture = Resources.Load("Textures/GUI/pBottle") as Texture2D;
    runicTexture = Resources.Load("Textures/Inventory/runic") as Texture2D;
    runicIntro = Resources.Load("Textures/GUI/runicIntro") as Texture2D;
    biomeImgs = new Texture2D[4];
    abilityImgs = new Texture2D[4];
    for (int i = 0; i < 4; i++) {
      // Indices 0 to 2 load biome5 to biome7 and index 3 loads biome8_altsmall. Abilities load
      // ability-0 to ability-2 and then ability-drill1.
      biomeImgs[i] = Resources.Load("Textures/Biome/biome" + (i == 3 ? "8_altsmall" : (i+5).ToString()))
                     as Texture2D;
      abilityImgs[i] = Resources.Load("Textures/GUI/ability-" + (i == 3 ? "drill1" : i.ToString()))
                     as Texture2D;
    }

    popupJingle = ResourceManager.AudioLabel.CheerfulPopup;

    // Every rect in the layout is listed here, including all eight icons and the four award rects.
    animationRects = new LTRect[]{backgroundRect,
                                  titleRect,
                                  dividerRect,
                                  okayBtn,
                                  pickaxeImgRect,
                                  pickaxeTextRect,
                                  abilityTextRect,
                                  biomeTextRect,
                                  potionImgRect,
                                  biomeImgRects[0],
                                  biomeImgRects[1],
                                  biomeImgRects[2],
                                  biomeImgRects[3],
                                  abilityImgRects[0],
                                  abilityImgRects[1],
                                  abilityImgRects[2],
                                  abilityImgRects[3],
                                  runicImgRect,
                                  runicTextRect,
                                  this.runicAwardRect,
                                  runicAwardRect_text,
                                  runicAwardRect_img,
                                  runicAwardRect_text2};
    // This is the same value VersionPopup uses, and slower than SpendRunicPopup's 0.25.
    animationSpeed = 0.4f;
  }

  public override void DrawView() {
    GUI.DrawTexture(backgroundRect.rect, ResourceManager.black95Pixel);
    GUI.Box(backgroundRect.rect, GUIContent.none, ResourceManager.whiteBorder80);

    GUI.Label(titleRect.rect, title, titleStyle);

    for (int i = 0; i < 4; i++) {
      GUI.DrawTexture(biomeImgRects[i].rect, biomeImgs[i]);
      GUI.DrawTexture(abilityImgRects[i].rect, abilityImgs[i]);
    }

    GUI.Label(biomeTextRect.rect, biomeStr, subtitleStyle);
    GUI.Label(abilityTextRect.rect, abilityStr, subtitleStyle);
    GUI.DrawTexture(pickaxeImgRect.rect, pickaxeTexture);
    GUI.DrawTexture(potionImgRect.rect, potionTexture);
    GUI.Label(pickaxeTextRect.rect, pickaxeStr, subtitleStyle);
    GUI.DrawTexture(dividerRect.rect, ResourceManager.white65Pixel);

    GUI.DrawTexture(runicImgRect.rect, runicIntro);
    GUI.Label(runicTextRect.rect, runicInfoStr, runicStyle);
    GUI.Box(runicAwardRect.rect, GUIContent.none, ResourceManager.whiteBorder80);
    GUI.DrawTexture(runicAwardRect_img.rect, runicTexture);
    GUI.Label(runicAwardRect_text.rect, runicAwardStr, runicAwardStyleLeft);
    GUI.Label(runicAwardRect_text2.rect, runicStr, runicAwardStyleRight);

    GUI.DrawTexture(okayBtn.rect, buttonTex);
    GUI.Label(okayBtn.rect, okayStr, buttonStyle);
    // Okay responds only after the title rect, built with alpha 0, is fully opaque, and only until
    // the close sequence has begun.
    if (titleRect.alpha == 1f &&
       !closeAnimationStarted &&
       GUI.Button(okayBtn.rect, GUIContent.none, GUIStyle.none)) {
          closeAnimationStarted = true;
          // The coroutine runs through gameLogic's StartCoroutineProxy. popUpComplete is set at
          // the end of that coroutine, not here.
          ResourceManager.gameLogic.StartCoroutineProxy(CloseAnimation());
    }
  }

  /// <summary>
  /// Twenty passes, i from 19 down to 0, each 0.1 s apart, followed by a 0.5 s hold: about 2.5 s
  /// before completion. Each pass pops one Runic icon from the award image. The label then shows
  /// the remaining count, so the first pass reads "+19" and the last reads "+0".
  /// </summary>
  private IEnumerator CloseAnimation() {
    for (int i = 19; i >= 0; i--) {
      ResourceManager.inventoryPop.TweenIntoPop(runicTexture,
                                              runicAwardRect_img.rect,
                                              0.8f,
                                              0f,
                                              LeanTweenType.easeInSine);
      runicAwardStr = "+" + i;
      if (i == 0) {
        // On the last pass the award icon's alpha is set to 0, so the box ends showing "+0" with
        // no icon.
        runicAwardRect_img.alpha = 0f;
      }
      yield return new WaitForSeconds(0.1f);
    }
    yield return new WaitForSeconds(0.5f);
    popUpComplete = true;
  }
}
