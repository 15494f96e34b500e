/*
 * Static wrapper that turns game moments into GameAnalytics SDK calls, one method per event, so
 * callers never build event IDs themselves. Each method sends a fixed design event ID whose
 * colon-separated parts group events by game (SS, BB, CE, WOM) and then by category such as Stat,
 * Finished or Quit. Menu and advert events have their own prefixes. Each game's Started and
 * Finished methods also send a progression event, and methods taking an int pass it as the event's
 * float value. No state is kept, so the methods can be called in any order.
 */
using UnityEngine;

using GameAnalyticsSDK;

public static class GA
{
    #region Events

    /// <summary>
    /// Has no game prefix and sends no progression event, unlike the per-game Started methods
    /// below.
    /// </summary>
    public static void Game_Started()
    {
        GameAnalytics.NewDesignEvent("GameStarted");
    }

    #region Level Events

    /// <summary>
    /// Sends two events: a design event for counting, and a progression Start with "SnakeSmash" as
    /// the first level and "Started" as the second.
    /// </summary>
    public static void SnakeSmash_Started()
    {
        GameAnalytics.NewDesignEvent("SS:Started");
        GameAnalytics.NewProgressionEvent(GA_Progression.GAProgressionStatus.GAProgressionStatusStart, "SnakeSmash", "Started");
    }

    /// <summary>
    /// Records a rewarded-video event against this game only, with no value attached.
    /// </summary>
    public static void SnakeSmash_RewardedVideo()
    {
        GameAnalytics.NewDesignEvent("SS:RewardedVideo");
    }

    /// <summary>
    /// Counterpart of SnakeSmash_Started: a design event plus a progression Complete under
    /// "SnakeSmash" with "Finished" as the second level.
    /// </summary>
    public static void SnakeSmash_Finished()
    {
        GameAnalytics.NewDesignEvent("SS:Finished");
        GameAnalytics.NewProgressionEvent(GA_Progression.GAProgressionStatus.GAProgressionStatusComplete, "SnakeSmash", "Finished");
    }

    /// <summary>
    /// The int is cast to float because the design event value is a float; e.g. 95 is sent as 95.0.
    /// </summary>
    public static void SnakeSmash_Finished_TimePlayed(int timePlayed)
    {
        GameAnalytics.NewDesignEvent("SS:Finished:TimePlayed", (float)timePlayed);
    }

    /// <summary>
    /// Sends the score as the event value, cast to float in the same way.
    /// </summary>
    public static void SnakeSmash_Finished_Score(int scoreObtained)
    {
        GameAnalytics.NewDesignEvent("SS:Finished:Score", (float)scoreObtained);
    }

    /// <summary>
    /// The kill stats are split by enemy (snake, scorpion, Friend1 to Friend3) and by Static versus
    /// GravityWell, each pair with its own ID and the count as value.
    /// </summary>
    public static void SnakeSmash_Stat_KilledSnakeStatic(int totalKilled)
    {
        GameAnalytics.NewDesignEvent("SS:Stat:KilledSnakeStatic", (float)totalKilled);
    }

    public static void SnakeSmash_Stat_KilledSnakeGravityWell(int totalKilled)
    {
        GameAnalytics.NewDesignEvent("SS:Stat:KilledSnakeGravityWell", (float)totalKilled);
    }

    public static void SnakeSmash_Stat_KilledScorpionStatic(int totalKilled)
    {
        GameAnalytics.NewDesignEvent("SS:Stat:KilledScorpionStatic", (float)totalKilled);
    }

    public static void SnakeSmash_Stat_KilledScorpionGravityWell(int totalKilled)
    {
        GameAnalytics.NewDesignEvent("SS:Stat:KilledScorpionGravityWell", (float)totalKilled);
    }

    public static void SnakeSmash_Stat_KilledFriend1Static(int totalKilled)
    {
        GameAnalytics.NewDesignEvent("SS:Stat:KilledFriend1Static", (float)totalKilled);
    }

    public static void SnakeSmash_Stat_KilledFriend1GravityWell(int totalKilled)
    {
        GameAnalytics.NewDesignEvent("SS:Stat:KilledFriend1GravityWell", (float)totalKilled);
    }

