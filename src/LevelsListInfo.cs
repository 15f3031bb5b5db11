/*
 * A serializable container holding a list of levels.
 */
using System.Collections.Generic;

[System.Serializable ()] 
public class LevelsListInfo {
    public List<LevelInfo> levels;
};
