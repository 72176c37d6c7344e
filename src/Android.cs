using UnityEngine;

public static class Android
{
	// Sends the app to the background as the device's home button would
	public static void SimulateHomeButtonPress()
	{
		AndroidJavaObject activity = new AndroidJavaClass("com.unity3d.player.UnityPlayer").GetStatic<AndroidJavaObject>("currentActivity");
		activity.Call("moveTaskToBack", true);
	}
}