    public static void SnakeSmash_Stat_KilledFriend2Static(int totalKilled)
    {
        GameAnalytics.NewDesignEvent("SS:Stat:KilledFriend2Static", (float)totalKilled);
    }

    public static void SnakeSmash_Stat_KilledFriend2GravityWell(int totalKilled)
    {
        GameAnalytics.NewDesignEvent("SS:Stat:KilledFriend2GravityWell", (float)totalKilled);
    }

    public static void SnakeSmash_Stat_KilledFriend3Static(int totalKilled)
    {
        GameAnalytics.NewDesignEvent("SS:Stat:KilledFriend3Static", (float)totalKilled);
    }

    public static void SnakeSmash_Stat_KilledFriend3GravityWell(int totalKilled)
    {
        GameAnalytics.NewDesignEvent("SS:Stat:KilledFriend3GravityWell", (float)totalKilled);
    }
    
    /// <summary>
    /// Quit IDs are shortened to Scrn and Btn and carry no value; a second pair covers the
    /// end-level screen.
    /// </summary>
    public static void SnakeSmash_Quit_PauseScreen_HomeButton()
    {
        GameAnalytics.NewDesignEvent("SS:Quit:PauseScrn:HomeBtn");
    }

	public static void SnakeSmash_Quit_PauseScreen_RestartButton()
    {
        GameAnalytics.NewDesignEvent("SS:Quit:PauseScrn:RestartBtn");
    }

    public static void SnakeSmash_Quit_EndLevelScreen_HomeButton()
    {
        GameAnalytics.NewDesignEvent("SS:Quit:EndLevelScrn:HomeBtn");
    }

	public static void SnakeSmash_Quit_EndLevelScreen_RestartButton()
    {
        GameAnalytics.NewDesignEvent("SS:Quit:EndLevelScrn:RestartBtn");
    }

    /// <summary>
    /// Follows the same Started/Finished pattern as SnakeSmash, under the BB prefix and
    /// "BungeeBlast" as the progression name.
    /// </summary>
    public static void BungeeBlast_Started()
    {
        GameAnalytics.NewDesignEvent("BB:Started");
        GameAnalytics.NewProgressionEvent(GA_Progression.GAProgressionStatus.GAProgressionStatusStart, "BungeeBlast", "Started");
    }

    public static void BungeeBlast_RewardedVideo()
    {
        GameAnalytics.NewDesignEvent("BB:RewardedVideo");
    }

    public static void BungeeBlast_Finished()
    {
        GameAnalytics.NewDesignEvent("BB:Finished");
        GameAnalytics.NewProgressionEvent(GA_Progression.GAProgressionStatus.GAProgressionStatusComplete, "BungeeBlast", "Finished");
    }

    public static void BungeeBlast_Finished_TimePlayed(int timePlayed)
    {
        GameAnalytics.NewDesignEvent("BB:Finished:TimePlayed", (float)timePlayed);
    }

    public static void BungeeBlast_Finished_Score(int scoreObtained)
    {
        GameAnalytics.NewDesignEvent("BB:Finished:Score", (float)scoreObtained);
    }

    /// <summary>
    /// Hits, misses and shots are separate IDs, each carrying its count as value, so they can be
    /// totalled independently.
    /// </summary>
    public static void BungeeBlast_Stat_WoodenCagesHit(int woodenCagesHit)
    {
        GameAnalytics.NewDesignEvent("BB:Stat:WoodenCagesHit", (float)woodenCagesHit);
    }

    /// <summary>
    /// The event ID reads GoldCagesHit rather than GoldenCagesHit, so reports list it under that
    /// name.
    /// </summary>
    public static void BungeeBlast_Stat_GoldenCagesHit(int goldenCagesHit)
    {
        GameAnalytics.NewDesignEvent("BB:Stat:GoldCagesHit", (float)goldenCagesHit);
    }

    public static void BungeeBlast_Stat_MissedCages(int cagesMissed)
    {
        GameAnalytics.NewDesignEvent("BB:Stat:MissedCages", (float)cagesMissed);
    }

    public static void BungeeBlast_Stat_TotalShotsFired(int totalShotsFired)
    {
        GameAnalytics.NewDesignEvent("BB:Stat:TotalShotsFired", (float)totalShotsFired);
    }

