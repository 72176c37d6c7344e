using UnityEngine;
using System.Collections;
using System.IO;
using System.Collections.Generic;
using Facebook.Unity;
using System;
using System.Threading;
using System.Diagnostics;
using System.Xml.Serialization;
using Soomla.Store;

public class GameLogic : MonoBehaviour {


	private const float SAVEINTERVAL = 31.0f;
	private const float ACHIEVEMENTINTERVAL = (5.0f * 12.0f);
    private const float ACHIEVEMENTBLOCKPICKINTERVAL = 30.0f;
    private const float CREEPER_ROLL_INTERVAL = 30.0f;
    private const double CREEPER_BASE_CHANCE = 0.11;
    private const float PASSIVE_HIT_INTERVAL_S = 0.25f;
    private const float PICKAXE_HEAT_INTERVAL = 5f;
    private const float PICKAXE_HEAT_TOUCHRATE = 2.5f;
    private const float PICKAXE_HEAT_TRUERATE = 2.0f;

    private double lastTouchPicks = 0;
    private double lastTruePicks = 0;
    private int currentHeatIteration = 0;

    private Soomla.Store.pStoreEventHandler pStoreEvents;

    private Stopwatch PPS_stopwatch = new Stopwatch();

    public string PLAYFAB_TITLE_ID = string.Empty;

    private DateTime lastResumeTime;
    private string delayedLoadRecoveryFilePath;

    private double CreepChance = CREEPER_BASE_CHANCE;

    private bool hasAppStarted = false;

    void Awake()
    {
        // Done in Awake, so frame rate and accelerometer values are set before any Start runs.
        initPlatform();
    }
		
	// Use this for initialization
	void Start () {

        hasAppStarted = true;
		lastResumeTime = UnbiasedTime.Instance.UtcNow();
        PPS_stopwatch.Start();
        Screen.sleepTimeout = SleepTimeout.NeverSleep;

		Load();
		// Recovery runs 3 s after Load, so it compares saves against the freshly loaded
		// totalPicks.
		Invoke("delayedLoadRecovery_helper", 3f);

        SoomlaInit();
        if (!Application.isEditor)
            AdsController.InitAdPlatform();

        FB.Init(OnFBInitComplete);
        PlayFabInit();
        SocialEvent.clearLocalNotifications();

        Achievements.InitPlatform();

        Invoke("VersionAndEventCheck", 8f);  //so the user isnt bothered with 2 separate popups right away.

        //InvokeRepeating que serves as updates
        InvokeRepeating("Idle_blockhit", PASSIVE_HIT_INTERVAL_S, PASSIVE_HIT_INTERVAL_S);
		InvokeRepeating("SaveRoutine",SAVEINTERVAL,SAVEINTERVAL);
		InvokeRepeating ("AchievementCheck", ACHIEVEMENTINTERVAL, ACHIEVEMENTINTERVAL);
        InvokeRepeating("AchievementPickBlock", ACHIEVEMENTBLOCKPICKINTERVAL, ACHIEVEMENTBLOCKPICKINTERVAL);
        InvokeRepeating("PickaxeHeatMontior", PICKAXE_HEAT_INTERVAL, PICKAXE_HEAT_INTERVAL);
        InvokeRepeating("CreeperRoll", CREEPER_ROLL_INTERVAL, CREEPER_ROLL_INTERVAL);

        // Captured after Load, so the first heat check only counts picks made after startup.
        lastTouchPicks = GameData.touchPicks;
        lastTruePicks = GameData.truePicks;
    }


