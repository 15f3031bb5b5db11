/*
 * Lazily loads pack, title and per-pack level data from JSON text assets under Resources, choosing
 * the folder from the current PlayerStats language. The first call to any pack or title getter
 * runs Load, which fills the pack list, title list and id map together. Level lists are loaded per
 * pack on first request and then cached. All state is static, so the caches outlive scenes until
 * Reset clears them.
 */
using UnityEngine;
using System.Collections.Generic;

public class PacksLoader {

    /// <summary>
    /// The format slot takes the language folder; level files get the pack id appended after
    /// formatting.
    /// </summary>
    private static string PACKS_FILE_NAME_EN = "Levels/{0}/packs";
    private static string PACKS_TITLES_FILE_NAME_EN = "Levels/{0}/packsTitles";
    private static string PACK_LEVELS_FILE_NAME_EN = "Levels/{0}/pack_";

    private static string EN_DIR = "en";
    private static string RU_DIR = "ru";
    private static string ES_DIR = "es";

    private static List<PackInfo> sPacks;
    private static List<string> sPacksTitles;
    private static Dictionary<int, PackInfo> sPackIdToInfo;
    private static Dictionary<int, List<LevelInfo>> sPackIdToLevelsList = 
        new Dictionary<int, List<LevelInfo>>();

    /// <summary>
    /// The caches aren't keyed by language, so Reset is needed before data from a newly chosen
    /// language's folder is read.
    /// </summary>
    public static void Reset()
    {
        sPacks = null;
        sPacksTitles = null;
        sPackIdToInfo = null;
        sPackIdToLevelsList.Clear();
    }

    public static List<PackInfo> GetPackInfoList()
    {
        if (sPacks == null)
        {
            Load();
        }
        return sPacks;
    }

    public static List<string> GetPacksTitlesList()
    {
        if (sPacksTitles == null)
        {
            Load();
        }
        return sPacksTitles;
    }

    /// <summary>
    /// Returns null and logs an error for an unknown id. A failed Load leaves the map null, so each
    /// call retries loading.
    /// </summary>
    public static PackInfo GetPackFromId(int id)
    {
        if (sPackIdToInfo == null)
        {
            Load();
        }

        PackInfo result = null;
        if (sPackIdToInfo != null && sPackIdToInfo.ContainsKey(id))
        {
            result = sPackIdToInfo[id];
        }
        else
        {
            Debug.LogError("Loader: no name for pack " + id);
        }
        return result;
    }

    /// <summary>
    /// Languages without a case fall back to the English folder.
    /// </summary>
    private static string GetDirName()
    {
        string dir = EN_DIR;
        switch (PlayerStats.GetLanguage())
        {
            case PlayerStats.Language.ENGLISH:
                {
                    dir = EN_DIR;
                }
                break;
            case PlayerStats.Language.RUSSIAN:
                {
                    dir = RU_DIR;
                }
                break;
            case PlayerStats.Language.SPANISH:
                {
                    dir = ES_DIR;
                }
                break;
        }
        return dir;
    }

    /// <summary>
    /// Parses packs and gives each pack the experience of the one after it; the last pack gets
    /// none. It then parses titles and builds the id map. A parse failure logs and returns early,
    /// leaving later caches null so the next getter call runs Load again. Duplicate pack ids keep
    /// the first pack in the map.
    /// </summary>
    private static void Load()
    {
        TextAsset asset = Resources.Load(string.Format(PACKS_FILE_NAME_EN, 
            GetDirName()), typeof(TextAsset)) as TextAsset;
        string txt = asset.text;
        PackInfoList packsList = JsonUtility.FromJson<PackInfoList>(txt);
        if (packsList == null || packsList.packs == null || packsList.packs.Count == 0)
        {
            Debug.LogError("Loader: can't parse packs json " + txt.Replace('\n',' ').Replace('\r',' '));
            return;
        }
        sPacks = packsList.packs;
        Debug.Log("Loader: packs count = " + sPacks.Count);

        PackInfo prev = null;
        foreach (PackInfo info in sPacks)
        {
            if (prev != null)
            {
                prev.SetNextPackExperience(info.experience);
            }
            prev = info;
        }

        asset = Resources.Load(string.Format(PACKS_TITLES_FILE_NAME_EN, 
            GetDirName()), typeof(TextAsset)) as TextAsset;
        txt = asset.text;
        PackTitlesList titles = JsonUtility.FromJson<PackTitlesList>(txt);
        if (titles == null || titles.packsTitles == null || titles.packsTitles.Count == 0)
        {
            Debug.LogError("Loader: can't parse titles json " + txt.Replace('\n',' ').Replace('\r',' '));
            return;
        }
        sPacksTitles = titles.packsTitles;
        Debug.Log("Loader: packs titles count = " + sPacksTitles.Count);

        sPackIdToInfo = new Dictionary<int, PackInfo>();
        foreach (PackInfo info in sPacks)
        {
            if (!sPackIdToInfo.ContainsKey(info.id))
            {
                sPackIdToInfo.Add(info.id, info);
            }
        }
    }

    private static void Load(int packId)
    {
        // Example: Spanish and pack 3 give Levels/es/pack_3.
        string fileName = string.Format(PACK_LEVELS_FILE_NAME_EN, GetDirName()) + packId;
        TextAsset asset = Resources.Load(fileName, typeof(TextAsset)) as TextAsset;
        string txt = asset.text;
        LevelsListInfo levels = JsonUtility.FromJson<LevelsListInfo>(txt);
        // An empty level list is not cached, so GetLevelsListForPack then returns null.
        if (levels.levels == null || levels.levels.Count == 0)
        {
            Debug.LogError("Loader: can't parse levels json " + txt.Replace('\n',' ').Replace('\r',' '));
            return;
        }
        List<LevelInfo> levelsList = levels.levels;
        if (sPackIdToLevelsList.ContainsKey(packId))
        {
            sPackIdToLevelsList[packId] = levelsList;
        }
        else
        {
            sPackIdToLevelsList.Add(packId, levelsList);
        }
        Debug.Log ("Loader: levels count = " + levelsList.Count);
    }

    /// <summary>
    /// A pack whose file held no levels gets null here, and its file is read again on every call.
    /// </summary>
    public static List<LevelInfo> GetLevelsListForPack(int packId)
    {
        if (!sPackIdToLevelsList.ContainsKey(packId))
        {
            Load(packId);
        }
        return sPackIdToLevelsList.ContainsKey(packId) ? sPackIdToLevelsList[packId] : null;
    }

    /// <summary>
    /// levelNumber is 1-based, so 1 returns the first level; numbers past the end of the list log
    /// an error and return null.
    /// </summary>
    public static LevelInfo GetLevelInfo(int packId, int levelNumber)
    {
        List<LevelInfo> levels = GetLevelsListForPack(packId);
        if (levels == null || levels.Count < levelNumber)
        {
            Debug.LogError("Loader: no level for pack " + packId + " and number " + levelNumber);
            return null;
        }
        return levels[levelNumber - 1];
    }
}