    /// <summary>
    /// These Quit events carry the game prefix, unlike the generic PauseScreen and EndLevelScreen
    /// button events further down.
    /// </summary>
    public static void BungeeBlast_Quit_PauseScreen_HomeButton()
    {
        GameAnalytics.NewDesignEvent("BB:Quit:PauseScrn:HomeBtn");
    }

	public static void BungeeBlast_Quit_PauseScreen_RestartButton()
    {
        GameAnalytics.NewDesignEvent("BB:Quit:PauseScrn:RestartBtn");
    }

    public static void BungeeBlast_Quit_EndLevelScreen_HomeButton()
    {
        GameAnalytics.NewDesignEvent("BB:Quit:EndLevelScrn:HomeBtn");
    }

	public static void BungeeBlast_Quit_EndLevelScreen_RestartButton()
    {
        GameAnalytics.NewDesignEvent("BB:Quit:EndLevelScrn:RestartBtn");
    }

    /// <summary>
    /// CrateEscape has the same shape, with the CE prefix and "CrateEscape" as the progression
    /// name.
    /// </summary>
    public static void CrateEscape_Started()
    {
        GameAnalytics.NewDesignEvent("CE:Started");
        GameAnalytics.NewProgressionEvent(GA_Progression.GAProgressionStatus.GAProgressionStatusStart, "CrateEscape", "Started");
    }

    public static void CrateEscape_RewardedVideo()
    {
        GameAnalytics.NewDesignEvent("CE:RewardedVideo");
    }

    public static void CrateEscape_Finished()
    {
        GameAnalytics.NewDesignEvent("CE:Finished");
        GameAnalytics.NewProgressionEvent(GA_Progression.GAProgressionStatus.GAProgressionStatusComplete, "CrateEscape", "Finished");
    }

    public static void CrateEscape_Finished_TimePlayed(int timePlayed)
    {
        GameAnalytics.NewDesignEvent("CE:Finished:TimePlayed", (float)timePlayed);
    }

    public static void CrateEscape_Finished_Score(int scoreObtained)
    {
        GameAnalytics.NewDesignEvent("CE:Finished:Score", (float)scoreObtained);
    }

    /// <summary>
    /// The big-cart, small-cart and total-dropped box counts go to three separate IDs, with the
    /// amount as value.
    /// </summary>
    public static void CrateEscape_Stat_BoxesInBigCart(int amount)
    {
        GameAnalytics.NewDesignEvent("CE:Stat:BoxesInBigCart", (float)amount);
    }

    public static void CrateEscape_Stat_BoxesInSmallCart(int amount)
    {
        GameAnalytics.NewDesignEvent("CE:Stat:BoxesInSmallCart", (float)amount);
    }

    public static void CrateEscape_Stat_TotalBoxesDropped(int amount)
    {
        GameAnalytics.NewDesignEvent("CE:Stat:TotalBoxesDropped", (float)amount);
    }

    public static void CrateEscape_Quit_PauseScreen_HomeButton()
    {
        GameAnalytics.NewDesignEvent("CE:Quit:PauseScrn:HomeBtn");
    }

	public static void CrateEscape_Quit_PauseScreen_RestartButton()
    {
        GameAnalytics.NewDesignEvent("CE:Quit:PauseScrn:RestartBtn");
    }

    public static void CrateEscape_Quit_EndLevelScreen_HomeButton()
    {
        GameAnalytics.NewDesignEvent("CE:Quit:EndLevelScrn:HomeBtn");
    }

	public static void CrateEscape_Quit_EndLevelScreen_RestartButton()
    {
        GameAnalytics.NewDesignEvent("CE:Quit:EndLevelScrn:RestartBtn");
    }
    
    /// <summary>
    /// Uses the WOM prefix in design IDs but the full "WheelOfMisfortune" name for the progression
    /// event.
    /// </summary>
    public static void WheelOfMisfortune_Started()
    {
        GameAnalytics.NewDesignEvent("WOM:Started");
        GameAnalytics.NewProgressionEvent(GA_Progression.GAProgressionStatus.GAProgressionStatusStart, "WheelOfMisfortune", "Started");
    }

    public static void WheelOfMisfortune_RewardedVideo()
    {
        GameAnalytics.NewDesignEvent("WOM:RewardedVideo");
    }

