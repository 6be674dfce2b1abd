/*
 * Opens the Android share sheet for a text message by building an ACTION_SEND intent through JNI
 * and starting it from Unity's current activity. These calls only work in an Android player.
 * ShowWeb hands a URL to Application.OpenURL.
 */
using UnityEngine;

public class AndroidSystem {
	
	public static void Share(string message)
	{
		AndroidJavaClass intentObject = new AndroidJavaClass("android.content.Intent");
		AndroidJavaObject intent = new AndroidJavaObject("android.content.Intent");
		intent.Call<AndroidJavaObject>("setAction", intentObject.GetStatic<string>("ACTION_SEND"));
		intent.Call<AndroidJavaObject>("putExtra", intentObject.GetStatic<AndroidJavaObject>("EXTRA_TEXT"), message);
		intent.Call<AndroidJavaObject>("setType", "text/plain");
		AndroidJavaClass unity = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
		AndroidJavaObject currentActivity = unity.GetStatic<AndroidJavaObject>("currentActivity");
		currentActivity.Call("startActivity", intent);
	}
	
	public static void ShowWeb(string url)
	{
		Application.OpenURL (url);
	}
}
