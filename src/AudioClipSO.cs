/*
 * Asset holding two sound clips, given to Program's fill bars.
 */
using UnityEngine;

public class AudioClipSO : ScriptableObject
{
    public AudioClip hoverClip;
    public AudioClip switchLevel;
}
