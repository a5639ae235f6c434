using System.Collections.Generic;
using System.IO;
using UnityEngine;

/// <summary>
/// Keeps a single persistent instance that loads key-to-text pairs from a JSON file in
/// StreamingAssets and serves lookups. Loading refreshes every registered LocalizableText. A key
/// that cannot be found is returned as is.
/// </summary>
public class LocalizationManager : MonoBehaviour
{
    public static LocalizationManager instance;

    /// <summary>
    /// Not set anywhere in this class.
    /// </summary>
    public bool updateCheck { get; private set; }
    /// <summary>
    /// False while a file is loading; true once loading and the text refresh are done.
    /// </summary>
    public bool isReady { get; private set; }

    public List<LocalizableText> textScripts { get; private set; }

    private Dictionary<string, string> localizedText;

    private void Awake()
    {
        if (instance == null)
        {
            instance = this;
        }
        else if(instance != this)
        {
            // A second manager destroys its own GameObject, leaving the first instance in place.
            Destroy(gameObject);
        }

        textScripts = new List<LocalizableText>();

        DontDestroyOnLoad(gameObject);
    }

    public void LoadLocalizedText(string fileName)
    {
        isReady = false;
        // Starting from a fresh dictionary means a missing file leaves no text at all, and every
        // lookup then returns its key.
        localizedText = new Dictionary<string, string>();
        string filePath = Path.Combine(Application.streamingAssetsPath, fileName + ".json");

        if (File.Exists(filePath))
        {
            string dataAsJson = File.ReadAllText(filePath);
            LocalizationData loadedData = JsonUtility.FromJson<LocalizationData>(dataAsJson);

            foreach(LocalizationItem i in loadedData.items)
            {
                // Dictionary.Add throws on a duplicate key, so a file with a repeated key stops
                // loading at that item.
                localizedText.Add(i.key, i.value);
            }
        }
        else
        {
            print(filePath);
            Debug.LogError("Cannot find file!");
        }

        foreach (LocalizableText loc in textScripts)
        {
            // Entries whose objects have been destroyed compare equal to null under Unity and are
            // skipped.
            if(loc != null)
                loc.UpdateText();
        }

        isReady = true;
    }

    public string GetLocalizedValue(string key)
    {
        // Before the first load localizedText is null; ContainsKey then throws, the exception is
        // caught, and the key is returned.
        try
        {
            if (localizedText.ContainsKey(key))
            {
                return localizedText[key];
            }
        }
        catch (System.NullReferenceException e)
        {
            System.Console.WriteLine(e.StackTrace);
        }

        // Example: an unknown key "menu_x" is shown as "menu_x".
        return key;
    }
}
