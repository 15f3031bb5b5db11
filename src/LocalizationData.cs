/*
 * The JSON root parsed by JsonUtility: an array of key/value items.
 */
using UnityEngine;

[System.Serializable ()] 
public class LocalizationData {

	public LocalizationItem[] items;
};
