using System;
using System.IO;
using UnityEngine;

[Serializable]
public class VideoFile
{
    public string videoFileName;
    public string creationDate;

    public DateTime LastChange
    {
        // An unset creationDate depends on how StringToDateTime parses it.
        get => default(DateTime).StringToDateTime(creationDate); 
        set => creationDate = creationDate.DateTimeToString(value);
    }
    public bool IsCurrent { get => FileCurrent(LastChange); }
    public static string videoPath;

    /// <summary>
    /// The file's path in the folder that downloads are written to.
    /// </summary>
    public string GetVideoPath()
    {
        return Path.Combine(VideoFileManifest.DirectoryPath, videoFileName);
    }

    /// <summary>
    /// defines that the video file is no longer in the download process and can be used.
    /// </summary>
    /// <param name="finished">
    /// default value = true
    /// </param>
    public void SetDownloadFinished(bool finished = true)
    {
        // The flag is saved as 0 or 1 under the name plus "Download", so files with the same name
        // share one flag.
        PlayerPrefs.SetInt(videoFileName + "Download", finished ? 1 : 0);

        if (finished)
        {
            string changeDateString = "";
            changeDateString = changeDateString.DateTimeToString(LastChange);

            Debug.Log("<color=yellow> lastChanged:" + changeDateString + "\n|" + videoFileName + "Version|</color>");
            // Recording the version lets FileCurrent compare it later with the manifest date.
            PlayerPrefs.SetString(videoFileName + "Version", changeDateString);
            // Saving at once keeps the flags from being lost if the app is killed.
            PlayerPrefs.Save();
        }
    }

    /// <summary>
    /// gets the current download state for this files
    /// </summary>
    public bool DownloadFinished()
    {
        int downloadState = PlayerPrefs.GetInt(videoFileName + "Download", 0);
        if (downloadState != 0)
        {
            return true;
        }

        return false;
    }

    public bool FileCurrent(DateTime changeDate)
    {
        string changeDateString = "";
        changeDateString = changeDateString.DateTimeToString(changeDate);

        // A missing key returns an empty string, so a file that was never downloaded counts as not
        // current.
        string oldChangeDateString = PlayerPrefs.GetString(videoFileName + "Version");

        Debug.Log($"<color=yellow>{videoFileName + "Version"} lastChanged:" + oldChangeDateString + " newChange:" + changeDateString + "</color>");
        Debug.Log($"<color=blue>playerprefs != changeDateString:{oldChangeDateString != changeDateString}</color>");
        if (oldChangeDateString != changeDateString)
            return false;
        return true;
    }
}
