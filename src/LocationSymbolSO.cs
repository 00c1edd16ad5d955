/*
 * Asset holding one sprite; teleport locations list several of these.
 */
using UnityEngine;

public class LocationSymbolSO : ScriptableObject
{
    public Sprite positiv;
}
