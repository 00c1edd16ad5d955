/*
 * Makes the Button on the same GameObject log its press and then launch the app named by the
 * assigned AppInfoSO.
 */
using UnityEngine;
using UnityEngine.UI;

public class AppButton : MonoBehaviour
{
    [SerializeField] private AppInfoSO appInfoSO = default;
    private Button button;

    private void Awake()
    {
        // If the GameObject has no Button, GetComponent returns null and the next line throws.
        button = GetComponent<Button>();
        button.onClick.AddListener(AppButtonPress);
    }

    public void AppButtonPress()
    {
        Debug.Log("<color=green>" + gameObject.name + " was pressed." + "</color>", this);


        ApplicationManager.LoadApp(appInfoSO.appName);
    }
}
