/*
 * Shows player statistics as a scrolling two-column list, with the title on the left and the value
 * on the right. The constructor builds a fixed-order list of StatLine rows once. Each DrawWindow
 * call then rewrites the counter rows by position and draws only the rows whose Enabled flag is
 * set. updateData recomputes the base picks-per-second and the percentage multiplier, which two
 * rows show, so it must have run for those rows to be current.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class StatisticsScrollView : GUITouchScrollView
{
  /// <summary>
  /// One list row, drawn only while Enabled is set. The numeric overloads act only on values above
  /// zero, so zero or negative input leaves Value and Enabled as they were.
  /// </summary>
  private class StatLine
  {
    public string Title;
    public string Value;
    public bool Enabled;

    public StatLine()
    {  }

    public StatLine(string titleVar, bool forceEnabled=false)
    {
      Title = titleVar;
      Value = "0";
      Enabled = forceEnabled;
    }

    public void update(double dVal)
    {
      if (dVal>0)
      {
        Value = string.Format("{0:n0}", dVal);
        // With comma grouping, 1e14 formats to 19 characters and is kept, while 1e15 gives 21
        // characters and switches to the suffixed short form.
        if (Value.Length>19)
        {
          Value = GUIUtil.SuffixifyBig(dVal);
        }
        Enabled = true;
      }
    }
    public void update(float fVal)
    {
      if (fVal>0f)
      {
        Value = string.Format("{0:n0}", fVal);
        Enabled = true;
      }
    }
    public void update(int iVal)
    {
      if (iVal>0)
      {
        Value = string.Format("{0:n0}", iVal);
        Enabled = true;
      }
    }
    /// <summary>
    /// An empty string or "0%" turns the row off. This hides the multiplier row when ppsPercent is
    /// 0 and the cooldown row when getOnFireCooldown returns empty.
    /// </summary>
    public void update(string sVal)
    {
      if (!string.IsNullOrEmpty(sVal) && sVal != "0%")
      {
        Value = sVal;
        Enabled = true;
      } else {
        Enabled = false;
      }

    }

    /// <summary>
    /// Shows the plain ToString of basePPS, and only while both the base rate and the percentage
    /// are above zero.
    /// </summary>
    public void basePPSupdate(double baseVal, int pPercent)
    {
      if (baseVal>0 && pPercent>0)
      {
        Value = baseVal.ToString();
        Enabled = true;
      }
    }

  }

  /// <summary>
  /// The title takes 58% of the row width, then a 2% gap, then 38% for the value.
  /// </summary>
  private Rect rTitleContainer, rValueContainer;
  private GUIStyle TitleText, ValueText;

  private int ppsPercent;
  private double basePPS;

  private List<StatLine> Stats;


  public StatisticsScrollView(Rect wRect, int rowHeight) : base(wRect, rowHeight)
  {
    rTitleContainer = new Rect(0,0, rowSize.x*0.58f, rowSize.y );
    rValueContainer = new Rect(rTitleContainer.xMax+rowSize.x*0.02f, 0, rowSize.x*0.38f, rowSize.y );

    TitleText = new GUIStyle(GUIUtil.baseTextStyle);
    // Font sizes scale against a 640-pixel base width, so a 1280-pixel-wide screen gives 48 for
    // titles and 44 for values.
    TitleText.fontSize = (int)(Screen.width/640f*24);
    TitleText.clipping = TextClipping.Overflow;

    ValueText = new GUIStyle(TitleText);
    ValueText.fontSize = (int)(Screen.width/640f*22);
    ValueText.alignment = TextAnchor.LowerRight;

    initData();
  }

  public override void DrawWindow()
  {
    GUI.depth = 4;

    updateStatsData();

    // Row count and scroll limit use enabled rows only, so hidden statistics leave no gaps.
    // scrollMax is negative when the rows fit inside the view.
    List<int> activeIndexs = getActiveRows(this.Stats);
    this.numRows = activeIndexs.Count;
    scrollMax = numRows*rowSize.y-listSize.y;

    Rect innerViewRect = new Rect(windowRect.x+listMargin.x,
                                  windowRect.y+listMargin.y,
                                  listSize.x,listSize.y);
    Rect innerScrollRect = new Rect( 0,0, rowSize.x, numRows*rowSize.y );

    Rect currentTitleRect = new Rect(0,0, rowSize.x, rowSize.y );
    Rect currentTitleContainerRect = new Rect(rTitleContainer);
    Rect currentValueContainerRect = new Rect(rValueContainer);

    scrollThumbEnabled = (innerScrollRect.height > listSize.y ? true : false);

    // Don't allow scrollPosition.y to be NaN
    if (float.IsNaN(scrollPosition.y))
    {
      scrollPosition.y = 0;
    }

    scrollPosition = GUI.BeginScrollView( innerViewRect,
                                                scrollPosition,
                                                innerScrollRect,
                                                GUIStyle.none,
                                                GUIStyle.none);

    // The rects move down one row height on every pass, drawn or not, so row s sits at
    // s*rowSize.y. Only rows overlapping the band from scrollPosition.y to one view height below
    // it are drawn.
    for (int s = 0; s < numRows; s++) {
      // Only draw the rows if they are visible
      if (currentTitleRect.yMax >= scrollPosition.y && currentTitleRect.yMin <= scrollPosition.y + innerViewRect.height)
      {
          GUI.Label(currentTitleContainerRect,
          Stats[activeIndexs[s]].Title,TitleText);

          GUI.Label(currentValueContainerRect,
          Stats[activeIndexs[s]].Value,ValueText );
      }

      currentTitleRect.y += rowSize.y;
      currentTitleContainerRect.y += rowSize.y;
      currentValueContainerRect.y += rowSize.y;

    }

    GUI.EndScrollView();

    // insert touch controls

    if ( scrollThumbEnabled )
    {
       DrawScrollThumb();
    }

    if ( savedScroll )
    {
        RestoreSavedScrollPosition();
    }
  }

  /// <summary>
  /// Order here must match updateStatsData: 18 fixed rows, then one row per inventory block, then
  /// the optional rows. Rows built with true show "0" at once, and the rest stay hidden until a
  /// positive value arrives.
  /// </summary>
  void initData()
  {
    Stats = new List<StatLine>();

    //Player stats

    Stats.Add( new StatLine("Current Prestige",false) );

    Stats.Add( new StatLine( "Current Picks:",true) );
    Stats.Add( new StatLine( "Lifetime Picks:", true));
    Stats.Add( new StatLine( "Lifetime True Picks:", true));
    Stats.Add( new StatLine( "Base PPS:", false));
    Stats.Add( new StatLine( "PPS Multiplier:", false));
    Stats.Add( new StatLine( "Picks Per Second (PPS):", true));

    Stats.Add( new StatLine( "Treasure Chests:", false));
    Stats.Add( new StatLine( "On Fire:", false));
    Stats.Add( new StatLine( "On Fire Cooldown:", false));
    Stats.Add( new StatLine( "Creeps Exploded:", false));
    Stats.Add( new StatLine( "Tumbleweed Smashed:", false));
    Stats.Add( new StatLine( "Starfish Harvested:", false));
    Stats.Add( new StatLine( "Guardians Destroyed:", false));
    Stats.Add( new StatLine( "Asteroids Harvested:", false));
    Stats.Add( new StatLine( "Glass Pickaxes Shattered:", false));

    Stats.Add( new StatLine( "Lifetime Blocks Broken:", true));
    Stats.Add( new StatLine( "Lifetime Total Blocks:", true));
    for (int i=0; i < Inventory.numOfBlocks; i++)
    {
          Stats.Add( new StatLine( "Lifetime "+Inventory.getShortName(i)+":"));

    }

    // Add first block play date ie '14 Jan 2010'
    StatLine t = new StatLine( "First block: ");
    t.update(GameData.firstLaunchDate.ToShortDateString());
    // This overrides the Enabled set by the date string, so the row shows only while
    // GameData.totalBlocks is above zero.
    t.Enabled = (GameData.totalBlocks>0) ? true : false ;
    Stats.Add( t );

    // Season and player ID rows are added only if present when the view is built. updateStatsData
    // never rewrites them.
    if(GameData.ACTIVE_SEASON != Struts.SpecialEvent.None)
    {
      StatLine t2 = new StatLine( "Curent Season: ");
      t2.update( Struts.GetEnumDescription(GameData.ACTIVE_SEASON) );
      t2.Enabled = true;
      Stats.Add( t2 );
    }

    if( !string.IsNullOrEmpty(GameData.playfabID) )
    {
      StatLine t3 = new StatLine( "Player ID: ");
      t3.update( GameData.playfabID );
      t3.Enabled = true;
      Stats.Add( t3 );
    }



  }


  /// <summary>
  /// Both totals are reset first so repeated calls do not accumulate. Each owned treasure adds its
  /// strength times 100, truncated, so 0.25 adds 25 and 0.125 adds 12.
  /// </summary>
  public override void updateData()
  {
    basePPS = 0;
    ppsPercent = 0;

    for(int i=0; i<GameData.ppsEquipmentLevels.Length; i++)
    {
      basePPS += PPSGear.GetPPSrateForItem((Struts.PPSEquipment)i,GameData.ppsEquipmentLevels[i]);
    }

    for (int i=0; i < GameData.biomeItems.Length; i++)
    {
      basePPS += PPSBiomeItems.GetPPSrateForItem((Struts.BiomeItem)i, GameData.biomeItems[i]);
    }

    for(int i=0; i<GameData.ppsCompanionLevels.Length; i++)
    {
      if (GameData.ppsCompanionLevels[i] > 0)
        basePPS +=  Struts.getPPSCompanionStrength((Struts.PPSCompanion)i) * GameData.ppsCompanionLevels[i];
    }

    for(int i=0; i<GameData.seasonalItemLevels.Length; i++)
    {
      if (GameData.seasonalItemLevels[i] > 0)
        basePPS +=  Struts.getSeasonalItemStrength((Struts.SeasonalItem)i) * GameData.seasonalItemLevels[i];
    }

    for(int i=0; i<GameData.chestTreasures.Length; i++)
    {
      if( GameData.chestTreasures[i] )
        ppsPercent += (int)(Struts.getTreasureStrength((Struts.ChestTreasure)i)*100);
    }
    for(int i=0; i<GameData.seasonalTreasures.Length; i++)
    {
      if( GameData.seasonalTreasures[i] )
        ppsPercent += (int)(Struts.getSeasonalTreasureStrength((Struts.SeasonalTreasure)i)*100);
    }


  }


  /// <summary>
  /// Rows are written by running index. After the fixed rows i is 18, so block row s reads the
  /// count for Inventory.static_BlockIDs[s - 18]. Inserting a row in initData without a matching
  /// line here shifts later values onto the wrong titles.
  /// </summary>
  void updateStatsData()
  {
    int i=0;
    Stats[i++].update( PrestigeController.Level );
    Stats[i++].update( GameData.currentPicks );
    Stats[i++].update( GameData.totalPicks );
    Stats[i++].update( GameData.truePicks );
    Stats[i++].basePPSupdate(basePPS,ppsPercent);
    Stats[i++].update( ppsPercent.ToString()+'%');
    Stats[i++].update( GameData.picksPS );
    Stats[i++].update( GameData.chestsOpened );
    Stats[i++].update( GameData.onFireCount );
    Stats[i++].update( getOnFireCooldown() );
    Stats[i++].update( GameData.creepersExploded );
    Stats[i++].update( GameData.tumbleweedKilled );
    Stats[i++].update( GameData.starfishKilled );
    Stats[i++].update( GameData.guardianKilled );
    Stats[i++].update( GameData.asteroidKilled );
    Stats[i++].update( GameData.glassPicksBroken );

    Stats[i++].update( GameData.totalBlocksBroken );
    Stats[i++].update( GameData.totalBlocks );
    for (int s=i; s<(Inventory.numOfBlocks+i); s++)
    {
      Stats[s].update(GameData.totalBlockInventory[Inventory.static_BlockIDs[s-i]]);
    }

  }

  /// <summary>
  /// Returns empty, which hides the row, when there has been no on-fire event or under one second
  /// remains. Only the minutes and seconds parts are shown, so 125 seconds gives "2m:05s".
  /// </summary>
  string getOnFireCooldown()
  {
    if ( GameData.onFireCount<1 || GameData.cooldownSecondsRemain<1)
    {
      return string.Empty;
    }

    TimeSpan time = TimeSpan.FromSeconds(GameData.cooldownSecondsRemain);
    string str = string.Format ("{0:0}m:{1:D2}s", time.Minutes, time.Seconds);
    return str;
  }

  /// <summary>
  /// Returns the indexes of enabled rows in list order. DrawWindow uses them for the row count and
  /// to find each drawn row's data.
  /// </summary>
  List<int> getActiveRows( List<StatLine> listVar)
  {
    List<int> tOut = new List<int>();
    for (int i=0;i<listVar.Count; i++)
    {
      if(listVar[i].Enabled) tOut.Add(i);
    }
    return tOut;
  }

} // end StatisticsScrollView
