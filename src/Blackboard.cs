/*
 * Shows a teleport position on a board: its image, name, index number and a row of symbol icons,
 * and it passes the position's room name on to a FillImage. Awake shows the position assigned in
 * the Inspector. SetNewTeleportPosition can be called again later to swap the display to another
 * position.
 */
using Sirenix.OdinInspector;
using UnityEngine;
using UnityEngine.UI;

public class Blackboard : MonoBehaviour
{
    [TabGroup("Main")]
    [Required]
    public TeleportPositionSO teleportPosition;


    [SerializeField, TabGroup("Setup"), Required] private Image locationImage = default;
    [SerializeField, TabGroup("Setup"), Required] private Text locationLable = default;
    [SerializeField, TabGroup("Setup"), Required] private Text locationLableIndex = default;
    [SerializeField, TabGroup("Setup"), Required] private Transform locationSymbols = default;
    [AssetsOnly, SerializeField, TabGroup("Setup"), Required] private GameObject locationSymbol = default;
    [SerializeField, TabGroup("Setup"), Required] private FillImage fillImage = default;

    public void SetNewTeleportPosition(TeleportPositionSO positionSO)
    {
        // The sprite is replaced only when the position has an image, so a position without one
        // keeps the previous sprite.
        if (positionSO.locationImage)
        {
            locationImage.sprite = positionSO.locationImage;
        }
        locationLable.text = positionSO.name;
        locationLableIndex.text = positionSO.lableIndex.ToString();

        // Removes the symbols from an earlier call; Destroy takes effect at the end of the frame,
        // so the old children still exist while the new ones are added.
        foreach (Transform t in locationSymbols)
        {
            Destroy(t.gameObject);
        }

        // One prefab instance is created under locationSymbols for each entry, showing that
        // entry's positiv sprite; a null array leaves the row empty.
        if (positionSO.locationSymboles != null)
        {
            for (int i = 0; i < positionSO.locationSymboles.Length; i++)
            {
                Instantiate(locationSymbol, locationSymbols).GetComponent<Image>().sprite = positionSO.locationSymboles[i].positiv;
            }
        }

        fillImage.roomName = positionSO.roomName;
    }

    private void Awake()
    {
        // teleportPosition is marked Required; if it is null, the first property access in
        // SetNewTeleportPosition throws.
        SetNewTeleportPosition(teleportPosition);
    }
}
