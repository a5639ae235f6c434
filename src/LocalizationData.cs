/*
 * Serializable containers that JsonUtility fills from a localization file: an array of key and
 * value pairs.
 */
using System;

[Serializable]
public class LocalizationData
{
    public LocalizationItem[] items;
}

[Serializable]
public class LocalizationItem
{
    public string key;
    public string value;
}
