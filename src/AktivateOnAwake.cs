/*
 * Sets its own GameObject active when Unity calls Awake on this component.
 */
using UnityEngine;

public class AktivateOnAwake : MonoBehaviour
{
    private void Awake()
    {
        gameObject.SetActive(true);
    }
}
