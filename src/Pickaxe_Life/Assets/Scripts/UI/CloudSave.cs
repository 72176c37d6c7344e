/*
 * Moves the encrypted game save to and from Google Play Games saved games, either when the player
 * asks or silently for automatic backup and recovery. BeginCloudOp and FinishCloudOp let one
 * user-facing operation run at a time, toggling the cloud GUI state and the activity indicator.
 * Every save and load goes through OnSavedGameOpened, where the shared flag mIsSaving decides
 * whether to commit local data or read the cloud data. mIsCloudSaving marks a silent autosave so
 * its write result raises no popup. Recovery reads the automatic slot and offers to restore it
 * only when it holds more total picks than local progress; otherwise it overwrites the slot with
 * local data.
 */
using UnityEngine;
using System;
using System.Collections;
using GooglePlayGames;

public class CloudSave : MonoBehaviour
{
    /// <summary>
    /// Slot name used by the automatic retrieve and autosave paths.
    /// </summary>
    private const string cloudSavePath = "cloudSave.xml";
    private const string cloudTimestamp = "cloudStamp.txt";
    /// <summary>
    /// Slot name opened by manual uploads, which is a different slot from the automatic one.
    /// </summary>
    private const string AUTO_SAVE_NAME = "Autosave";

    public string metaText = "unknown";
    /// <summary>
    /// Cloud pick total shown for download confirmation. When it is null, DownloadConfirmPopup
    /// allows the download.
    /// </summary>
    public double? metaTotalPicks;
    public string statusGUIText = "...updating status...";
    /// <summary>
    /// Set by CheckStatus. Download refuses to run while this is false.
    /// </summary>
    public bool downloadEnabled = false;

    /// <summary>
    /// Read by OnSavedGameOpened: true means commit local data and false means read cloud data.
    /// </summary>
    bool mIsSaving;
    /// <summary>
    /// Marks an autosave so OnSavedGameWritten returns without a popup.
    /// </summary>
    bool mIsCloudSaving;
    /// <summary>
    /// Captured on the first save and then reused for the cover image of every later commit.
    /// </summary>
    Texture2D mScreenImage;

    bool cloud_operation_running = false;

    /// <summary>
    /// Only Upload sets this, so an autosave inherits whatever value the last upload left.
    /// </summary>
    bool shouldNotifyCloudSaveError;
    
    /// <summary>
    /// Returns false when an operation is already running, and callers then skip their work.
    /// </summary>
    bool BeginCloudOp()
    {
        if (!cloud_operation_running)
        {
            cloud_operation_running = true;
            mainGUI.ToggleGUIState(mainGUI.GUIState.CloudOperation, true);
            Handheld.StartActivityIndicator();
            return true;
        }
        return false;
    }
    /// <summary>
    /// Every path that called BeginCloudOp must reach this, or later operations are refused and the
    /// indicator keeps spinning.
    /// </summary>
    void FinishCloudOp()
    {
        cloud_operation_running = false;
        mainGUI.ToggleGUIState(mainGUI.GUIState.CloudOperation, false);
        Handheld.StopActivityIndicator();
    }

    public bool CloudAvailable()
    {
        return GooglePlayGames.PlayGamesPlatform.Instance.localUser.authenticated;    
    }

    /// <summary>
    /// On a successful login this runs the game's autosave check, and on failure it asks the player
    /// to log in.
    /// </summary>
    public void UserEnableCloud()
    {
        // Attempt to authenticate again
        Achievements.AuthenticateCallback((status) =>
        {
            if(status) // if we are authenticated
            {
                // check autosave
                ResourceManager.gameLogic.AutoCloudCheckAndSave();    
            }
            else
            {
                // prompt to login
                ResourceManager.PopupViewController.ShowPopup(new CloudEnablePopup());
            }
        });
    }

    public void UpdateStatus()
    {
        StartCoroutine(CheckStatus());
    }

    public void UploadPopup()
    {
        ResourceManager.PopupViewController.ShowPopup(new CloudOpPopup(true, null));
    }
    public void UploadConfirmed(bool notify = true)
    {
        StartCoroutine(Upload(notify));
    }