    public static void WheelOfMisfortune_Finished()
    {
        GameAnalytics.NewDesignEvent("WOM:Finished");
        GameAnalytics.NewProgressionEvent(GA_Progression.GAProgressionStatus.GAProgressionStatusComplete, "WheelOfMisfortune", "Finished");
    }

    public static void WheelOfMisfortune_Finished_TimePlayed(int timePlayed)
    {
        GameAnalytics.NewDesignEvent("WOM:Finished:TimePlayed", (float)timePlayed);
    }

    public static void WheelOfMisfortune_Finished_Score(int scoreObtained)
    {
        GameAnalytics.NewDesignEvent("WOM:Finished:Score", (float)scoreObtained);
    }

    /// <summary>
    /// The scarab stats separate ordinary collections from special ones collected and missed, each
    /// with its count as value.
    /// </summary>
    public static void WheelOfMisfortune_Stat_ScarabsCollected(int scarabsCollected)
    {
        GameAnalytics.NewDesignEvent("WOM:Stat:ScarabsCollected", (float)scarabsCollected);
    }

    public static void WheelOfMisfortune_Stat_SpecialScarabsCollected(int specialScarabsCollected)
    {
        GameAnalytics.NewDesignEvent("WOM:Stat:SpecialScarabsCollected", (float)specialScarabsCollected);
    }

    public static void WheelOfMisfortune_Stat_SpecialScarabsMissed(int specialScarabsMissed)
    {
        GameAnalytics.NewDesignEvent("WOM:Stat:SpecialScarabsMissed", (float)specialScarabsMissed);
    }

    /// <summary>
    /// Death events add a Died level to the ID and send no value, with one ID per spike side and
    /// per inner or outer flames. Counts come from how often each is sent.
    /// </summary>
    public static void WheelOfMisfortune_Stat_DiedSpikesNorth()
    {
        GameAnalytics.NewDesignEvent("WOM:Stat:Died:SpikesNorth");
    }
    
    public static void WheelOfMisfortune_Stat_DiedSpikesEast()
    {
        GameAnalytics.NewDesignEvent("WOM:Stat:Died:SpikesEast");
    }
    
    public static void WheelOfMisfortune_Stat_DiedSpikesSouth()
    {
        GameAnalytics.NewDesignEvent("WOM:Stat:Died:SpikesSouth");
    }
    
    public static void WheelOfMisfortune_Stat_DiedSpikesWest()
    {
        GameAnalytics.NewDesignEvent("WOM:Stat:Died:SpikesWest");
    }

    public static void WheelOfMisfortune_Stat_DiedFlamesInner()
    {
        GameAnalytics.NewDesignEvent("WOM:Stat:Died:FlamesInner");
    }
    
    public static void WheelOfMisfortune_Stat_DiedFlamesOuter()
    {
        GameAnalytics.NewDesignEvent("WOM:Stat:Died:FlamesOuter");
    }
    
    /// <summary>
    /// Same four Quit IDs as the other games, under the WOM prefix.
    /// </summary>
    public static void WheelOfMisfortune_Quit_PauseScreen_HomeButton()
    {
        GameAnalytics.NewDesignEvent("WOM:Quit:PauseScrn:HomeBtn");
    }

    public static void WheelOfMisfortune_Quit_PauseScreen_RestartButton()
    {
        GameAnalytics.NewDesignEvent("WOM:Quit:PauseScrn:RestartBtn");
    }

    public static void WheelOfMisfortune_Quit_EndLevelScreen_HomeButton()
    {
        GameAnalytics.NewDesignEvent("WOM:Quit:EndLevelScrn:HomeBtn");
    }

    public static void WheelOfMisfortune_Quit_EndLevelScreen_RestartButton()
    {
        GameAnalytics.NewDesignEvent("WOM:Quit:EndLevelScrn:RestartBtn");
    }

    #endregion Level Events
    
    #region Menu Events
    
    #region Pause
    
    /// <summary>
    /// Menu events have no game prefix, so a press recorded here is not tied to a particular game.
    /// The per-game Quit methods above record home and restart presses with the game attached.
    /// </summary>
    public static void PauseScreen_GamePaused()
    {
        GameAnalytics.NewDesignEvent("PauseScrn:GamePaused");
    }
    
    public static void PauseScreen_GameUnpaused()
    {
        GameAnalytics.NewDesignEvent("PauseScrn:GameUnpaused");
    }
    
