/*
 * A serializable container holding a list of pack descriptions.
 */
using System.Collections.Generic;

[System.Serializable ()] 
public class PackInfoList {
    public List<PackInfo> packs;
};
