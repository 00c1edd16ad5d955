/*
 * Defers a scene load: SwitchLevel queues the load on a private event and closes the eye
 * animation, and Beginning later fires that event.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.Events;

public class EyeController : MonoBehaviour
{
	private UnityEvent LevelSwitch = new UnityEvent();
	private Animator animator;
	private bool beginning;

    void Awake()
	{
		animator = GetComponent<Animator>();
    }

	public void SwitchLevel(string levelName)
	{
		LevelSwitch.AddListener(delegate { SceneManager.LoadScene(levelName); });
		animator.SetBool("EyeOpen", false);
	}

	public void Beginning()
	{
		LevelSwitch?.Invoke();
	}
}
