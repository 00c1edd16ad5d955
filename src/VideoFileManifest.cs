/*
 * Holds the list of downloadable video files and a manifest version number, and publishes the most
 * recently initialized manifest through a static field. Init compares the serialized version with
 * the one stored in PlayerPrefs, raises manifestVersionWasUpdated on a mismatch and then stores
 * the new number. So the flag is raised only on the first Init after the number changes.
 */
using Sirenix.OdinInspector;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

[System.Serializable]
public class VideoFileManifest
{
	public static VideoFileManifest videoFileManifest;

	/// <summary>
	/// Folderpath for data writing from and to
	/// </summary>
	public static string DirectoryPath
	{
		get
		{
			string directoryPath = Application.persistentDataPath;
			if (!Directory.Exists(directoryPath))
			{
				Directory.CreateDirectory(directoryPath);
			}

			return directoryPath;
		}
	}

	private const string manifestVersionName = "ManifestVersion";

	public int OldManifestVersion
    {
        // Read from the ManifestVersion PlayerPrefs key; 0 when nothing has been saved.
        get => PlayerPrefs.GetInt(manifestVersionName, 0);
		set => PlayerPrefs.SetInt(manifestVersionName, value);
    }
	[SerializeField] private int manifestVersion;
	
	[ShowInInspector]
	[SerializeField] public List<VideoFile> videoFiles = new List<VideoFile>();
	public bool manifestVersionWasUpdated;
	public void Init()
	{
		if(OldManifestVersion != manifestVersion)
        {
            manifestVersionWasUpdated = true;
		}
		OldManifestVersion = manifestVersion;
		
		videoFileManifest = this;
	}
}
