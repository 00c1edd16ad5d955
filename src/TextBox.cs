/*
 * Animates an info panel between a small image view and a larger text view sized by an InfoTextSO,
 * and resizes a BoxCollider to match. Expanding and shrinking run as coroutines that share one
 * timer: expanding counts it up to fillTime and shrinking counts it back to zero. The factor
 * timer/fillTime both scales the image down and moves the panel size between the two states. A
 * shrink waits for any running expansion to finish, then one more second. ChangeToText switches
 * between the two states at once, with no animation.
 */
using Sirenix.OdinInspector;
using System.Collections;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class TextBox : MonoBehaviour
{
    [SerializeField] private InfoTextSO infoTextSO = default;

    [SerializeField] private RectTransform infoBox = default;
    [SerializeField] private Image infoImage = default;

    [SerializeField] private TextMeshProUGUI exampleTmpGUIs = default;

    [SerializeField] private TextMeshProUGUI textGUI = default;

    /// <summary>
    /// Captured in Awake as the panel's collapsed size and local position; every expansion starts
    /// from them and every shrink ends at them.
    /// </summary>
    Rect defultRect;
    Vector3 defultPosition;

    BoxCollider boxCollider;

    IEnumerator expand;
    IEnumerator shrink;

    [SerializeField] float fillTime = .3f;
    /// <summary>
    /// Shared progress of both animations, from 0 (collapsed) to about fillTime (expanded). It is
    /// never reset, so a new expand or shrink resumes from where the last one stopped.
    /// </summary>
    float timer;

    private void Awake()
    {
        boxCollider = GetComponent<BoxCollider>();
        defultRect = infoBox.rect;
        defultPosition = infoBox.localPosition;
    }

    private void InteractiveItem_OnOver()
    {
        StartExpand();
    }

    private void InteractiveItem_OnOut()
    {
        StartShrink();
    }

    [Button]
    public void ChangeToText()
    {
        // The image's active state decides the direction: a visible image switches to the text
        // layout, and a hidden image restores the collapsed layout.
        if (infoImage.gameObject.activeInHierarchy)
        {
            infoImage.gameObject.SetActive(false);

            textGUI.text = infoTextSO.infoText;

            infoBox.sizeDelta = infoTextSO.rect.size;
            infoBox.position = infoTextSO.rect.position;
        }
        else
        {
            infoImage.gameObject.SetActive(true);

            textGUI.text = "";

            infoBox.sizeDelta = defultRect.size;
            infoBox.localPosition = defultPosition;
        }
    }

    [Button]
    public void ExpandExample()
    {
        StartExpand();
    }

    void StartExpand()
    {
        // Stops a pending shrink so that it cannot start after this expansion and undo it.
        if (shrink != null)
        {
            StopCoroutine(shrink);
        }

        expand = IExpand();
        StartCoroutine(expand);
    }

    [Button]
    public void ShrinkExample()
    {
        StartShrink();
    }
    void StartShrink()
    {
        // Restarting cancels the earlier shrink, so at most one shrink is waiting or running at a
        // time.
        if (shrink != null)
        {
            StopCoroutine(shrink);
        }

        shrink = IShrink();
        StartCoroutine(shrink);
    }


    IEnumerator IExpand()
    {
        // sizeDelta stays the collapsed size; each frame, Expand adds the scaled difference to it.
        Vector2 sizeDelta = defultRect.size;
        textGUI.text = infoTextSO.infoText;

        // If timer has already reached fillTime, the loop is skipped and the panel jumps straight
        // to the full size.
        while (timer < fillTime)
        {
            Expand(sizeDelta);
            yield return null;
        }

        //finaly sets the size
        infoBox.sizeDelta = infoTextSO.rect.size;

        //set the colider
        boxCollider.size = infoTextSO.rect.size;
        boxCollider.center = infoTextSO.rect.size * .5f;
        // Clearing expand releases a shrink that is waiting in its WaitWhile.
        expand = null;
    }

    public void Expand(Vector2 sizeDelta)
    {
        timer += Time.deltaTime;
        // Example with fillTime 0.3: after 0.15 s the factor is 0.5, so the image is at half scale
        // and the panel is halfway between the two sizes. The factor can pass 1 on the last frame
        // because timer is not clamped; the size is then overwritten after the loop.
        float factor = 1 * (timer / fillTime);

        infoImage.transform.localScale = new Vector2(1 - factor, 1 - factor);

        sizeDelta.x = sizeDelta.x + factor * (infoTextSO.rect.size.x - defultRect.size.x);
        sizeDelta.y = sizeDelta.y + factor * (infoTextSO.rect.size.y - defultRect.size.y);

        infoBox.sizeDelta = sizeDelta;

        //set the colider
        boxCollider.size = sizeDelta;
        // Setting the center to half the size keeps the collider's corner at the local origin, so
        // the collider grows toward positive x and y.
        boxCollider.center = sizeDelta * .5f;

    }

    IEnumerator IShrink()
    {
        //wait for it expanding is done
        yield return new WaitWhile(() => expand != null);
        //wait till timer is over
        yield return new WaitForSeconds(1);

        Vector2 sizeDelta = defultRect.size;

        // The text is cleared before the shrink starts, so the panel shrinks empty.
        textGUI.text = "";

        while (timer > 0)
        {
            Shrink(sizeDelta);
            yield return null;
        }

        //finaly sets the size
        infoBox.sizeDelta = sizeDelta;

        //set the colider
        boxCollider.size = sizeDelta;
        boxCollider.center = sizeDelta * .5f;
    }

    public void Shrink(Vector2 sizeDelta)
    {
        timer -= Time.deltaTime;
        // The same mapping as Expand, run in reverse: with fillTime 0.3 and timer 0.06, the factor
        // is 0.2, the image scale is 0.8 and the panel is 20% of the way to the text size.
        float factor = 1 * (timer / fillTime);

        infoImage.transform.localScale = new Vector2(1 - factor, 1 - factor);

        sizeDelta.x = sizeDelta.x + factor * (infoTextSO.rect.size.x - defultRect.size.x);
        sizeDelta.y = sizeDelta.y + factor * (infoTextSO.rect.size.y - defultRect.size.y);

        infoBox.sizeDelta = sizeDelta;

        //set the colider
        boxCollider.size = sizeDelta;
        boxCollider.center = sizeDelta * .5f;

    }
}
