using System.Collections;
using UnityEngine;
using UnityEngine.SceneManagement;

public class StartupManager : MonoBehaviour {

	// Waits until the localized texts are loaded, then opens the menu
	IEnumerator Start () {

		// Polls every frame until LocalizationManager has loaded a file.
		while (!LocalizationManager.instance.GetIsReady ()) {
			yield return null;
		}

		SceneManager.LoadScene ("MenuScreen");
	}
}