    /// <summary>
    /// Pause-screen buttons each get their own ID with no value.
    /// </summary>
    public static void PauseScreen_ReplayButton()
    {
        GameAnalytics.NewDesignEvent("PauseScrn:ReplayButton");
    }
    
    public static void PauseScreen_HomeButton()
    {
        GameAnalytics.NewDesignEvent("PauseScrn:HomeButton");
    }
    
    public static void PauseScreen_TutorialButton()
    {
        GameAnalytics.NewDesignEvent("PauseScrn:TutorialButton");
    }
    
    public static void PauseScreen_NoAdsButton()
    {
        GameAnalytics.NewDesignEvent("PauseScrn:NoAdsButton");
    }
    
    /// <summary>
    /// The sound toggle uses two IDs, On and Off, rather than one event with a value.
    /// </summary>
    public static void PauseScreen_SoundButtonOn()
    {
        GameAnalytics.NewDesignEvent("PauseScrn:SoundButton:On");
    }
    
    public static void PauseScreen_SoundButtonOff()
    {
        GameAnalytics.NewDesignEvent("PauseScrn:SoundButton:Off");
    }
    
    #endregion Pause Screen Events

    #region End Level

    /// <summary>
    /// Sent when the end-level screen appears, separately from any button pressed on it.
    /// </summary>
    public static void EndLevelScreen_ScreenDisplayed()
    {
        GameAnalytics.NewDesignEvent("EndLevelScrn:ScreenDisplayed");
    }
    
    public static void EndLevelScreen_ReplayButton()
    {
        GameAnalytics.NewDesignEvent("EndLevelScrn:ReplayButton");
    }
    
    public static void EndLevelScreen_HomeButton()
    {
        GameAnalytics.NewDesignEvent("EndLevelScrn:HomeButton");
    }
    
    /// <summary>
    /// Leaderboard and share presses are recorded only from the end-level screen.
    /// </summary>
    public static void EndLevelScreen_LeaderBoardsButton()
    {
        GameAnalytics.NewDesignEvent("EndLevelScrn:LeaderBoardsButton");
    }
    
    public static void EndLevelScreen_ShareButton()
    {
        GameAnalytics.NewDesignEvent("EndLevelScrn:ShareButton");
    }
    
    /// <summary>
    /// The no-ads button has one ID on the end-level screen and another on the pause screen.
    /// </summary>
    public static void EndLevelScreen_NoAdsButton()
    {
        GameAnalytics.NewDesignEvent("EndLevelScrn:NoAdsButton");
    }

    public static void EndLevelScreen_SoundButtonOn()
    {
        GameAnalytics.NewDesignEvent("EndLevelScrn:SoundButton:On");
    }
    
    public static void EndLevelScreen_SoundButtonOff()
    {
        GameAnalytics.NewDesignEvent("EndLevelScrn:SoundButton:Off");
    }
    
    #endregion End Level Events

    #endregion Menu Events
    
    #region Adverts Events

    /// <summary>
    /// Each advert format has Requested, Shown and Failed IDs, so the shown and failed counts can
    /// be compared with the requests.
    /// </summary>
    public static void Adverts_Interstitial_Requested()
    {
        GameAnalytics.NewDesignEvent("Adverts:Interstitial:Requested");
    }

    public static void Adverts_Interstitial_Shown()
    {
        GameAnalytics.NewDesignEvent("Adverts:Interstitial:Shown");
    }

    public static void Adverts_Interstitial_Failed()
    {
        GameAnalytics.NewDesignEvent("Adverts:Interstitial:Failed");
    }

    /// <summary>
    /// These advert-level IDs differ from the per-game RewardedVideo events, which carry a game
    /// prefix.
    /// </summary>
    public static void Adverts_RewardedVideo_Requested()
    {
        GameAnalytics.NewDesignEvent("Adverts:RewardedVideo:Requested");
    }

    public static void Adverts_RewardedVideo_Shown()
    {
        GameAnalytics.NewDesignEvent("Adverts:RewardedVideo:Shown");
    }

    public static void Adverts_RewardedVideo_Failed()
    {
        GameAnalytics.NewDesignEvent("Adverts:RewardedVideo:Failed");
    }

    #endregion Adverts Events

    #endregion Events
}
