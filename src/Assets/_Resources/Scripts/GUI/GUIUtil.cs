using System;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;

public static class GUIUtil
{
    /// <summary>
    /// Note: Default GUI properties not set yet
    /// </summary>
    public static GUIStyle baseTextStyle;
    
    /// <summary>
    /// The list of font sizes used in the game, used for precaching glyphs
    /// </summary>
    public static List<int> fontSizes;
    
    private static readonly string kPrecacheFontGlyphsString;
    private static Font minecraftFont;
    private static FontStyle minecraftFontStyle = FontStyle.Normal;
    
    /// <summary>
    /// Big Number : Abreviation List
    /// </summary>
    private static string[] suffixes;

    static GUIUtil()
    {
        // these are all the glyphs in the main minecraft font
        kPrecacheFontGlyphsString = "abcdefghijklmnopqrstuvwxyzABCDEFGHIJKLMNOPQRSTUVWXYZ0123456789!@#$%^&*()-_+=~`[]{}|\\:;\"'<>,.?/ ";
        minecraftFont = (Font)Resources.Load("Fonts/minecraft", typeof(Font));
        baseTextStyle = new GUIStyle();
        baseTextStyle.font = minecraftFont;
        // For example, a screen 1280 wide gives a font size of 1280 / 640 × 34 = 68.
        baseTextStyle.fontSize = (int)(Screen.width / 640.0f * 34.0f); //font size scales to default 640px architecture, using 34px font
        baseTextStyle.normal.textColor = Color.white;
        baseTextStyle.alignment = TextAnchor.MiddleLeft;
        baseTextStyle.clipping = TextClipping.Clip;

        suffixes = new [] {String.Empty, "K",  "M",  "B",  "T",  "Qa", "Qi", "Sx", "Sp", "Oc", "No", "De", "UnD", "DuD", "TrD", "QaD", "QiD", "SeD", "SpD", "OcD", "NoD", "Vi", "UnV"};
        fontSizes = new List<int>();
    }

    /// <summary>
    /// Returns string based on a double, with abc to replace big numbers
    /// </summary>
    /// <param name="num">number to convert</param>
    /// <param name="decimals">hard limit end digits</param>
    /// <returns>string : "1.23 K"</returns>
    public static string SuffixifyDouble(double num, int decimals = 2)
    {
        // Values below 1, negatives included, return "0". The log below therefore sees only values
        // of 1 or more, and index is never negative.
        if (num < 1)
        {
            return "0";
        }

        // One suffix per factor of 1000. For example, 1234567 gives floor(6.09 / 3) = 2, which is
        // "M". Values of 1e69 or more run past the 23 suffixes and throw.
        int index = (int)Math.Floor(Math.Log10(Math.Abs(num)) / 3d);
        string suffix = suffixes[index];
        double bottomTens = Math.Pow(10, decimals);
        // For 1234567 with 2 decimals: 1234567 / 10^4 = 123.46, rounded to 123, then / 100 = 1.23,
        // giving "1.23 M".
        double truncatedNumber = Math.Round(num / Math.Pow(10, (index * 3) - decimals)) / bottomTens;
        truncatedNumber = Math.Round(truncatedNumber, decimals); //prevent intermediate rounding errors
    
        return truncatedNumber.ToString() + " " + suffix;
    }

    /// <summary>
    /// Returns string based on a float, with abc to replace big numbers, no decimals
    /// </summary>
    /// <param name="num">number to convert</param>
    /// <returns>string : "1 K 500"</returns>
    public static string SuffixifyFloat(float num)
    {
        if (num < 1)
        {
            return "0";
        }

        int index = (int)Mathf.Floor(Mathf.Log10(Mathf.Abs(num)) / 3f);
        string suffix = suffixes[index];
        float newNum = num / Mathf.Pow(10f, index * 3);

        int topHalf = (int)newNum;
        // One decimal digit is kept by truncation, not rounding. 1550 becomes 1.55, so topHalf is
        // 1 and bottomHalf is 5, giving "1.5 K".
        int bottomHalf = (int)((newNum - topHalf) * 10);

        return topHalf.ToString() + (bottomHalf > 0 ? ("." + bottomHalf) : String.Empty) + " " + suffix;
    }

    /// <summary>
    /// Returns number of digits for number, ignoring decimal part
    /// </summary>
    /// <param name="num">numbers to count</param>
    /// <returns>int : length</returns>
    public static int NumOfDigits(double num)
    {
        if (num < 1)
        {
            return 1;
        }
        // 999 gives 3 digits and 1000 gives 4.
        int numOfDigits = (int)Math.Floor(Math.Log10(num) + 1);
        return numOfDigits;
    }

