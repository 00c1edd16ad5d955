/*
 * A variant of the gaze fill bar that raises onEndfill instead of loading a scene. It coordinates
 * with every enabled instance through the shared static onOthersSelected event, which each one
 * joins in OnEnable. When a bar completes, it invokes that event, which starts EmptyBar on each
 * subscribed instance, so bars not under gaze drain to zero.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

[RequireComponent(typeof(AudioSource))]
public class FillImageEvent : MonoBehaviour, IFillable
{
	public static UnityEvent onOthersSelected = new UnityEvent();
	public UnityEvent onEndfill = new UnityEvent();
    private AudioSource audioSource;
    public AudioClipSO audioClips;
    public Image fillImage;
    public float fillTime = 2;
    private bool gazeOver;
	private Coroutine fillBarRoutine;
	private Coroutine emptyBarRoutine;
    private float timer;
	private UnityAction othersSelectedListener;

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

	void OnEnable()
	{
		// The delegate is kept in a field so OnDisable can remove exactly this listener, because a
		// fresh lambda would not match it.
		othersSelectedListener = delegate { StartCoroutine(EmptyBar()); };
		onOthersSelected.AddListener(othersSelectedListener);
	}

	void OnDisable()
	{
		onOthersSelected.RemoveListener(othersSelectedListener);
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
		timer = GetSliderValue() * fillTime;
		while (timer < fillTime && gazeOver)
		{
			timer += Time.deltaTime;
			SetSliderValue(timer / fillTime);

			if (timer >= fillTime)
			{
				BarFilled();
				onOthersSelected.Invoke();
				StopCoroutine(EmptyBar());
				StopCoroutine(fillBarRoutine);
			}

			yield return null;
		}

		while (timer > 0 && !gazeOver)
		{
			timer -= Time.deltaTime;
			SetSliderValue(timer / fillTime);
			yield return null;
		}

		timer = 0;
	}

	IEnumerator EmptyBar()
	{
		float fillTime = this.fillTime;
		// EmptyBar rebuilds timer from the displayed fill, and it shares the timer field with
		// FillBar, so both read and write the same countdown.
		timer = GetSliderValue() * fillTime;

		// Stops as soon as gaze returns and leaves the bar at its partial fill.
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
		onEndfill?.Invoke();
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
