/*
 * A gaze-driven fill bar that loads a scene. Hovering restarts a coroutine that fills the image
 * over fillTime seconds and plays the hover clip. When the bar is full, it plays the switch clip
 * and asks the scene's EyeController to switch to roomName. Leaving gaze drains the bar back to
 * zero.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(AudioSource))]
public class FillImage : MonoBehaviour, IFillable
{
    public string roomName;
    private AudioSource audioSource;
    public AudioClipSO audioClips;
    public Image fillImage;
    public float fillTime = 2;
    private bool gazeOver;
    private Coroutine fillBarRoutine;
    private float timer;

	public float FillAmount
	{
		get
		{
			return fillImage.fillAmount;
		}
		set
		{
			fillImage.fillAmount = value;
		}
	}

	void Awake()
	{
		audioSource = GetComponent<AudioSource>();
	}

	void InteractiveItem_OnOut()
	{
		gazeOver = false;
	}

	void InteractiveItem_OnOver()
	{
		gazeOver = true;

		if (fillBarRoutine != null)
		{
			StopCoroutine(fillBarRoutine);
		}
		fillBarRoutine = StartCoroutine(FillBar());

		if (audioSource != null)
		{
			audioSource.clip = audioClips.hoverClip;
			audioSource.Play();
		}
	}

	IEnumerator FillBar()
	{
		float fillTime = this.fillTime;
		// Timer resumes from the current fill, so with fill 0.5 and fillTime 2 it starts at 1 and
		// only one second of gaze remains.
		timer = GetSliderValue() * fillTime;
		while (timer < fillTime && gazeOver)
		{
			timer += Time.deltaTime;
			SetSliderValue(timer / fillTime);

			if (timer >= fillTime)
			{
				BarFilled();
				StopCoroutine(fillBarRoutine);
			}

			yield return null;
		}

		// Runs after gaze leaves and drains at the same rate the bar filled.
		while (timer > 0 && !gazeOver)
		{
			timer -= Time.deltaTime;
			SetSliderValue(timer / fillTime);
			yield return null;
		}

		timer = 0;
	}

	void BarFilled()
	{
		audioSource.clip = audioClips.switchLevel;
		audioSource.Play();
		FindObjectOfType<EyeController>().SwitchLevel(roomName);
	}

    void SetSliderValue(float v)
	{
		FillAmount = v;
	}

	float GetSliderValue()
	{
		return FillAmount;
	}
}
