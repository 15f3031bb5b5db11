/*
 * On Start, replaces this object's Text with the value for key, which needs the
 * LocalizationManager instance to exist.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class LocalizedText : MonoBehaviour {

	public string key;

	void Start () {
		Text text = GetComponent<Text> ();
		text.text = LocalizationManager.instance.GetLocalizedValue (key);
	}
}
