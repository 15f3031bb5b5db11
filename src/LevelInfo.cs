using System.Collections.Generic;

/// <summary>
/// One level of a pack file: a word per glass. Serializable so JsonUtility can fill it.
/// </summary>
[System.Serializable ()]
public class LevelInfo {
    public List<string> words;
};