    void Update()
    {
        //stopwatch under 2000 millisec?
        if (PPS_stopwatch.ElapsedMilliseconds < 2000)
        {
            //if stopwatch is corrupt, reset and start again
            if (PPS_stopwatch.ElapsedMilliseconds < 0){
                PPS_stopwatch.Reset();
                PPS_stopwatch.Start();
                return;
            }
            //get picksPS, add
            double deltaP = ((PPS_stopwatch.ElapsedMilliseconds / 1000.0) * GameData.picksPS);
            if (GameData.isOnFire) //every multiplier of PPS while ON FIRE.
                deltaP *= 5;
            GameData.earnPicks(deltaP);
        }

        //restart stopwatch
        PPS_stopwatch.Reset();
        // Restarted every frame, so each frame measures only its own gap and a long stall cannot
        // be paid twice.
        PPS_stopwatch.Start();
    }

	void OnApplicationQuit() 
	{
		Save (true);
        SocialEvent.publishLocalNotifications();
    }

	void OnApplicationPause(bool pauseStatus) 
	{
        //if application never got past start, ignore everything.
        //else errors will occur!
        if (!hasAppStarted)
            return;

		// Check the pauseStatus to see if we are in the foreground
		// or background
		if (pauseStatus) {
			//app is going into suspend
            Save(true);
            // Stamped on suspend so the resume branch measures the suspended duration.
            lastResumeTime = UnbiasedTime.Instance.UtcNow();
            SocialEvent.publishLocalNotifications();
		} else {
            //Resume from Suspend;  reload all UIs and reconstruct abilities
            ResourceManager.AbilityGUIController.AppResumeReloadUI();
            Achievements.InitPlatform();
            // The span is the time spent suspended, because lastResumeTime is stamped when the app
            // suspends. The threshold is 864,000,000,000 ticks of 100 ns, which is 86,400 s × 10,
            // so only a clock that went back more than 10 days counts as time travel. That case
            // reloads from disk and grants no idle gain.
            TimeSpan span = UnbiasedTime.Instance.UtcNow() - lastResumeTime;

			//Check if application time traveled back in time
			//threashold of 10 days
            if (span.Ticks < -864000000000)
            {
				GameData.timeTravelCount +=1;
				Load ();
                AppEventsLogger.LogTimeTraveler();
			}
            else
            {
                //Time Traveler Check Succeeded, Good time gap;  Process PPS gains
                GameData.HandleIdlePPSgain(lastResumeTime);
            }

            //_____________popups block back resuming_________________
            if ((span.TotalSeconds > 60))
            {
                RatePopUp();
                if (GameData.UserAchievementAuth)
                {
                    //re-authenticate when user resumes game from a long suspend (over a minute)
                    Achievements.AState = Achievements.AchievementState.NotLoaded;
                    Achievements.Authenticate();
                }
                if (FB.IsInitialized)
                    OnFBInitComplete();
                else
                    FB.Init(OnFBInitComplete);
                PlayFabInit();
                // The recovery check (7 s) runs before the version popup (10 s), matching the
                // startup order of 3 s and 8 s.
                Invoke("VersionAndEventCheck", 10f);
                Invoke("delayedLoadRecovery_helper", 7f);
            }
            SocialEvent.clearLocalNotifications();
            //________________________________________________________
		}
	}

    #region SAVE AND LOAD //****************************************
    private void Save(bool isClosing = false){
        // Nothing is written until a load has succeeded, so a failed load cannot overwrite
        // existing saves. Writes are also skipped while Load is running.
        if (!GameData.loadSucceeded)
			return;
            if (!GameData.isLoading) {
            GameData.lastSaveTime = UnbiasedTime.Instance.UtcNow();
            EncryptPrefs savePrefs = new EncryptPrefs(true);
            savePrefs.SaveToDisk();
           
            // When closing or suspending, no purge coroutine or delete thread is started.
            if (!isClosing)
                StartCoroutine(purgeOldSaves());
        }
	}

