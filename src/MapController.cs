/*
 * Keeps this object's facing within mapSize degrees of the camera's horizontal view direction.
 * When the camera looks further away, it turns the object back to the edge of that range. This
 * turn is skipped while the camera points steeply downward.
 */
using UnityEngine;

public class MapController : MonoBehaviour
{
    [Range(0, 360)] public float mapSize = 30;
    [SerializeField] private float speed = 1;
    public Transform camera;

    private void Awake()
    {
        if (!camera)
        {
            Debug.Log("<Color=red>Camera isnt set.</Color>", gameObject);
        }

    }

    private void Update()
    {
        if (!camera) return;

        var cameraForward = camera.forward.WithoutY().NormalizeWithLenght();

        float TransformAngle = Vector3.SignedAngle(transform.forward, cameraForward, Vector3.up);

        Debug.DrawLine(transform.position, transform.forward, Color.blue);
        Debug.DrawLine(camera.position, cameraForward, Color.green);

        // The turn is skipped while camera.forward.y is at or below -0.8, that is, while the
        // camera looks steeply down.
        if (Mathf.Abs(TransformAngle) > mapSize && camera.forward.y > -.8f)
        {
            // Example with mapSize 30: if the camera is at -50 degrees from the map's forward,
            // rotating by +30 gives a target at -20 degrees, which is exactly mapSize away from
            // the camera, on the map's side.
            if (TransformAngle < 0)
            {
                transform.LookAt(cameraForward.Rotate(mapSize));
            }
            else
            {
                transform.LookAt(cameraForward.Rotate(-mapSize));
            }
        }
    }
}
