/*
 * Each frame shows or hides this object's mesh to match the static tastendruck flag.
 */
using UnityEngine;

public class Test : MonoBehaviour
{
    private MeshRenderer meshRenderer;
    public static bool tastendruck;

    void Awake()
    {
        meshRenderer = GetComponent<MeshRenderer>();
    }

    void Update()
    {
        meshRenderer.enabled = tastendruck;
    }
}