    //Delete extra save files that are numbers greater than 9
    private IEnumerator purgeOldSaves(){

        if (GameData.loadSucceeded){
            DirectoryInfo dirInfo = new DirectoryInfo(GameData.StoragePath);
            FileInfo[] fileList = dirInfo.GetFiles("pc*");
            List<string> filesToDelete = new List<string>();

            //found more than 9 saves.... 10... 11... 12... 13....
            if (fileList.Length >= 10)
            {
                //newest save at 0, oldest at list end:  10th and beyond need deletion
                Array.Sort(fileList, delegate (FileInfo f1, FileInfo f2) { return f2.LastWriteTimeUtc.CompareTo(f1.LastWriteTimeUtc); });
                // Future-dated saves sort to the front, newest first. Each one is queued for
                // deletion and shifts the keep window by one, so five non-future saves survive.
                // Example: 12 files, 2 of them future: delete indices 0, 1 and 7 to 11, keep 2 to
                // 6.
                int timeTravelOffset = 0;
                //Handles Badly Formed Time Travel Saves.
                //was just saved at the BEGINNING of the new file list
                if (fileList[0].LastWriteTimeUtc > DateTime.UtcNow)
                {
                    // The "recoveryt-" name still matches "recovery*.xml", so this copy is itself
                    // subject to the recovery pruning below.
                    string recovNam = Path.Combine(GameData.StoragePath, "recoveryt-" + DateTime.UtcNow.ToFileTimeUtc().ToString() + ".xml");
                    File.Copy(fileList[0].FullName, recovNam); //move older save into a safer spot
                    //1 save found in the future;  find more saves in the future along the list.. process those
                    foreach (FileInfo fInfo in fileList)
                    {
                        if (fInfo.LastWriteTimeUtc > DateTime.UtcNow)
                        {
                            filesToDelete.Add(fInfo.FullName);
                            timeTravelOffset++;
                        }
                        
                    }
                }
                //delete any older saves past the first 5
                for (int i = (5+timeTravelOffset); i < fileList.Length; i++)
                {
                    filesToDelete.Add(fileList[i].FullName);
                }

                //recoveries
                FileInfo[] recoveryList = dirInfo.GetFiles("recovery*.xml");
                // Recovery files are only pruned when there are also 10 or more pc saves. Once 10
                // or more exist, the newest 5 are kept.
                if (recoveryList.Length >= 10)
                {
                    Array.Sort(recoveryList, delegate (FileInfo f1, FileInfo f2) { return f2.LastWriteTimeUtc.CompareTo(f1.LastWriteTimeUtc); });
                    for (int i = 5; i < recoveryList.Length; i++)
                    {
                        filesToDelete.Add(recoveryList[i].FullName);
                    }
                }

                if (filesToDelete.Count > 0){
                    // The list is built completely before the thread starts and is not touched
                    // afterwards. The whole purge runs synchronously before the single yield.
                    Thread deleteThread = new Thread(() => backgroundDelete(files: filesToDelete));
                    deleteThread.Start();
                }
            }
		}
		yield return null;
	}

    private void backgroundDelete(List<string> files){
        foreach (string fileName in files){
            File.Delete(fileName);
        }
    }

    /// <summary>
	/// Save load fields if didn't save yet
	/// if saved read this data
	/// </summary>
	private void Load(){
        // isLoading blocks Save for the duration. The finally clears it even when the load throws.
        GameData.isLoading = true;
		string filepath;
		GameData.InitPath(out filepath);
        try {
                Struts.ErrorCode pError = Struts.ErrorCode.S_OK;
                EncryptPrefs data = EncryptPrefs.LoadFromDisk(out pError);
                // Any non-OK load result is passed on as null data instead of a partial object.
                if (pError != Struts.ErrorCode.S_OK)
                    data = null;
                GameData.LoadData(data);
		} catch (Exception) {
                string loadError = "Save File Error:\n0x808322";
                ResourceManager.PopupViewController.ShowPopup(new SimplePopup("Failure", loadError, true));
        }
        finally
        {
            GameData.isLoading = false;
        }
    }

    //Helper function for chck load delayed recovery
    private void delayedLoadRecovery_helper(){
        delayedLoadRecovery();
    }