    /// <summary>
    /// On Android, an unauthenticated player goes through authentication without taking the
    /// operation guard. On iPhone, CheckStatus runs first and then the confirm popup is shown.
    /// </summary>
    public void DownloadPopup()
    {
        if (Application.platform == RuntimePlatform.Android)
        {
            if(!GameData.UserAchievementAuth)
            {
                Achievements.AuthenticateCallback(ShowAndroidCloudSaveFiles);
            }
            else if(BeginCloudOp())
            {
                ShowAndroidCloudSaveFiles(true);
            }
        }
        else if (Application.platform == RuntimePlatform.IPhonePlayer)
        {
            StartCoroutine(CheckStatus(() =>
            {
                DownloadConfirmPopup();
            }));
        }
    }

    public void DownloadConfirmed()
    {
        StartCoroutine(Download());
    }

    public void RecoveryCheckAndAutoSave()
    {
        StartCoroutine(RecoveryCheckAndAutoSaveBegin());
    }

    /// <summary>
    /// Does nothing unless a user is already authenticated. Both authentication steps must succeed
    /// before the automatic slot is read.
    /// </summary>
    IEnumerator RecoveryCheckAndAutoSaveBegin()
    {
        if (CloudAvailable())
        {
            GooglePlayGames.PlayGamesPlatform.Instance.Authenticate((success) =>
            {
                if (success)
                {
                    Achievements.AuthenticateCallback((status) =>
                    {
                        if (status)
                        {
                            AutoCloudRetrieveFile();
                        }
                    });
                }
                else
                {

                }
            }, true);
        }
        yield break;
    }

    /// <summary>
    /// The recovery rule: a cloud save with strictly more total picks is offered for restore. An
    /// equal, smaller or unreadable cloud save is overwritten with local data.
    /// </summary>
    void RecoveryCheckWithFile(byte[] fileBytes)
    {
        EncryptPrefs encPrefs = EncryptPrefs.CreateFromBytes(fileBytes);
        if(encPrefs != null && encPrefs.totalPicks > GameData.totalPicks)
        {
            ShowRecoveryPopup(encPrefs);
        }
        else
        {
            AutoSaveToCloud();
        }
    }
    
    public void ShowRecoveryPopup(EncryptPrefs encPrefs)
    {
        // The general tutorial is handled before the recovery popup is shown.
        if(GameData.IsTutorialEnabled(Struts.TutorialType.General))
        {
            ResourceManager.mainGUI.tutorialCallback(Struts.TutorialType.General);
        }
        ResourceManager.PopupViewController.ShowPopup(new CloudRecovPopup(encPrefs));
    }
    public void RecoverPopupConfirm(EncryptPrefs encPrefs)
    {
        if(encPrefs != null)
        {
            CloudLoadEncryptPrefs(encPrefs);
        }
        else
        {
            ResourceManager.PopupViewController.ShowPopup(new SimplePopup("Cloud Error", "Unable to load from cloud.", true));
        }
    }


    public void AutoSaveToCloud()
    {
        AutoCloudSaveFile();
    }

    /// <summary>
    /// Does not query the cloud; it only enables downloads and clears the status text. The callback
    /// runs even when the guard is already taken.
    /// </summary>
    IEnumerator CheckStatus(Action callback = null)
    {
        if (BeginCloudOp())
        {
            downloadEnabled = true;

            statusGUIText = string.Empty;

            FinishCloudOp();
        }
        if(callback != null)
        {
            callback();
        }
        yield return null;
    }

    IEnumerator Upload(bool notify)
    {
        if (BeginCloudOp())
        {
            // Serializes before authenticating, so a serialization failure never contacts the
            // service.
            byte[] saveFile = EncryptPrefs.GetSaveFileInBytes();

            if (saveFile != null)
            {
                shouldNotifyCloudSaveError = notify;
                Achievements.AuthenticateCallback((status) =>
                {
                    if(status)
                    {
                        GameData.UserAchievementAuth = true;

                        mIsSaving = true;
                        ((PlayGamesPlatform)Social.Active)
                            .SavedGame.OpenWithAutomaticConflictResolution(
                                                AUTO_SAVE_NAME, 
                                                GooglePlayGames.BasicApi.DataSource.ReadCacheOrNetwork,
                                                GooglePlayGames.BasicApi.SavedGame.ConflictResolutionStrategy.UseLongestPlaytime,
                                                OnSavedGameOpened);
                        AppEventsLogger.LogCloudUpload();
                    }
                    else
                    {
                        if(notify)
                        {
                            ResourceManager.PopupViewController.ShowPopup(new SimplePopup("Cloud Upload Error", "Serialization failure\nPlease try again", true));
                        }
                    }
                    // Releases the guard as soon as the open request is issued, while the commit
                    // result arrives later in OnSavedGameWritten.
                    FinishCloudOp();
                    UpdateStatus();
                });
                // Skips the FinishCloudOp below because the authentication callback already calls
                // it.
                yield break;
            }
            else
            {
                if(notify)
                {
                    ResourceManager.PopupViewController.ShowPopup(new SimplePopup("Cloud Upload Error", "Serialization failure\nPlease try again", true));
                }
            }
            FinishCloudOp();
            UpdateStatus();
        }
        yield return null;
    }

