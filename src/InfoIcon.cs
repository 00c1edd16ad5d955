using UnityEngine;

public class InfoIcon : MonoBehaviour
{
    [SerializeField, Range(0, 360)] private float fovSize = 30;
    [SerializeField] private Transform user = default;

    private Vector3 normalScale;
    private float preferedAngle;
    private float distance;
    private float height;


    private void Awake()
    {
        // Needs an object named "User" in the scene; OnEnable then replaces it with the main
        // camera.
        user = GameObject.Find("User").transform;

        distance = Vector3.Distance(transform.position, user.position);

        height = transform.position.y;
        normalScale = transform.localScale;

        // The angle comes from the icon's position relative to the world origin, not relative to
        // the user.
        preferedAngle = Vector3.SignedAngle(Vector3.forward, transform.position.WithoutY(), Vector3.up);

    }

    private void OnEnable()
    {
        user = Camera.main.transform;
    }

    private void Update()
    {
        Debug.Log(Vector3.Dot(GetPreferedDirection(), transform.position), transform);

        Debug.DrawLine(user.position, GetPreferedDirection(), Color.blue);

        // Setting y to the user's height before normalizing tilts the vector, so its flat length
        // is under distance.
        var userForward = user.forward.WithY(user.position.y).NormalizeWithLenght() * distance;
        float UserAngle = Vector3.SignedAngle(user.forward.WithoutY(), GetPreferedDirection(), Vector3.up);

        // Once the icon leaves the fovSize cone, it is clamped onto the cone edge on the same
        // side.
        if (Mathf.Abs(UserAngle) > fovSize)
        {
            if (UserAngle < 0)
            {
                transform.position = new Vector3(userForward.Rotate(-fovSize).x, height, userForward.Rotate(-fovSize).z);
            }
            else
            {
                transform.position = new Vector3(userForward.Rotate(fovSize).x, height, userForward.Rotate(fovSize).z);
            }
        }

        // Dot ranges from -1 to 1 for a unit vector; with a position of length 1, facing straight
        // gives scale 1 and opposite gives 0.
        transform.localScale = normalScale * ((Vector3.Dot(GetPreferedDirection(), transform.position) + 1) * .5f);


        //turn icon towards user
        transform.LookAt(user);
    }

    private Vector3 GetPreferedDirection()
    {
        return Quaternion.AngleAxis(preferedAngle, Vector3.up) * Vector3.forward;
    }
}