    /// <summary>
    /// Delayed check load task:  Checks for save file time travelers..   and backup files.. (recovery files)
    /// </summary>
    public void delayedLoadRecovery(){

        bool loopBreaker = false;
        //this is ran on a low save file, so, load recoveries may work.
        if (GameData.totalPicks < 500) 
        {
            string[] fileList = System.IO.Directory.GetFiles(GameData.StoragePath, "pc*");
            if (fileList.Length > 0)
            {
                List<string> filesToDelete = new List<string>();
                KeyValuePair<string, double> bestSave = new KeyValuePair<string, double>(string.Empty, 0);
                foreach (string savefile in fileList)
                {
                    // Code -1 files are deleted; -2 (unreadable) and -3 (future-dated) files are
                    // left in place. A candidate must beat both the current totalPicks and the
                    // best so far. On a tie, the earlier file stays the candidate.
                    KeyValuePair<int, double> result = saveIsValid(savefile);
                    switch (result.Key)
                    {
                        //error entry found
                        case -1: filesToDelete.Add(savefile); break;
                        //timetraveler entry, corrupted file, forbidden access
                        case -2: break;
                        //time traveler file, just ignore it.
                        case -3: break;
                        //working save file

                        default:
                            if (result.Value > GameData.totalPicks && result.Value > bestSave.Value)
                            {
                                bestSave = new KeyValuePair<string, double>(savefile, result.Value);
                            }
                            break;
                    }
                }
                if (bestSave.Value > 0)
                {
                    //if we have a save file to display on first ever load
                    if (GameData.IsTutorialEnabled(Struts.TutorialType.General))
                        ResourceManager.mainGUI.tutorialCallback(Struts.TutorialType.General);
                    // Showing the popup skips the cloud check here. FinishLocalLoadRecovery runs
                    // it afterwards, so the cloud check runs on either path.
                    loopBreaker = true;
                    delayedLoadRecoveryFilePath = bestSave.Key;
                    ResourceManager.PopupViewController.ShowPopup(new LoadRecovPopup());
                }
                //run a background thread, to delete the currupt files
                if (filesToDelete.Count > 0)
                {
                    Thread deleteThread = new Thread(() => backgroundDelete(files: filesToDelete));
                    deleteThread.Start();
                }
            }
        }

        //if no issue was found (not the first load) or the no save files were found above
        //then we need to run another callback to check the cloud save:  This is wait segment overlayed 
        if (loopBreaker == false){
            AutoCloudCheckAndSave();
        }
    }
    //called from LoadRecovPopup response
    public void FinishLocalLoadRecovery(){
        if (!string.IsNullOrEmpty(delayedLoadRecoveryFilePath)){
            ResourceManager.PopupViewController.ShowPopup(new SimplePopup("Save Recovery", "Attempting recovery...", false));
            startActivityIndicatorWithTimeout(5); //boot up an indicator to show response program is working during recovery
            try
            {
                //ok with public time2, unsecure.. we are in the middle of loading.. and performing recovery steps..not yet saving
                //also, recovery saves have no relevance in the game, so it doesnt matter if the user changes it's timestamp
                File.SetLastWriteTimeUtc(delayedLoadRecoveryFilePath, DateTime.UtcNow);
                string recovNam = Path.Combine(GameData.StoragePath, "recovery-" + DateTime.UtcNow.ToFileTimeUtc().ToString() + ".xml");
                File.Copy(delayedLoadRecoveryFilePath, recovNam); 
                Load();
                ResourceManager.PopupViewController.ShowPopup(new SimplePopup("Recovery", "Save Data\nrecovery succeeded", false));
            }
            catch (Exception)
            {
                ResourceManager.PopupViewController.ShowPopup(new SimplePopup("Failure", "Recovery has failed.\nCorrupt Files.", true));
            }
            // The indicator is stopped right away here. The timeout coroutine will also stop it
            // after 5 seconds.
            Handheld.StopActivityIndicator();
            AppEventsLogger.LogLoadRecovery();
        }
        else
        {
            ResourceManager.PopupViewController.ShowPopup(new SimplePopup("Failure", "Recovery has failed.\nError: 0xC123B4", true));
        }
        AutoCloudCheckAndSave();
    }