    void DownloadConfirmPopup()
    {
        // Allows the download when there is no cloud total or the cloud total is at least the
        // local one. For example, cloud 500 against local 600 is refused.
        if(!metaTotalPicks.HasValue  || (metaTotalPicks != null && metaTotalPicks.Value >= GameData.totalPicks ))
        {
            ResourceManager.PopupViewController.ShowPopup(new CloudOpPopup(false, metaText));
        }
        else
        {
            ResourceManager.PopupViewController.ShowPopup(new SimplePopup("Cloud Error", "Unable to load:\n\nCurrent progress is\nbetter than\ncloud progress", true));

        }
    }

    IEnumerator Download()
    {
        if (!downloadEnabled)
        {
            ResourceManager.PopupViewController.ShowPopup(new SimplePopup("Cloud Error", "No save data in Cloud", true));
            yield break;
        }
        if (BeginCloudOp())
        {
            Achievements.AuthenticateCallback((status) =>
            {
                if (status)
                {
                    GameData.UserAchievementAuth = true;

                    // Clearing this makes OnSavedGameOpened read the chosen save instead of
                    // writing over it.
                    mIsSaving = false;
                }
                ShowAndroidCloudSaveFiles(status);
            });

            yield break;
        }
        yield return null;
    }

    /// <summary>
    /// Loads only after three checks pass: the data is present, it deserializes, and it holds no
    /// fewer total picks than local progress. An equal total loads.
    /// </summary>
    void CloudLoadFromBytes(byte[] cloudData)
    {
        if(cloudData == null)
        {
            ResourceManager.PopupViewController.ShowPopup(new SimplePopup("Cloud Load Error", "Empty result\nPlease try again", true));
            return;
        }
        
        EncryptPrefs encPrefs = EncryptPrefs.CreateFromBytes(cloudData);
        if (encPrefs == null)
        {
            ResourceManager.PopupViewController.ShowPopup(new SimplePopup("Cloud Download Error", "De-Serialization failure\nPlease try again", true));
            return;
        }


        if (encPrefs.totalPicks < GameData.totalPicks)
        {
            ResourceManager.PopupViewController.ShowPopup(new SimplePopup("Cloud Error", "Unable to load:\n\nCurrent progress is\nbetter than\ncloud progress", true));
            return;
        }
        else
        {
            CloudLoadEncryptPrefs(encPrefs);
        }
    }

    void CloudLoadEncryptPrefs(EncryptPrefs encPrefs)
    {
        // LoadData is called with the flag reset, then SaveRoutine saves the loaded state locally.
        GameData.loadSucceeded = false;
        
        GameData.LoadData(encPrefs, true);
        ResourceManager.gameLogic.SaveRoutine();

        ResourceManager.PopupViewController.ShowPopup(new SimplePopup("Cloud Download", "Successfully loaded\nfrom cloud", false));
        
        AppEventsLogger.LogCloudDownload();
    }

    void ShowAndroidCloudSaveFiles(bool status = true)
    {
        if(!status)
        {
            ResourceManager.PopupViewController.ShowPopup(new SimplePopup("Cloud Error", "Please login on Google Play", false));
            FinishCloudOp();
            return;
        }
        // Shows up to five saves and lets the player delete saves but not create new ones. The
        // choice comes back later in OnSavedGameSelected.
        uint maxDisplayedSavedGames = 5;
        bool showCreateSaveUI = false;
        bool showDeleteSaveUI = true;
        var savedGameClient = GooglePlayGames.PlayGamesPlatform.Instance.SavedGame;
        savedGameClient.ShowSelectSavedGameUI("Save game progress",
            maxDisplayedSavedGames,
            showCreateSaveUI,
            showDeleteSaveUI,
            OnSavedGameSelected);

        // Frees the guard as soon as the selection UI is shown, without waiting for the player's
        // choice.
        FinishCloudOp();
    }