    /// <summary>
    /// Shorten number with suffix, no decimals, use for large numbers
    /// </summary>
    /// <param name="num">number</param>
    /// <returns>string : "5 00DeD" or "2 43UnV"</returns>
    public static string SuffixifyBig(double num)
    {
        num = Math.Truncate(num);
        int numOfDigits = NumOfDigits(num);
        // Values of up to 15 digits print in full with group separators from the current culture.
        numOfDigits -= 15;
        
        if (numOfDigits > 0)
        {
            // Divides by 1000 enough times to leave 12–14 digits. A 16-digit value is divided once
            // and shows 13 digits with "K".
            int index = (numOfDigits / 3) + 1; //index for suffixes, and apparently how many times to divide by 1000
        
            for (int i = 0; i < index; i++)
            {
                num /= 1000.0;
            }
            return String.Format("{0:n0}", num) + " " + suffixes[index];
        }
       
        return String.Format("{0:n0}", num);
    }

    /// <summary>
    /// Sets which font sizes to precache with proxy coroutine
    /// </summary>
    /// <param name="sizes">font sizes</param>
    public static void SetupFonts(int[] sizes)
    {
        //Custom Cache Font Glyphs: http://unity3d.com/support/documentation/ScriptReference/Font.RequestCharactersInTexture.html

        if (sizes.Length < 1) return;

        // Replaces the list, so sizes already recorded by FontSizeCalc are dropped.
        fontSizes = new List<int>(sizes);

        for (int i = 0; i < fontSizes.Count; i++)
        {
            ResourceManager.gameLogic.StartCoroutineProxy(PrecacheFontGlyphs(fontSizes[i]));
        }
    }

    /// <summary>
    /// precache only the usable glyphs in the minecraft font to the gpu, for each size
    /// </summary>
    public static IEnumerator PrecacheFontGlyphs(int fontSize)
    {
        for (int i = 0; i < kPrecacheFontGlyphsString.Length; i++)
        {
            minecraftFont.RequestCharactersInTexture(kPrecacheFontGlyphsString[i].ToString(), fontSize, minecraftFontStyle);
            // Requests one glyph per frame to spread the cost across frames.
            yield return null;
        }
    }

    /// <summary>
    /// makes sure font sizes are not precached more than once
    /// </summary>
    private static void AddFontSize(int size)
    {
        if (!fontSizes.Contains(size))
        {
            fontSizes.Add(size);
        }
    }
    
    // Method to calcuate and adjust the size of fonts in GUIStyle style, per string
    public static int FontSizeCalc(GUIStyle style, string text, Vector2 box)
    {
        // The budget of 200 is shared by all three loops. If it runs out, the final size may not
        // fit the box.
        int safety = 200;
        GUIContent holder = new GUIContent(text);
        style.fontSize = 4; // 2 is smallest allowed,so we do 4
        Vector2 test = style.CalcSize(holder);
        // Grow by 2x until one axis hits edge
        while (test.x < box.x && test.y < box.y && safety > 0)
        {
            style.fontSize *= 2;
            safety--;
            test = style.CalcSize(holder);
        }

        // Shrink by 25% until both axis meet edges
        while ((test.x > box.x || test.y > box.y) && safety > 0)
        {
            // Integer division makes the step 0 below size 4, so only the safety count can end
            // this loop there.
            style.fontSize -= (style.fontSize / 4);
            safety--;
            test = style.CalcSize(holder);
        }

        // Grow by 1px until one axis hits edge
        while (test.x < box.x && test.y < box.y && safety > 0)
        {
            style.fontSize += 1;
            safety--;
            test = style.CalcSize(holder);
        }

        // Shrink by 1px to return us to pre-loop testing conditions.
        style.fontSize -= 1;

        AddFontSize(style.fontSize);
        return style.fontSize;
    }

    public static Color hexToColor(string hex)
    {
        // At least 6 hex digits must remain after stripping, or Substring throws. Exactly 8 digits
        // add alpha. Only a lowercase "0x" prefix is removed.
        hex = hex.Replace("0x", ""); //in case the string is formatted 0xFFFFFF
        hex = hex.Replace("#", ""); //in case the string is formatted #FFFFFF
        byte a = 255; //assume fully visible unless specified
        byte r = byte.Parse(hex.Substring(0, 2), NumberStyles.HexNumber);
        byte g = byte.Parse(hex.Substring(2, 2), NumberStyles.HexNumber);
        byte b = byte.Parse(hex.Substring(4, 2), NumberStyles.HexNumber);
       if (hex.Length == 8)
        {
            a = byte.Parse(hex.Substring(6, 2), NumberStyles.HexNumber);
        }
        return new Color32(r, g, b, a);
    }

    public static Texture2D colorPixel(Color color)
    {
        var result = new Texture2D(1, 1);
        result.SetPixel(0, 0, color);
        // Apply uploads the pixel to the GPU. Without it, the texture would not show the color.
        result.Apply();
        return result;
    }
}