        //Version 2:
        //KeyValue <ERROR CODE>

        //-1 = Fatal Save Corruption Error: <use the save>     error -1
        //-2 = Exception was thrown, cannot resolve save file   error -2
        //-3 = Time Traveler File (detected, but ignored)       error -3
        ////0 = No worries

    private KeyValuePair<int, double> saveIsValid(string path){
        FileInfo fInfo = new FileInfo(path);
        // The future-date test comes before any read, so time-traveler files are never
        // deserialized.
        if (fInfo.LastWriteTimeUtc > DateTime.UtcNow) //future date
        {
            return new KeyValuePair<int, double>(-3, 0);
        }
        XmlSerializer ser = new XmlSerializer(typeof(EncryptPrefs));
        EncryptPrefs save;
        try {
            // Load from Disk
            if (File.Exists(path) == true)
            {
                using FileStream fs = new FileStream(path, FileMode.Open);
                save = ser.Deserialize(fs) as EncryptPrefs;
                fs.Close();
            }
            else
            {
                return new KeyValuePair<int, double>(-1, 0);
            }

        }
        catch (Exception)
        {
            AppEventsLogger.LogError("LoadRecovery-Exception");
            return new KeyValuePair<int, double>(-2, 0); ;
        }
        if (EncryptPrefs.checkHash(save) == false)
            return new KeyValuePair<int, double>(-1, 0);
        // Only a file that deserializes and passes checkHash reports its totalPicks, with code 0.
        return new KeyValuePair<int, double>(0, save.totalPicks);
    }

    #endregion


    public void AutoCloudCheckAndSave() //automatic, on load, and after ads over
    {
        ResourceManager.cloudSave.RecoveryCheckAndAutoSave();
    }


    /// <summary>
    /// first time since auto cloud existed:   display the first time popup for Cloud Saving.
    /// </summary>
    /// <returns></returns>
    public IEnumerator EnableCloudSavePopupCheck()
    {
        //present this popup to make IPhones dont automatically get cloud saving...  NooB fix 02/2016
        yield return new WaitForSeconds(8f);

        //if cloud is diabled, and have not been already asked
        if (!ResourceManager.cloudSave.CloudAvailable() && GameData.CloudPopupReply == false){
            ResourceManager.PopupViewController.ShowPopup(new CloudEnablePopup());
        }
    }

  

    //Rating
    private void RatePopUp()
    {
        if (GameData.RateStatus != Struts.RatePopUp.RateDisabled) { 
            //Logic for rating popup
            if (GameData.ratePopUpDayOfYear != UnbiasedTime.Instance.UtcNow().DayOfYear)
            {
                // Shown only once biome 1 is unlocked, the player is eligible, not on fire and
                // with cooldown remaining. The stored day is compared to today's day of year.
                if (GameData.biomesUnlocked[1] && GameData.RateStatus != Struts.RatePopUp.NotYetEligible && GameData.isOnFire == false && GameData.cooldownSecondsRemain > 0)
                ResourceManager.PopupViewController.ShowPopup(new RatePopup());
            }
        }
    }

    /// <summary>
    /// Passive pick etc
    /// </summary>
    /// 
    private void Idle_blockhit()
    {
        //makes pps be hit on block
        if (GameData.ppsIdleHitDamage > 0)
            ResourceManager.BlockLevelManager.blockLevelHit(GameData.ppsIdleHitDamage,true); //true flag makes sure it isnt counted for true click dmg
    }
    public void SaveRoutine(){
        Save ();
    }

