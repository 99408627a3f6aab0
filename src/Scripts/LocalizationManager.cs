/*
 * Loads UI text and images for one language from folders under StreamingAssets/Localization,
 * choosing the folder named after the system language, else English, else Default. At init that
 * folder's locale.csv is parsed into a key-to-text table, and a coroutine then loads every png,
 * jpg or jpeg file in the same folder as a sprite, announcing each one with a game event. Lookups
 * return an empty string or null when the table is missing or a key is absent. GetString also
 * fills placeholders from the player profile and the current storyline level.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Collections;
using UnityEngine;

public class LocalizationManager : ApplicationSingleton<LocalizationManager>
{
    public static readonly string LOCALIZATION_PATH = "Localization";

    /// <summary>
    /// Stays null when no locale.csv exists; every getter then returns an empty string or null.
    /// </summary>
    private Locale CurrentLocale;

    protected override void Init()
    {
        LoadLocale();
    }

    void LoadLocale()
    {
        SystemLanguage language = Application.systemLanguage;
        string localesPath = Path.Combine(Application.streamingAssetsPath, LOCALIZATION_PATH);
        string localePath;
        SystemLanguage locale;
        // Folder names are SystemLanguage enum names, for example English or French.
        if (Directory.Exists(Path.Combine(localesPath, language.ToString())))
        {
            localePath = Path.Combine(localesPath, language.ToString());
            locale = language;
        }
        else if (Directory.Exists(Path.Combine(localesPath, SystemLanguage.English.ToString())))
        {
            localePath = Path.Combine(localesPath, SystemLanguage.English.ToString());
            locale = SystemLanguage.English;
        }
        else
        {
            localePath = Path.Combine(localesPath, "Default");
            // Unknown marks the Default fallback in Locale.Language.
            locale = SystemLanguage.Unknown;
        }
        string stringsPath = Path.Combine(localePath, "locale.csv");
        if (File.Exists(stringsPath))
        {
            string[] lines = File.ReadAllLines(stringsPath);
            Dictionary<string, string> strings= new Dictionary<string, string>();
            foreach (string line in lines)
            {
                // Fields are split on ';' with no quoting and only the first two count:
                // "TITLE;Hello;x" maps TITLE to "Hello", and a ';' inside a text cuts that text
                // short.
                string[] keyValue = line.Split(';');
                if (keyValue.Length > 1 && keyValue[0] != string.Empty)
                {
                    // The first occurrence of a duplicate key wins; later ones are skipped.
                    if (strings.ContainsKey(keyValue[0]))
                    {
                        continue;
                    }
                    strings.Add(keyValue[0], keyValue[1]);
                }
            }
            CurrentLocale = new Locale(locale, strings);
            // Only file names are passed; the suffix test is done on the lower-cased name, so
            // ".PNG" matches too, and the full path is rebuilt later by GetImagePath.
            StartCoroutine(LoadImages(Directory.GetFiles(localePath, "*.*")
                            .Where(file => file.ToLower().EndsWith("png") || file.ToLower().EndsWith("jpg") || file.ToLower().EndsWith("jpeg"))
                            .Select(Path.GetFileName)
                            .ToList()));
        }
    }

    IEnumerator LoadImages(List<string> imageNames)
    {
        foreach (string imageName in imageNames)
        {
            if (!CurrentLocale.Images.ContainsKey(imageName))
            {
                // GetImagePath repeats the folder choice on its own, so its rules must stay
                // identical to LoadLocale's or images come from a different folder than the
                // strings.
                WWW localFile = new WWW("file://" + Instance.GetImagePath(imageName));
                yield return localFile;
                // A 1x1 placeholder; LoadImageIntoTexture resizes it to the image's real
                // dimensions.
                var texture2D = new Texture2D(1, 1, TextureFormat.ARGB32, false);
                localFile.LoadImageIntoTexture(texture2D);
                localFile.Dispose();
                // A pivot of Vector2.zero puts the sprite's origin at its bottom-left corner.
                Sprite sprite = Sprite.Create(texture2D, new Rect(0, 0, texture2D.width, texture2D.height), Vector2.zero);
                // Checked again after the yield, since another load may have added the same name
                // while this one waited, and Add would throw on a duplicate key.
                if (!CurrentLocale.Images.ContainsKey(imageName))
                {
                    CurrentLocale.Images.Add(imageName, sprite);
                }
                // Listeners receive the image name and can fetch the sprite through GetImage.
                GameEventDispatcher.Instance.DispatchEvent(new GameEvent(GameEventType.LoadedLocalizedImage, imageName));
            }
        }
    }

    /// <summary>
    /// Returns null until that image has finished loading, so callers may need to wait for the
    /// LoadedLocalizedImage event.
    /// </summary>
    public Sprite GetImage(string imageName)
    {
        if (CurrentLocale != null && CurrentLocale.Images.ContainsKey(imageName))
        {
            return CurrentLocale.Images[imageName];
        }
        return null;
    }

    /// <summary>
    /// Same lookup as GetString, but the text comes back with its placeholders untouched.
    /// </summary>
    public string GetRawString(string key)
    {
        if (CurrentLocale != null && key != null && key != string.Empty && CurrentLocale.Strings.ContainsKey(key))
        {
            return CurrentLocale.Strings[key];
        }
        return string.Empty;
    }

    public string GetString(string key)
    {
        if(CurrentLocale != null && key != null && key != string.Empty && CurrentLocale.Strings.ContainsKey(key))
        {            
            string result = CurrentLocale.Strings[key];
            // Placeholders are handled in a fixed order, and Replace substitutes every occurrence
            // of each.
            if (result.Contains("%USER_NAME%"))
            {
                string playerName = ProfileManager.GetCurrentProfile().PlayerName;
                // A profile with no name yields an empty string rather than "null".
                result = result.Replace("%USER_NAME%", playerName != null ? playerName : string.Empty);
            }
            if (result.Contains("%CURRENT_LEVEL_NUMBER%"))
            {
                int levelNumber = SceneSingleton<StorylineManager>.Instance.GetCurrentLevelNumber();
                // Example: "Level %CURRENT_LEVEL_NUMBER%" with level 3 becomes "Level 3".
                result = result.Replace("%CURRENT_LEVEL_NUMBER%", levelNumber.ToString());
            }
            if (result.Contains("%CURRENT_LEVEL_NAME%"))
            {
                // The level's LevelName is itself a key resolved through GetString recursively, so
                // its own placeholders are filled too; an unknown key yields an empty string.
                result = result.Replace("%CURRENT_LEVEL_NAME%", GetString(SceneSingleton<StorylineManager>.Instance.GetCurrentLevel().LevelName));
            }
            if (result.Contains("%TOTAL_SCORES%"))
            {
                result = result.Replace("%TOTAL_SCORES%", SceneSingleton<StorylineManager>.Instance.GetTotalScores().ToString());
            }
            return result;
        }
        return string.Empty;
    }

    string GetImagePath(string imageName)
    {
        SystemLanguage language = Application.systemLanguage;
        string localesPath = Path.Combine(Application.streamingAssetsPath, LOCALIZATION_PATH);
        string localePath;
        if (Directory.Exists(Path.Combine(localesPath, language.ToString())))
        {
            localePath = Path.Combine(localesPath, language.ToString());
        }
        else if (Directory.Exists(Path.Combine(localesPath, SystemLanguage.English.ToString())))
        {
            localePath = Path.Combine(localesPath, SystemLanguage.English.ToString());
        }
        else
        {
            localePath = Path.Combine(localesPath, "Default");
        }
        string imagePath = Path.Combine(localePath, imageName);
        imagePath = imagePath.Replace('\\', '/');
        return imagePath;
    }

    /// <summary>
    /// Images starts empty and fills in as LoadImages progresses.
    /// </summary>
    class Locale
    {
        public SystemLanguage Language;
        public Dictionary<string, string> Strings;
        public Dictionary<string, Sprite> Images;

        public Locale(SystemLanguage language, Dictionary<string, string> strings)
        {
            Language = language;
            Strings = strings;
            Images = new Dictionary<string, Sprite>();
        }
    }
}
