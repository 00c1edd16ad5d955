/*
 * Shows a labelled progress bar: Init sets the label and empties the bar, Fill stores a ratio, and
 * Update copies both to the UI each frame.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class LoadingElement : MonoBehaviour
{
    private string text;
    public TextMeshProUGUI textElement;
    public Image fillImage;
    private float fillAmount;

    public void Init(string text)
    {
        this.text = text;
        fillImage.fillAmount = 0;
    }

    public void Fill(float fillAmount, float maxFill)
    {
        // Example: 30 of 120 stores 0.25. A maxFill of zero gives Infinity or NaN.
        this.fillAmount = fillAmount / maxFill;
    }

    private void Update()
    {
        textElement.text = text;
        fillImage.fillAmount = fillAmount;
    }
}
