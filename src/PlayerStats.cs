/*
 * Static wrapper over PlayerPrefs for player progress and settings. Coins, ad, sound, language and
 * purchase flags use fixed keys. Experience, solved levels, opened and added letters, stars and
 * pack locks carry a language prefix (none for English, ru_ or es_), so each language keeps
 * separate progress. The language comes from a saved code or, when none is saved, from the system
 * language on each call.
 */
using UnityEngine;

public class PlayerStats : MonoBehaviour {

    public enum Language
    {
        ENGLISH = 0,
        RUSSIAN = 1,
        SPANISH = 2
    }

	private static string COINS_COUNT_KEY = "coins_count";
	/// <summary>
	/// Returned until coins are first saved.
	/// </summary>
	private static int START_COINS_COUNT = 50;
	
	private static string EXP_COUNT_KEY = "exp_count";
	private static int START_EXP_COUNT = 0;

    private static string AD_ENABLED = "ad_enabled";

    private static string SOUND_ENABLED = "sound_enabled";

    private static string LANGUAGE = "language";

    private static string IAP_PURCHASED = "iap_purchased";

    private static string STARS_COUNT = "stars_count";
    private static string TOTAL_STARS_COUNT = "total_stars_count";

    private static string PACK_LOCKED = "pack_locked";

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}

	public static int GetCoins()
	{
		return PlayerPrefs.GetInt(COINS_COUNT_KEY, START_COINS_COUNT);
	}

	public static void SetCoins(int coins)
	{
		PlayerPrefs.SetInt(COINS_COUNT_KEY, coins);
	}

	public static int GetExperience()
	{
		return PlayerPrefs.GetInt(GetLanguagePrefsPrefix() + EXP_COUNT_KEY, START_EXP_COUNT);
	}

	public static void SetExperience(int exp)
	{
		PlayerPrefs.SetInt(GetLanguagePrefsPrefix() + EXP_COUNT_KEY, exp);
	}

	/// <summary>
	/// The key is prefix + pack + _ + level, for example ru_2_5 for Russian pack 2 level 5. Both
	/// the default -1 and a stored 0 read as unsolved.
	/// </summary>
	public static bool IsLevelSolved(int packId, int levelId)
	{
		int solved = PlayerPrefs.GetInt(GetLanguagePrefsPrefix() + 
			packId + "_" + levelId, -1);
		return solved > 0;
	}

	public static void SetLevelSolved(int packId, int levelId, bool solved)
	{
		PlayerPrefs.SetInt(GetLanguagePrefsPrefix() + 
			packId + "_" + levelId, solved? 1 : 0);
	}

    public static bool IsAdEnabled()
    {
        int solved = PlayerPrefs.GetInt(AD_ENABLED, 1);
        return solved > 0;
    }

    public static void SetAdEnabled(bool enabled)
    {
        Debug.Log ("SetAdEnabled: " + enabled);
        PlayerPrefs.SetInt(AD_ENABLED, enabled? 1 : 0);
        AdManager.Instance.disableAd();
    }

    /// <summary>
    /// The key adds the bottle number to the level key, for example ru_2_5_1 for bottle 1, and
    /// defaults to an empty string.
    /// </summary>
    public static void SetOpenedLetters(int packId, int levelId, int bottle, string letters)
    {
        PlayerPrefs.SetString(GetLanguagePrefsPrefix() + 
            packId + "_" + levelId + "_" + bottle, letters);
    }

    public static string GetOpenedLetters(int packId, int levelId, int bottle)
    {
        return PlayerPrefs.GetString(GetLanguagePrefsPrefix() + 
            packId + "_" + levelId + "_" + bottle, string.Empty);
    }

    public static bool IsSoundEnabled()
    {
        int enabled = PlayerPrefs.GetInt(SOUND_ENABLED, 1);
        return enabled > 0;
    }

    public static void SetSoundEnabled(bool enabled)
    {
        PlayerPrefs.SetInt(SOUND_ENABLED, enabled? 1 : 0);
    }

    /// <summary>
    /// True until pack 1 level 1 is solved in the current language, since the solved key carries
    /// the language prefix.
    /// </summary>
    public static bool IsFirstStartEver()
    {
        bool zeroLevelSolved = IsLevelSolved (1, 1);
        return !zeroLevelSolved;
    }

    /// <summary>
    /// additional_ keys hold a count per level, defaulting to 0.
    /// </summary>
    public static void SetAddedLetters(int packId, int levelId, int count)
    {
        PlayerPrefs.SetInt(GetLanguagePrefsPrefix() + "additional_" + 
            packId + "_" + levelId, count);
    }

    public static int GetAddedLetters(int packId, int levelId)
    {
        return PlayerPrefs.GetInt(GetLanguagePrefsPrefix() + 
            "additional_" + packId + "_" + levelId, 0);
    }

    /// <summary>
    /// English maps to an empty prefix, so its keys carry no language marker.
    /// </summary>
    private static string GetLanguagePrefsPrefix()
    {
        Language lang = GetLanguage();
        switch (lang)
        {
            case Language.ENGLISH:
                return string.Empty;
            case Language.RUSSIAN:
                return "ru_";
            case Language.SPANISH:
                return "es_";
        }
        return lang + "_";
    }

    /// <summary>
    /// When no code is saved, the system language decides without being stored, so the result
    /// follows the device until SetLanguage saves a code. Example: a Ukrainian device yields
    /// Russian, code 1.
    /// </summary>
    public static int GetLanguageCode()
    {
        int result = PlayerPrefs.GetInt(LANGUAGE, -1);
        if (result < 0)
        {
            Language lang = ChooseLanguageFromLocale();
            
            result = GetLanguageCodeFromEnum(lang);
        }
        return result;
    }

    private static int GetLanguageCodeFromEnum(PlayerStats.Language lang)
    {
        int code = 0;
        switch (lang)
        {
            case PlayerStats.Language.ENGLISH:
                {
                    code = 0;
                }
                break;
            case PlayerStats.Language.RUSSIAN:
                {
                    code = 1;
                }
                break;
            case PlayerStats.Language.SPANISH:
                {
                    code = 2;
                }
                break;
        }
        return code;
    }

    public static void SetLanguage(Language lang)
    {
        int code = GetLanguageCodeFromEnum (lang);
        
        PlayerPrefs.SetInt(LANGUAGE, code);
    }

    /// <summary>
    /// Codes other than 0, 1 and 2 read as English.
    /// </summary>
    public static Language GetLanguage()
    {
        int code = GetLanguageCode();
        Language lang = Language.ENGLISH;
        switch (code)
        {
            case 0:
                {
                    lang = Language.ENGLISH;
                }
                break;
            case 1:
                {
                    lang = Language.RUSSIAN;
                }
                break;
            case 2:
                {
                    lang = Language.SPANISH;
                }
                break;
        }
        return lang;
    }

    private static Language ChooseLanguageFromLocale()
    {
        switch (Application.systemLanguage)
        {
            case SystemLanguage.Russian:
            case SystemLanguage.Ukrainian:
            case SystemLanguage.Belarusian:
                return Language.RUSSIAN;
            case SystemLanguage.Spanish:
                return Language.SPANISH;
        }
        return Language.ENGLISH;
    }

    /// <summary>
    /// The first call decides permanently: it records that the check ran and marks the player old
    /// if pack 1 level 1 was already solved. Later calls only read the stored mark.
    /// </summary>
    public static bool IsOldUser()
    {
        bool checkDone = PlayerPrefs.GetInt("banner_ad_old_user_check", -1) > 0;
        if (!checkDone)
        {
            PlayerPrefs.SetInt("banner_ad_old_user_check", 1);
            if (!PlayerStats.IsFirstStartEver())
            {
                PlayerPrefs.SetInt("banner_ad_old_user", 1);
            }
        }
        bool oldUser = PlayerPrefs.GetInt("banner_ad_old_user", -1) > 0;
        return oldUser;
    }

    public static bool IsIAPEverPurchased()
    {
        int p = PlayerPrefs.GetInt(IAP_PURCHASED, 0);
        return p > 0;
    }

    public static void SetIAPEverPurchased(bool purchased)
    {
        PlayerPrefs.SetInt(IAP_PURCHASED, purchased? 1 : 0);
    }

    /// <summary>
    /// The key is prefix + stars_count + pack _ level, for example stars_count2_5 in English; unset
    /// levels read as 0 stars.
    /// </summary>
    public static void SetStarsCount(int packId, int levelId, int stars)
    {
        PlayerPrefs.SetInt(GetLanguagePrefsPrefix() + STARS_COUNT + 
            packId + "_" + levelId, stars);
    }

    public static int GetStarsCount(int packId, int levelId)
    {
        return PlayerPrefs.GetInt(GetLanguagePrefsPrefix() + STARS_COUNT + 
            packId + "_" + levelId, 0);
    }

    /// <summary>
    /// Negative totals are stored as 0, so deducting more than the player owns empties the balance.
    /// </summary>
    public static void SetTotalStarsCount(int total)
    {
        if (total < 0)
        {
            total = 0;
        }
        PlayerPrefs.SetInt(GetLanguagePrefsPrefix() + TOTAL_STARS_COUNT, total);
    }

    public static int GetTotalStarsCount()
    {
        return PlayerPrefs.GetInt(GetLanguagePrefsPrefix() + TOTAL_STARS_COUNT, 0);
    }

    public static void SetPackLocked(int packId, bool locked)
    {
        PlayerPrefs.SetInt(GetLanguagePrefsPrefix() + 
            PACK_LOCKED + packId, locked? 1 : 0);
    }

    /// <summary>
    /// Pack 1 is always unlocked. Other packs default to locked until SetPackLocked(false) stores
    /// 0.
    /// </summary>
    public static bool IsPackLocked(int packId)
    {
        if (packId == 1)
        {
            return false;
        }
        return PlayerPrefs.GetInt(GetLanguagePrefsPrefix() + 
            PACK_LOCKED + packId, 1) > 0;
    }

}
