/*
 * Keeps every player profile in static state, loaded from profiles.json under
 * Application.persistentDataPath. Each public entry point calls CheckLoaded first, which loads on
 * first use and again whenever that path changes. Save writes the list and the active index back,
 * but only when called. ProfilesAreDirty makes the cached name list rebuild after a load, an add
 * or a delete, and TimeInGame is reset on each load and on each profile switch.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Json;
using UnityEngine;

public class ProfileManager : ApplicationSingleton<ProfileManager>
{
    private static readonly string PROFILES_FILE = "profiles.json";
    private static readonly JsonSerializerOptions JsonOptions = new JsonSerializerOptions { IncludeFields = true, WriteIndented = true };

    /// <summary>
    /// True only when the file exists but could not be used; a missing file is not treated as
    /// corrupt.
    /// </summary>
    public static bool CorruptProfile;
    public static bool ProfilesAreDirty;
    public static float TimeInGame;

    private static List<PlayerProfile> _profiles;
    private static int _activeProfileIndex;
    private static string _profilesPath;
    private static List<string> _profilesNames;

    protected override void Init()
    {
        CheckLoaded();
    }

    public void Save()
    {
        CheckLoaded();
        Directory.CreateDirectory(Application.persistentDataPath);
        var data = new ProfilesData { ActiveProfileIndex = _activeProfileIndex, Profiles = _profiles };
        // Overwrites the whole file with indented JSON.
        File.WriteAllText(_profilesPath, JsonSerializer.Serialize(data, JsonOptions));
    }

    public static PlayerProfile GetCurrentProfile()
    {
        CheckLoaded();
        return _profiles[_activeProfileIndex];
    }

    public static int GetActiveProfileIndex()
    {
        CheckLoaded();
        return _activeProfileIndex;
    }

    public static List<string> GetProfilesNames()
    {
        CheckLoaded();
        // The same list object is returned until the dirty flag forces a new one to be built.
        if (_profilesNames == null || ProfilesAreDirty)
        {
            ProfilesAreDirty = false;
            _profilesNames = new List<string>();
            foreach (var profile in _profiles)
            {
                _profilesNames.Add(profile.PlayerName);
            }
        }
        return _profilesNames;
    }

    public static void SetActiveProfileIndex(int index)
    {
        CheckLoaded();
        // The index is not checked here; GetCurrentProfile indexes the list with it.
        _activeProfileIndex = index;
        TimeInGame = Time.realtimeSinceStartup;
    }

    public static void AddNewProfile()
    {
        CheckLoaded();
        _profiles.Add(new PlayerProfile());
        ProfilesAreDirty = true;
        SetActiveProfileIndex(_profiles.Count - 1);
    }

    public static void DeleteCurrentProfile()
    {
        CheckLoaded();
        _profiles.RemoveAt(_activeProfileIndex);
        if (_profiles.Count == 0)
        {
            _profiles.Add(new PlayerProfile());
        }
        ProfilesAreDirty = true;
        // A delete always leaves at least one profile. With three profiles and index 2, deleting
        // leaves two profiles and index 1; deleting the only profile leaves a fresh one at index
        // 0.
        SetActiveProfileIndex(Math.Min(_activeProfileIndex, _profiles.Count - 1));
    }

    // Loaded on first use (ScreensizeManager asks at boot), and again when persistentDataPath moves (a new HOME in a test).
    private static void CheckLoaded()
    {
        if (_profiles == null || _profilesPath != Path.Combine(Application.persistentDataPath, PROFILES_FILE))
        {
            Load();
        }
    }

    private static void Load()
    {
        _profilesPath = Path.Combine(Application.persistentDataPath, PROFILES_FILE);
        // Cleared first, so a failed reload does not keep the previous list.
        _profiles = null;
        ProfilesAreDirty = true;
        CorruptProfile = false;
        if (File.Exists(_profilesPath))
        {
            try
            {
                var data = JsonSerializer.Deserialize<ProfilesData>(File.ReadAllText(_profilesPath), JsonOptions);
                // The file is used only when the index is in range and no profile is null. Any
                // exception, including one from a null result, is swallowed and leaves the list
                // null.
                if (data.ActiveProfileIndex >= 0 && data.ActiveProfileIndex < data.Profiles.Count && !data.Profiles.Contains(null))
                {
                    _profiles = data.Profiles;
                    _activeProfileIndex = data.ActiveProfileIndex;
                }
            }
            catch (Exception)
            {
            }
            CorruptProfile = _profiles == null;
        }
        // A failure or a missing file ends with one new profile at index 0.
        if (_profiles == null)
        {
            _profiles = new List<PlayerProfile> { new PlayerProfile() };
            _activeProfileIndex = 0;
        }
        TimeInGame = Time.realtimeSinceStartup;
    }

    private class ProfilesData
    {
        public int ActiveProfileIndex;
        public List<PlayerProfile> Profiles;
    }
}
