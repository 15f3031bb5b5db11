using UnityEngine;
using System.Collections;

/// <summary>
/// A dialog that fades in when shown and out when closed, as PauseDialog does; the unlock, stars
/// shop, settings and rate dialogs share it.
/// </summary>
public class FadeDialog : MonoBehaviour {

	private bool closing;
	private bool showing;
	private CanvasGroup group;

	private static float FADE_DURATION = 0.4f;

	private CanvasGroup GetCanvasGroup()
	{
		if (group == null)
		{
			group = GetComponent<CanvasGroup>();
		}
		return group;
	}

	public bool IsShown()
	{
		return gameObject.activeSelf;
	}

	public void Show()
	{
		if (showing || closing || gameObject.activeSelf)
		{
			return;
		}
		showing = true;
		GetCanvasGroup().alpha = 0f;
		gameObject.SetActive(true);
		StartCoroutine(Fade(0f, 1f));
	}

	public void Close()
	{
		MusicPlayer.Instance.PlayButtonClick ();
		if (showing || closing || !gameObject.activeSelf)
		{
			return;
		}
		closing = true;
		StartCoroutine(Fade(1f, 0f));
	}

	IEnumerator Fade(float from, float to)
	{
		float start = Time.time;
		float elapsed = 0;
		CanvasGroup group = GetCanvasGroup();
		while (elapsed < FADE_DURATION)
		{
			group.alpha = from + (to - from) * elapsed / FADE_DURATION;
			yield return new WaitForEndOfFrame();
			elapsed = Time.time - start;
		}
		group.alpha = to;
		showing = false;
		if (closing)
		{
			gameObject.SetActive(false);
			closing = false;
		}
	}
}
