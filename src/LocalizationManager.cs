/*
 * Keeps one persistent instance that loads a JSON key/value file from Resources for the player's
 * language and answers text lookups. The first Awake loads the language, and GetIsReady reports
 * once the dictionary is filled.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.SceneManagement;

public class LocalizationManager : MonoBehaviour {

	// Singleton
	public static LocalizationManager instance;

	private Dictionary<string, string> localizedText;
	private bool isReady = false;
	private string missingTextString = "Localized text not found";

	private static string LOCALIZATION_DIR = "Localization/";

	void Awake() {
		Debug.Log ("LocalizationManager: Awake");
		if (instance == null)
		{
			instance = this;
		}
		else if (instance != this)
		{
			Destroy(gameObject); 
		}

		// Checks the surviving instance, so a duplicate does not reload texts that are already
		// loaded.
		if (!instance.isReady) {
			PlayerStats.Language language = PlayerStats.GetLanguage ();
			ChangeLanguage (language);
		}

		DontDestroyOnLoad(gameObject);
	}

	public void ChangeLanguage (PlayerStats.Language language) {

		// Default is English
		string fileName = "localizedText_en.json";

		switch (language) {

		case PlayerStats.Language.ENGLISH:
			fileName = "localizedText_en";
			break;

		case PlayerStats.Language.RUSSIAN:
			fileName = "localizedText_ru";
			break;

		case PlayerStats.Language.SPANISH:
			fileName = "localizedText_es";
			break;
		}

		LoadLocalizedText (fileName);
	}

	public void LoadLocalizedText(string fileName) {

		localizedText = new Dictionary<string, string>();
		// Loads Resources/Localization/<name> as a TextAsset, with the name given without an
		// extension.
		TextAsset asset = Resources.Load (LOCALIZATION_DIR + fileName, typeof(TextAsset)) as TextAsset;
		string dataAsJson = asset.text;
		LocalizationData loadedData = JsonUtility.FromJson<LocalizationData>(dataAsJson);

		for(int i = 0; i < loadedData.items.Length; i++) {
			// Dictionary.Add throws on a repeated key, so each key may appear only once per file.
			localizedText.Add(loadedData.items[i].key, loadedData.items[i].value);
		}

		Debug.Log ("Data loaded, dictionary contains: " + localizedText.Count + " entries");
		isReady = true;
	}

	public string GetLocalizedValue(string key) {
		
		// Unknown keys return the fixed fallback text instead of failing.
		string result = missingTextString;
		if (localizedText.ContainsKey (key)) {
			result = localizedText [key];
		}

		return result;
	}

	public bool GetIsReady () {
		return isReady;
	}

	/// <summary>
	/// Clears the static reference, so the next Awake becomes the instance.
	/// </summary>
	public static void Reset() {
		if (instance != null) {
			instance = null;
		}
	}
}
