/*
 * Fades the pause panel in and out by animating its CanvasGroup alpha over FADE_DURATION seconds.
 * The showing and closing flags reject Show or Close calls while a fade runs. Show only acts on an
 * inactive panel and Close only on an active one. Leaving to the menu starts the fade and
 * immediately hands off to the GameController.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;

public class PauseDialog : MonoBehaviour {

	public GameController gameController;

	private bool closing;
	private bool showing;
	private CanvasGroup group;

    private static float FADE_DURATION = 0.4f;

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}

	/// <summary>
	/// Looked up once and cached; both fades reuse it.
	/// </summary>
	private CanvasGroup GetCanvasGroup()
	{
		if (group == null)
		{
			group = GetComponent<CanvasGroup>();
		}
		return group;
	}

	public void Close()
	{
		MusicPlayer.Instance.PlayButtonClick ();
		if (showing || closing)
		{
			return;
		}
		if (!gameObject.activeSelf)
		{
			return;
		}
		closing = true;
		StartCoroutine(FadeOut());
	}

    public bool IsShown()
    {
        return gameObject.activeSelf;
    }

	public void OnClosePressed()
	{
		Close();
	}

	/// <summary>
	/// Alpha falls linearly with elapsed time, so 0.1 s into a 0.4 s fade gives alpha 0.75. The
	/// panel is deactivated only after alpha reaches 0.
	/// </summary>
	IEnumerator FadeOut()
	{
		float start = Time.time;
		float duration = FADE_DURATION;
		float elapsed = 0;
		CanvasGroup group = GetCanvasGroup();
		while (elapsed < duration)
		{
			float progress = elapsed / duration;
			group.alpha = 1f - progress;
			yield return new WaitForEndOfFrame();
			elapsed = Time.time - start;
		}
		group.alpha = 0f;
		gameObject.SetActive(false);
		closing = false;
	}

	public void Show()
	{
		if (showing || closing)
		{
			return;
		}
		if (gameObject.activeSelf)
		{
			return;
		}
		showing = true;
		// Alpha is zeroed before activation so the panel is not drawn at full opacity on its first
		// frame.
		GetCanvasGroup().alpha = 0f;
		gameObject.SetActive(true);
		StartCoroutine(FadeIn());
	}

	IEnumerator FadeIn()
	{
		float start = Time.time;
		float duration = FADE_DURATION;
		float elapsed = 0;
		group = GetCanvasGroup();
		while (elapsed < duration)
		{
			float progress = elapsed / duration;
			group.alpha = progress;
            yield return new WaitForEndOfFrame();
			elapsed = Time.time - start;
		}
		group.alpha = 1f;
		showing = false;
	}

	public void OnResume()
	{
		Close();
	}

	public void OnMenu()
	{
		Close();
		gameController.OnWantToExitToMenu();
	}
}
