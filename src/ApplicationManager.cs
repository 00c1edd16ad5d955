/*
 * Launches another installed Android app by a package name built from an app name. If that launch
 * fails, it opens a download URL for the app's APK instead. LoadApp reaches the PackageManager
 * through the Unity player's current activity using JNI wrapper objects, and disposes of each one
 * it created.
 */
using UnityEngine;

public static class ApplicationManager
{
    public static void LoadApp(string appName)
    {
        bool isNotRunning = false;
        // Only the first character is lowercased, so an appName of "Quiz" becomes "quiz" and is
        // placed between the fixed prefix and "vr".
        string lowerAppName = appName.FirstLetterToLowerCase();
        string applicationIdentifier = "de.belnedor.ixmeria" + lowerAppName + "vr";

        Debug.Log(applicationIdentifier);
        AndroidJavaClass UnityPlayer = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
        AndroidJavaObject activity = UnityPlayer.GetStatic<AndroidJavaObject>("currentActivity");
        AndroidJavaObject packageManager = activity.Call<AndroidJavaObject>("getPackageManager");
        AndroidJavaObject launchIntent = null;

        try
        {
            // Any exception from the lookup or from startActivity sets isNotRunning, which sends
            // the user to the download URL below.
            launchIntent = packageManager.Call<AndroidJavaObject>("getLaunchIntentForPackage", applicationIdentifier);
            activity.Call("startActivity", launchIntent);
        }
        catch (System.Exception)
        {
            isNotRunning = true;
        }

        Debug.Log($"<color=orange>{isNotRunning}</color>");
        if (isNotRunning)
        {
            Application.OpenURL($"https://apps.example/IXMERIA/Apps/{appName}VR.apk");
        }

        UnityPlayer.Dispose();
        activity.Dispose();
        packageManager.Dispose();
        // launchIntent is still null if the lookup threw, so it is disposed only when it was set.
        if (launchIntent != null)
        {
            launchIntent.Dispose();
        }
    }
    /// <summary>
    /// Throws ArgumentException on null or empty input; otherwise returns a copy with only the
    /// first character passed through char.ToLower.
    /// </summary>
    public static string FirstLetterToLowerCase(this string s)
    {
        if (string.IsNullOrEmpty(s))
            throw new System.ArgumentException("There is no first letter");

        char[] a = s.ToCharArray();
        a[0] = char.ToLower(a[0]);
        return new string(a);
    }
}
