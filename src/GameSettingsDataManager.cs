/*
 * Keeps named game settings as strings in memory, loaded from and saved to one encrypted file
 * through LocalDataHandler. Get and Set find entries by exact name and convert values to and from
 * strings; changes reach disk only when Save is called.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class GameSettingsDataManager
{
    const string SETTINGS_FILE_NAME = "GAMESETTINGSDATA.settings";

    LocalDataHandler _localHandler;
    List<Setting> _data;

    public GameSettingsDataManager()
    {
        // local data handler
        _localHandler = new LocalDataHandler(SETTINGS_FILE_NAME);

        // load settings
        Setting[] gameData = _localHandler.LoadFile<Setting[]>();
        // A missing or empty file gives null, which starts an empty list.
        if (gameData == null)
        {
            _data = new List<Setting>();
            return;
        }

        _data = new List<Setting>(gameData);
    }

    // get data
    public T Get<T>(string settingName, T value)
    {
        // A missing setting is stored with the given default and that default is returned, so
        // later calls find the entry.
        Setting setting = SearchSetting(settingName);
        if (setting == null)
        {
            setting = new Setting()
            {
                Name = settingName,
                Value = value.ToString()
            };

            Add(setting);

            return value;
        }

        // The stored string is converted back to T, so Set("volume", 0.5f) followed by
        // Get<float>("volume", 1f) returns 0.5.
        object result = Convert.ChangeType(setting.Value, typeof(T));
        return (T)result;
    }

    // push new data
    void Add(Setting setting)
    {
        _data.Add(setting);
    }

    public void Set<T>(string settingName, T value)
    {
        Setting setting = SearchSetting(settingName);
        if (setting == null)
        {
            setting = new Setting()
            {
                Name = settingName,
                Value = value.ToString()
            };

            Add(setting);

            return;
        }

        setting.Value = value.ToString();
    }
    #region Local Storage

    Setting SearchSetting(string settingName)
    {
        // Returns the first entry with that exact name, or null; Get and Set never add a second
        // entry for a name already present.
        return _data.Find((Setting setting) =>
            {
                return setting.Name == settingName;
            }
        );
    }

    public void Save()
    {
        _localHandler.SaveFile<Setting[]>(_data.ToArray());
    }

    /// <summary>
    /// Removes only the file; the loaded settings stay in memory and a later Save writes them
    /// again.
    /// </summary>
    public void Delete()
    {
        _localHandler.DeleteFile();
    }

    #endregion

    [System.Serializable]
    public class Setting
    {
        public string Name;
        public string Value;
    }
}
