/*
 * Serializable holders for the JSON list of pack section titles.
 */
using System;
using System.Collections.Generic;

[Serializable]
public class PackTitlesList
{
    public List<string> packsTitles;
}

[Serializable]
public class PackTitles
{
    public PackTitlesList packsTitles;
}