    private void PickaxeHeatMontior(){
        if (GameData.cooldownSecondsRemain > 0 && GameData.isOnFire == false){
            // Cooldown burns down by 5 s per tick. The baselines are not refreshed in this branch,
            // so the first heat check after cooldown counts every pick made during it.
            GameData.cooldownSecondsRemain -= PICKAXE_HEAT_INTERVAL;
                if (ResourceManager.onFireGUIView.onFireGUIAnimated_logic){
                    ResourceManager.onFireGUIView.onFireGUIAnimated_logic = false;
                } 
        }
        else {  //no cd check heat

            // Rates are picks per second over the 5 s interval. The thresholds mean more than 12.5
            // touch picks or more than 10 true picks per interval.
            double tpicksAvgDiff = (GameData.touchPicks - lastTouchPicks) / PICKAXE_HEAT_INTERVAL;
            double trpicksAvgDiff = (GameData.truePicks - lastTruePicks) / PICKAXE_HEAT_INTERVAL;

            if (! ResourceManager.onFireGUIView.onFireGUIAnimated_logic && GameData.onFireCount > 0 && !GameData.isOnFire) {
                ResourceManager.onFireGUIView.enableFireIndicator(); 
                ResourceManager.onFireGUIView.onFireGUIAnimated_logic = true;
                // Zeroing the rates makes the interval that lights the indicator count as a
                // descending step.
                tpicksAvgDiff = 0f;
                trpicksAvgDiff = 0f;
            }

            if (tpicksAvgDiff > PICKAXE_HEAT_TOUCHRATE || trpicksAvgDiff > PICKAXE_HEAT_TRUERATE)
            {
                //Pickaxe heat:  acending
                currentHeatIteration++;
                // From zero, the fourth qualifying interval (20 s) raises the level. Heat is never
                // raised while on fire, and the counter then keeps climbing.
                if (currentHeatIteration > 3 && GameData.isOnFire == false)
                {
                    PickaxeHeat.incrementLevel();
                    currentHeatIteration = 0;  
                }

            }
            else
            {
                //Pickaxe Level:  decending
                if (currentHeatIteration <= 1)
                {
                    // Each slow interval steps the counter down. Reaching 1 or below resets it and
                    // clears progress.
                    currentHeatIteration = 0;
                    PickaxeHeat.resetProgress(false);
                }
                else
                {
                    currentHeatIteration--;
                }
            }

            //final op: save off old temp variables
            lastTouchPicks = GameData.touchPicks;
            lastTruePicks = GameData.truePicks;
        }
    }

    private void AchievementPickBlock(){
        Achievements.EventTotalPick(GameData.totalPicks);
        Achievements.EventTruePick(GameData.truePicks);
        Achievements.AchievementEventBlock(GameData.totalBlocks);
    }


    //controller method to pass ended tasks to coorent platform
    public void AchievementCheck(){
        int numGotten = 0;
        if (GameData.UserAchievementAuth){
            //iterate to check as many RESTORED gameData achievement to trigger on Gameservices,
            //in cases where user play asynchonously in disaconnected state from GS
            for (int iter = 0; iter < GameData.achievementsEarned.Length; iter++){
                if (GameData.achievementsEarned[iter] == true && GameData.GachievementsEarned[iter] == false){
                    Achievements.CompletePendingAC(iter);
                    // At most one pending achievement is completed per call, so a backlog of n
                    // takes n calls, one every 60 s.
                    return;
                }
            }
        }
        foreach (bool ss in GameData.achievementsEarned){
            //always do this as loop condition for GameData.achievementsEarned, ignore if GameData.UserAchievementAuth
            if (ss)
                numGotten++;
        }
    }

    //outside class interfacing for CREEPER controller
    public void UpdateCreepInterval(double newCreepChance){
        CreepChance = newCreepChance;
    }
    public void ResetCreepchance(){
        CreepChance = CREEPER_BASE_CHANCE;
    }

    //manages creep showing
    private void CreeperRoll(){
        if (ResourceManager.MobController.MobIsActive() == false){
            double chance = ResourceManager.rand.NextDouble();
            // NextDouble is in [0, 1), so at the base 0.11 a mob appears on about 11% of 30 s
            // rolls. Rolls made while a mob is active are dropped, not queued.
            if (chance <= CreepChance)
                ResourceManager.MobController.ShowAnyMob();
        }

    }

