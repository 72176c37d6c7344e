/*
 * Achievement and leaderboard requests go through authentication first, then come back to Task
 * with the same WorkerTask and achievement id. Task opens the achievements view or the leaderboard
 * view, submitting the current total picks first. In every other case it reports the given
 * achievement, if any, as complete.
 */
using UnityEngine;

public static partial class Achievements
{
    // ============================== Tasks ============================== 
    // Authenticates first (Authenticate loads and then hands the task on to Task)
    public static void View(WorkerTask wTask, AcIds? acid = null)
    {
        // Task is handed over as the continuation and is called with wTask and acid after
        // authentication.
        Authenticate(Task, wTask, acid);
    }

    public static void Task(WorkerTask? wTask, AcIds? acid)
    {
        // A null wTask falls to the default branch.
        switch (wTask)
        {
            case WorkerTask.ViewAchievements:
                ViewCallFromGUI = false;
                AppEventsLogger.LogAchievementsOpen();
                Social.ShowAchievementsUI();
                break;

            case WorkerTask.ViewLeaderboards:
                ViewCallFromGUI = false;
                // The current total is submitted before the board opens.
                submitLeaderboard(GameData.totalPicks);
                AppEventsLogger.LogLeaderboardOpen(GameData.totalPicks);
                Social.ShowLeaderboardUI();
                break;

            default: // SignIn, getAchievement or a pending report
                if (acid != null)
                {
                    ReportAchievement(acid.Value);
                }
                break;
        }
    }

    private static void ReportAchievement(AcIds acid)
    {
        // Progress 100.0 reports the achievement as complete.
        Social.ReportProgress(AcDict[acid], 100.0, result =>
        {
            if (result)
            {
                // The local flag is set only when the platform confirms the report; it is indexed
                // by the enum's numeric value.
                GameData.GachievementsEarned[(int)acid] = true;
                AppEventsLogger.LogAchievement(acid);
            }
        });
    }
}
