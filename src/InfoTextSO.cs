/*
 * Asset holding an info text and a Rect for the Info box.
 */
using UnityEngine;

public class InfoTextSO : ScriptableObject
{
    public string infoText;
    public Rect rect;
}
