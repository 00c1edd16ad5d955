/*
 * Swings each assigned image around its Z axis between -360 and 360 degrees, with each image
 * offset by one second of phase.
 */
using UnityEngine;
using UnityEngine.UI;

public class StandortIcon : MonoBehaviour
{
    public Image[] images;

    private void Update()
    {
        for (int i = 0; i < images.Length; i++)
        {
            images[i].transform.localEulerAngles = new Vector3(0, 0, Mathf.Sin(Time.time + i) * 360);
        }
    }
}
