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

        preferedAngle = Vector3.SignedAngle(Vector3.forward, (transform.position - user.position).WithoutY(), Vector3.up);

    }

    private void OnEnable()
    {
        user = Camera.main.transform;
    }

    private void Update()
    {
        Debug.Log(Vector3.Dot(GetPreferedDirection(), transform.position), transform);

        Debug.DrawLine(user.position, GetPreferedDirection(), Color.blue);

        var userForward = user.forward.WithoutY().NormalizeWithLenght() * distance;
        float UserAngle = Vector3.SignedAngle(user.forward.WithoutY(), GetPreferedDirection(), Vector3.up);

        // Once the icon leaves the fovSize cone, it is clamped onto the cone edge on the same
        // side, around the user.
        if (Mathf.Abs(UserAngle) > fovSize)
        {
            if (UserAngle < 0)
            {
                transform.position = user.position.WithY(height) + userForward.Rotate(-fovSize);
            }
            else
            {
                transform.position = user.position.WithY(height) + userForward.Rotate(fovSize);
            }
        }

        // Dot of the unit directions ranges from -1 to 1: the icon in its prefered direction gets
        // scale 1 and opposite gets 0.
        transform.localScale = normalScale * ((Vector3.Dot(GetPreferedDirection(), (transform.position - user.position).WithoutY().NormalizeWithLenght()) + 1) * .5f);


        //turn icon towards user
        transform.LookAt(user);
    }

    private Vector3 GetPreferedDirection()
    {
        return Quaternion.AngleAxis(preferedAngle, Vector3.up) * Vector3.forward;
    }
}