    public void AutoCloudRetrieveFile()
    {
        var savedGameClient = GooglePlayGames.PlayGamesPlatform.Instance.SavedGame;
        savedGameClient.OpenWithAutomaticConflictResolution(cloudSavePath,
        GooglePlayGames.BasicApi.DataSource.ReadCacheOrNetwork,
        GooglePlayGames.BasicApi.SavedGame.ConflictResolutionStrategy.UseLongestPlaytime,
        OnAutoCloudRetrieveFile);
    }
    /// <summary>
    /// If the automatic slot cannot be opened, local data is written to it instead.
    /// </summary>
    public void OnAutoCloudRetrieveFile(GooglePlayGames.BasicApi.SavedGame.SavedGameRequestStatus status,
                                  GooglePlayGames.BasicApi.SavedGame.ISavedGameMetadata game)
    {
        
        if (status == GooglePlayGames.BasicApi.SavedGame.SavedGameRequestStatus.Success)
        {
            ((PlayGamesPlatform)Social.Active).SavedGame.ReadBinaryData(game, OnAutoCloudLoadFile);
        }
        else
        {
            AutoSaveToCloud();
        }
    }
    /// <summary>
    /// A failed read does nothing here: it neither shows a popup nor autosaves.
    /// </summary>
    public void OnAutoCloudLoadFile(GooglePlayGames.BasicApi.SavedGame.SavedGameRequestStatus status, byte[] data)
    {
        if (status == GooglePlayGames.BasicApi.SavedGame.SavedGameRequestStatus.Success)
        {
            RecoveryCheckWithFile(data);
        }
        else
        {
        }
    }

    /// <summary>
    /// Setting both flags makes OnSavedGameOpened commit data and OnSavedGameWritten stay silent.
    /// </summary>
    public void AutoCloudSaveFile()
    {
        mIsSaving = true;
        mIsCloudSaving = true;
        var savedGameClient = GooglePlayGames.PlayGamesPlatform.Instance.SavedGame;
        savedGameClient.OpenWithAutomaticConflictResolution(cloudSavePath,
                GooglePlayGames.BasicApi.DataSource.ReadCacheOrNetwork,
                GooglePlayGames.BasicApi.SavedGame.ConflictResolutionStrategy.UseLongestPlaytime,
            OnSavedGameOpened);
    }

