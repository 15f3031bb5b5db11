/*
 * Builds word puzzles from a text resource. Load parses each line into a letter set mapped to its
 * word list, and it must run before Generate. Generate picks a random letter set, shuffles its
 * words and tries length patterns in turn until one gives at least three answers. It then derives
 * the descending answer lengths, a shuffled letter string and a per-letter usage count, which the
 * getters return until the next Generate.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class PuzzleManager : MonoBehaviour {

    private static string PUZZLES_FILE_NAME = "puzzles_en_5";

    private static UnityEngine.Random rng = new UnityEngine.Random();

    /// <summary>
    /// Maps each letter-set key to the words that can be built from it.
    /// </summary>
    private Dictionary<string, List<string>> puzzles;

    private string currentLetterSet;

    /// <summary>
    /// Parallel to currentLetterSet: entry i is how many times letter i appears across all answers
    /// combined.
    /// </summary>
    private int[] currentLettersCount;

    private List<string> currentWordsList;

    /// <summary>
    /// Answer lengths in descending order.
    /// </summary>
    private int[] currentCapacities;

    private List<string> currentAnswers;

    public void Load()
    {
        this.puzzles = new Dictionary<string, List<string>>();

        TextAsset asset = Resources.Load(PUZZLES_FILE_NAME, typeof(TextAsset)) as TextAsset;
        string data = asset.text;
        // Each non-blank line has the form key=value, where the value's first and last characters
        // are delimiters and the rest is a comma-separated word list.
        string[] lines = data.Split('\n');
        foreach (string line in lines)
        {
            // Trim also catches a lone carriage return, so blank lines with Windows line endings
            // are skipped.
            if (line.Trim().Length == 0)
                continue;
            // A line without '=' throws on keyPair[1], and text after a second '=' is ignored.
            string[] keyPair = line.Split('=');
            string key = keyPair[0].Trim();
            string value = keyPair[1].Trim();
            // Drops the enclosing delimiters; a value shorter than two characters throws.
            value = value.Substring(1, value.Length - 2);
            string[] wordsRaw = value.Split(',');
            List<string> words = new List<string>();
            foreach (string word in wordsRaw)
            {
                words.Add(word.Trim());
            }
            // A repeated key throws, because Dictionary.Add rejects duplicates.
            this.puzzles.Add(key, words);
        }
    }

    private void ChooseRandomPuzzle()
    {
        // The integer Range excludes its upper bound, giving 0 to Count-1.
        int randomNumber = UnityEngine.Random.Range(0, this.puzzles.Count);
        Dictionary<string, List<string>>.Enumerator enumerator = this.puzzles.GetEnumerator();
        // Current is valid only after a first MoveNext, so the loop advances randomNumber+1 times;
        // randomNumber 0 selects the first entry.
        for (int i = 0; i <= randomNumber; i++)
        {
            enumerator.MoveNext();
        }
        this.currentLetterSet = enumerator.Current.Key;
        // The stored list itself, not a copy, so the shuffle in Generate reorders the dictionary's
        // list in place.
        this.currentWordsList = enumerator.Current.Value;
    }

    private List<string> FindWordWithLengths(int[] lengths)
    {
        // Works on a copy so words can be removed as they are used, keeping one word from filling
        // two slots and leaving the stored list intact.
        List<string> currentWordsListCopy = new List<string>(this.currentWordsList);
        List<string> answers = new List<string>();
        foreach (int length in lengths)
        {
            foreach (string word in currentWordsListCopy)
            {
                // Takes the first unused word of each requested length; a length with no match is
                // skipped, so the result can be shorter than the request.
                if (word.Length == length)
                {
                    answers.Add(word);
                    currentWordsListCopy.Remove(word);
                    // The break is required, because the next step of a foreach over a list
                    // removed from would throw.
                    break;
                }
            }
        }
        return answers;
    }

    public void Generate()
    {
        // Select random set of letters
        this.ChooseRandomPuzzle();

        // Shuffle words
        Shuffle(this.currentWordsList);

        // Find suitable words (game specific)
        List<string> answers = this.FindWordWithLengths(new int[] { 3, 3, 4, 5 });
        // Accepts the first pattern that yields at least three words. For example, if the
        // available words have lengths 3, 4 and 4, the first pattern gives two and the second
        // gives three. The final pattern's result is kept even if it is shorter.
        if (answers.Count < 3)
        {
            answers = this.FindWordWithLengths(new int[] { 3, 4, 4, 5 });
            if (answers.Count < 3)
            {
                answers = this.FindWordWithLengths(new int[] { 3, 4, 5, 5 });
                if (answers.Count < 3)
                {
                    answers = this.FindWordWithLengths(new int[] { 3, 4, 5 });
                    if (answers.Count < 3)
                    {
                        answers = this.FindWordWithLengths(new int[] { 3, 4, 4 });
                        if (answers.Count < 3)
                        {
                            answers = this.FindWordWithLengths(new int[] { 3, 3, 4 });
                            if (answers.Count < 3)
                            {
                                answers = this.FindWordWithLengths(new int[] { 3, 3, 3 });
                                if (answers.Count < 3)
                                {
                                    answers = this.FindWordWithLengths(new int[] { 4, 4, 5 });
                                    if (answers.Count < 3)
                                    {
                                        answers = this.FindWordWithLengths(new int[] { 4, 4, 4 });
                                        if (answers.Count < 3)
                                        {
                                            answers = this.FindWordWithLengths(new int[] { 5, 5, 3 });
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }
        }
        this.currentAnswers = answers;

        // Get capacities and sort them
        this.currentCapacities = new int[answers.Count];
        for (int i = 0; i < answers.Count; i++)
        {
            this.currentCapacities[i] = answers[i].Length;
        }
        Array.Sort(this.currentCapacities);
        // Sort then reverse gives descending order: lengths 4, 3, 5 become 5, 4, 3.
        Array.Reverse(this.currentCapacities);

        // Get count of required letters
        Dictionary<char, int> dict = new Dictionary<char, int>();
        // Counts letters across all answers: "tea" and "eat" give t 2, e 2, a 2.
        foreach (string answer in answers)
        {
            char[] charArray = answer.ToCharArray();
            foreach (char c in charArray)
            {
                if (dict.ContainsKey(c))
                {
                    dict[c]++;
                }
                else
                {
                    dict.Add(c, 1);
                }
            }
        }

        // Shuffle puzzle
        this.currentLetterSet = this.Shuffle(this.currentLetterSet);

        // Get required letters count array
        this.currentLettersCount = new int[this.currentLetterSet.Length];
        char[] letterArray = this.currentLetterSet.ToCharArray();
        for (int i = 0; i < letterArray.Length; i++)
        {
            char letter = letterArray[i];
            // Letters used by no answer get 0, and a repeated letter gets the full total at each
            // position: set "aab" with a needed twice gives 2, 2, 0.
            int reqCount = 0;
            if (dict.ContainsKey(letter))
            {
                reqCount = dict[letter];
            }
            this.currentLettersCount[i] = reqCount;
        }
    }

    public List<string> GetAnswers()
    {
        return this.currentAnswers;
    }

    private string Shuffle(string s)
    {
        // Splits the string into one-character strings so the list shuffle can be reused, then
        // joins them again.
        List<string> l = new List<string>();
        foreach (char c in s.ToCharArray())
        {
            l.Add(c.ToString());
        }
        PuzzleManager.Shuffle(l);
        s = string.Empty;
        foreach (string str in l)
        {
            s += str;
        }
        return s;
    }

    public string GetLetters()
    {
        return this.currentLetterSet;
    }

    public int[] GetLettersCount()
    {
        return this.currentLettersCount;
    }

    public int[] GetCapacities()
    {
        return this.currentCapacities;
    }

    // Use this for initialization
    void Start () {
	}
	
	// Update is called once per frame
	void Update () {
	}

    public static void Shuffle(List<string> list)
    {
        int n = list.Count;
        // Fisher-Yates in place: each slot from the end down swaps with a random index from 0 to n
        // inclusive, and lists of 0 or 1 items are unchanged.
        while (n > 1)
        {
            n--;
            int k = UnityEngine.Random.Range(0, n + 1);
            string value = list[k];
            list[k] = list[n];
            list[n] = value;
        }
    }
}