    //______Miscellaneous setups____________________
    private void initPlatform()
    {
        Application.targetFrameRate = 60;   //cap FPS at 60
        Screen.sleepTimeout = SleepTimeout.NeverSleep;

        //Gyro setter to TRUE
        if (SystemInfo.supportsGyroscope)
        {
            Input.gyro.enabled = true;
        }

        float accelFilterVal = 0.1f;
        float accelImpactMinVal = 1.5f;
        //if IOS
        if ((Application.platform == RuntimePlatform.IPhonePlayer)){
            // iOS filters the accelerometer more heavily. Android uses a lower impact threshold of
            // 1.15 against the default 1.5.
            accelFilterVal = 0.3f;
        }
        //Right now this is not available to change from Android menu
        if (Application.platform == RuntimePlatform.Android)
        {
            accelFilterVal = 0.1f;
            accelImpactMinVal = 1.15f;
        }
        PickaxeGO_Controller.AccelFilterValue = accelFilterVal;
        PickaxeGO_Controller.AccelImpactMin = accelImpactMinVal;

        Handheld.SetActivityIndicatorStyle(AndroidActivityIndicatorStyle.Large);
    }
 

    private void VersionAndEventCheck()
    {
        PFVersionCheck.ExecuteCheck();
    }

    public void startActivityIndicatorWithTimeout(int seconds = 5)
    {
        Handheld.StartActivityIndicator();
        StartCoroutine(stopActivityIndicatorAfterTimeout(seconds));
    }
    IEnumerator stopActivityIndicatorAfterTimeout(int seconds = 0)
    {
        yield return new WaitForSeconds(seconds);
        this.stopActivityIndicator();
    }
    public void stopActivityIndicator()
    {
       Handheld.StopActivityIndicator(); 
    }

    public Coroutine StartCoroutineProxy(IEnumerator iterationResult)
    {
        return StartCoroutine(this.CoExe(iterationResult));
    }

    public IEnumerator CoExe(IEnumerator iterationResult)
    {
        yield return StartCoroutine(iterationResult);
    }

    public void StartCoroutineWithDelay(System.Action actionCall, float delay)
    {
        //outside agent that needs to interface with gamelogic common events, like coroutines
        //start a normal dumb timer, notify an event after passes dt, and start coroutine.
        StartCoroutine(startCoroutineWithDelayWrapper(actionCall,delay));
    }

    IEnumerator startCoroutineWithDelayWrapper(System.Action actionCall, float delay)
    {
        yield return new WaitForSeconds(delay);
        actionCall();
    }

    // SOOMLA FOR IAP
    private void SoomlaInit(){
        try {
            pStoreEvents = new Soomla.Store.pStoreEventHandler();
            SoomlaStore.Initialize(new pStoreAssets());
            // Set only when both the handler and store initialization succeed. Exceptions are
            // swallowed and leave the flag unchanged.
            GameData.IAPInitialized = true;
        }
        catch (Exception){ }
        // IAP restore occurs inside Soomla Code.
    }

    // FACEBOOK STUFF

    void OnFBInitComplete(){
        StartCoroutine(InitFacebokApp());
    }

    private IEnumerator InitFacebokApp(){
        // Activation waits 1 s after Facebook init completes.
        yield return new WaitForSeconds(1f);
        AppEventsLogger.FacebookAppActivate();
    }


    private void PlayFabInit()
    {
        PlayFab.PlayFabSettings.TitleId = PLAYFAB_TITLE_ID;
        // With an empty title ID, no PlayFab login is attempted.
        if (string.IsNullOrEmpty(PlayFab.PlayFabSettings.TitleId))
            return;

        PFAuthController.PlayFabAuth(forcedLogin: false);
    }
}
