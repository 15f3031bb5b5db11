/*
 * Loads a language-specific, newline-separated word list from Resources as a TextAsset and builds
 * it into a list of strings. Normally LoadWordsList is polled: its first call starts an async load
 * and returns false, and it returns true once the text is stored. After that,
 * LoadDictionaryFromWordsList splits the text and sets the loaded flag. GetDictionary falls back
 * to a synchronous load when no list has been built yet.
 */
using System.Collections.Generic;
using UnityEngine;

public class Dictionary
{
    private List<string> words = null;
    private char[] alphabet = null;

    // async loading state
    private volatile bool loaded = false;
    private volatile bool loading = false;

    private ResourceRequest resourceRequest = null;
    private string dictionaryText = null;

    private string GetFilename()
    {
        // English is used for any language other than Russian or Spanish.
        string fileName = "new_en_dictionary";
        PlayerStats.Language lang = PlayerStats.GetLanguage();

        if (lang == PlayerStats.Language.RUSSIAN) {
            fileName = "new_ru_dictionary";
        } else if (lang == PlayerStats.Language.SPANISH) {
            fileName = "new_es_dictionary";
        }
        Debug.Log("Dictionary file name: " + fileName);
        return fileName;
    }

    public bool IsLoaded() {
        return this.loaded;
    }

    public bool isLoading() {
        return this.loading;
    }

    public List<string> GetDictionary() {
        if (this.words == null) {
            Debug.LogError("Dictionary: no dictionary, are we in debug mode?");
            this.LoadSyncDebug();
        }
        return this.words;
    }

    // FOR EDITOR ONLY
    public void LoadSyncDebug() {
        TextAsset dictionaryTextFile = Resources.Load(GetFilename(), typeof(TextAsset)) as TextAsset;
        dictionaryText = dictionaryTextFile.text;
        LoadDictionaryFromWordsList();
    }

    public bool LoadWordsList() {

        // Each call after the first only polls the same request, and every poll that finds it done
        // reads the text again.
        if (this.resourceRequest == null) {
            this.resourceRequest = Resources.LoadAsync(GetFilename(), typeof(TextAsset));
            return false;
        } else if (this.resourceRequest.isDone) {
            TextAsset dictionaryTextFile = this.resourceRequest.asset as TextAsset;
            dictionaryText = dictionaryTextFile.text;

            return true;
        }
        return false;
    }

    public void LoadDictionaryFromWordsList() {
        // The lock lets only one caller build the list; any later call returns early because words
        // is no longer null.
        lock (this) {

            if (this.words != null) {
                Debug.Log("already loaded");
                return;
            }
            
            if (dictionaryText == null) {
                Debug.Log("no dictionary");
                return;
            }

            this.loading = true;
            System.DateTime start = System.DateTime.Now;

            // Lines are split only on '\n', so an empty last entry from a trailing newline, or any
            // '\r', stays in the list.
            string[] allWords = dictionaryText.Split('\n');

            Debug.Log("words array length: " + allWords.Length);

            this.words = new List<string>();

            foreach (string word in allWords) {
                this.words.Add(word);
            }

            System.DateTime end = System.DateTime.Now;

            System.TimeSpan ms = end.Subtract(start);

            // loaded is set only after the whole list has been built.
            this.loaded = true;
            this.loading = false;

            Debug.Log("Loaded in " + ms.TotalMilliseconds + " ms");
        }
    }
}
