/*
 * Asset holding an app's name; Program gives one to each AppButton.
 */
using UnityEngine;

public class AppInfoSO : ScriptableObject
{
    public string appName;
}
