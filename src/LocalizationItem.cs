/*
 * One key/value entry that LocalizationManager adds to its dictionary.
 */
using UnityEngine;

[System.Serializable ()] 
public class LocalizationItem {

	public string key;
	public string value;
};
