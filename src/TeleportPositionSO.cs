using UnityEngine;

/// <summary>
/// A location to teleport to; the asset's name is the name the blackboard shows.
/// </summary>
public class TeleportPositionSO : ScriptableObject
{
    public Sprite locationImage;
    public int lableIndex;
    public LocationSymbolSO[] locationSymboles;
    public string roomName;
}
