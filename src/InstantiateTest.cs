/*
 * Adds an Inspector context-menu command that clones this GameObject as a child of itself.
 */
using UnityEngine;

public class InstantiateTest : MonoBehaviour
{
    [ContextMenu("Spawn")]
    void Spawn()
    {
        Instantiate(gameObject, transform);
    }
}
