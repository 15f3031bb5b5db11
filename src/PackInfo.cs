using System.Collections.Generic;

/// <summary>
/// Serializable so JsonUtility can fill it from the packs file.
/// </summary>
[System.Serializable ()]
public class PackInfo {
    public int id;
    public string name;
    public int experience;
    public int stars;

    /// <summary>
    /// Private fields are not serialized by JsonUtility, so this is set in code after loading.
    /// </summary>
    private int nextPackExperience;

    public void SetNextPackExperience (int exp) {
        this.nextPackExperience = exp;
    }

    public int GetNextPackExperience () {
        return nextPackExperience;
    }

    // The place to change the price of some pack if necessary
    public static void SetOverridedUnlockPrice (int packId, int starsPrice) {
        // Static and shared by all packs, keyed by pack id. A later call for the same id replaces
        // the price.
        overrideUnlockPrice [packId] = starsPrice;
    }

    // Returns number of stars need to unlock the pack
    public int GetStars () {
        if (overrideUnlockPrice.ContainsKey (this.id)) {
            return overrideUnlockPrice [this.id];
        }

        return this.stars;
    }

    private static Dictionary<int, int> overrideUnlockPrice = new Dictionary<int, int>();
}