    public void OnSavedGameSelected(
        GooglePlayGames.BasicApi.SavedGame.SelectUIStatus status,
        GooglePlayGames.BasicApi.SavedGame.ISavedGameMetadata game)
    {
        if (status == GooglePlayGames.BasicApi.SavedGame.SelectUIStatus.SavedGameSelected)
        {
            // handle selected game save
            string filename = game.Filename;
            // When saving to a save with no filename, a name is made from the current time's
            // binary form. Loading uses the filename as given.
            if(mIsSaving)
            {
                if(string.IsNullOrEmpty(filename))
                {
                    filename = "save" + System.DateTime.Now.ToBinary();
                }
            }

            ((PlayGamesPlatform)Social.Active)
                .SavedGame.OpenWithAutomaticConflictResolution(
                                    filename,
                                    GooglePlayGames.BasicApi.DataSource.ReadCacheOrNetwork,
                                    GooglePlayGames.BasicApi.SavedGame.ConflictResolutionStrategy.UseLongestPlaytime,
                                    OnSavedGameOpened);
        }
        else
        {
            FinishCloudOp();
        }
    }
    /// <summary>
    /// The write branch captures a screenshot if needed, serializes, builds metadata with total
    /// play time, a timestamp description and an optional PNG cover, then commits. The read branch
    /// hands the bytes to OnSavedGameLoaded.
    /// </summary>
    public void OnSavedGameOpened(GooglePlayGames.BasicApi.SavedGame.SavedGameRequestStatus status, GooglePlayGames.BasicApi.SavedGame.ISavedGameMetadata game)
    {
        if (status == GooglePlayGames.BasicApi.SavedGame.SavedGameRequestStatus.Success)
        {
            if (mIsSaving)
            {
                if (mScreenImage == null)
                {
                    CaptureScreenshot();
                }
                // Push changed game to cloud.
                byte[] pngData = mScreenImage != null ? mScreenImage.EncodeToPNG() : null;
                byte[] saveData = EncryptPrefs.GetSaveFileInBytes();
                if(saveData == null)
                {
                    mIsSaving = mIsCloudSaving = false;
                    if(shouldNotifyCloudSaveError)
                    {
                        ResourceManager.PopupViewController.ShowPopup(new SimplePopup("Cloud Upload Error", "Serialization failure\nPlease try again", true));
                    }
                    FinishCloudOp();
                    return;
                }

                TimeSpan totalPlayTime = EncryptPrefs.GetTotalPlayTime();
                var builder = new GooglePlayGames.BasicApi.SavedGame.SavedGameMetadataUpdate.Builder()
                    .WithUpdatedPlayedTime(totalPlayTime)
                    .WithUpdatedDescription(
                        "Saved Game at " + DateTime.Now);
                if (pngData != null)
                {
                    builder = builder.WithUpdatedPngCoverImage(pngData);
                }
                else
                {

                }
                GooglePlayGames.BasicApi.SavedGame.SavedGameMetadataUpdate updatedMetadata = builder.Build();
                // Cleared before the commit, so any later open that does not set it again reads
                // instead of writes.
                mIsSaving = false;

                ((PlayGamesPlatform)Social.Active).SavedGame.CommitUpdate(
                    game,
                    updatedMetadata,
                    saveData,
                    OnSavedGameWritten);
            }
            else
            {
                ((PlayGamesPlatform)Social.Active).SavedGame.ReadBinaryData(game, OnSavedGameLoaded);
            }
        }
        else
        {
            // Both flags are cleared, and the error popup is shown once because the notify flag is
            // reset afterward.
            mIsSaving = mIsCloudSaving = false;
            if(shouldNotifyCloudSaveError)
            {
                ResourceManager.PopupViewController.ShowPopup(new SimplePopup("Cloud Error", "Error Opening Game", true));
                shouldNotifyCloudSaveError = false;
            }
            UpdateStatus();
            FinishCloudOp();
        }
    }

    public void OnSavedGameWritten(GooglePlayGames.BasicApi.SavedGame.SavedGameRequestStatus status, GooglePlayGames.BasicApi.SavedGame.ISavedGameMetadata game)
    {
        // An autosave returns here whatever the status, without a popup and without calling
        // FinishCloudOp.
        if(mIsCloudSaving)
        {
            mIsCloudSaving = false;
            return;
        }
        else if (status == GooglePlayGames.BasicApi.SavedGame.SavedGameRequestStatus.Success)
        {
            ResourceManager.PopupViewController.ShowPopup(new SimplePopup("Cloud Upload", "Successfully saved to cloud", false));
        }
        else
        {
            ResourceManager.PopupViewController.ShowPopup(new SimplePopup("Cloud Upload Error", "Error saving game", true));
        }
        
        FinishCloudOp();
    }

	public void OnSavedGameLoaded(GooglePlayGames.BasicApi.SavedGame.SavedGameRequestStatus status, byte[] data)
    {
        if (status == GooglePlayGames.BasicApi.SavedGame.SavedGameRequestStatus.Success)
        {
            CloudLoadFromBytes(data);
        }
        else
        {
            ResourceManager.PopupViewController.ShowPopup(new SimplePopup("Cloud Load Error", "Unable to read cloud save\nPlease try again", true));
        }
        // Releases the guard whether the load succeeded or failed.
        FinishCloudOp();
    }

    public void CaptureScreenshot()
    {
        // Captures a full-width band 30% of the screen tall, starting at 70% of the height. For
        // example, at 1920 pixels high it reads 576 rows starting at y = 1344.
        mScreenImage = new Texture2D(Screen.width, (int)(Screen.height * 0.3f));
        mScreenImage.ReadPixels(
            new Rect(0f, Screen.height - Screen.height * 0.3f, Screen.width, Screen.height * 0.3f),
            0, 0);
        mScreenImage.Apply();
    }
}
