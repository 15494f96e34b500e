/*
 * Lazily creates one DataManager and one GameSettingsDataManager on first access, and saves the
 * settings when disposed.
 */
using System;

public class DataManager : IDisposable
{
	private static DataManager _instance;

	private GameSettingsDataManager _gameSettings;

	private DataManager()
	{
	}

	public static DataManager Instance
	{
		get
		{
			if (_instance == null)
			{
				_instance = new DataManager();
			}

			return _instance;
		}
	}

	public GameSettingsDataManager GameSettings
	{
		get
		{
			if (_gameSettings == null)
			{
				_gameSettings = new GameSettingsDataManager();
			}

			return _gameSettings;
		}
	}

	/// <summary>
	/// Disposing saves everything.
	/// </summary>
	public void Dispose()
	{
		// Goes through the GameSettings property, so saving on dispose creates the settings object
		// if none existed yet.
		SaveAllLocal();
	}

	public void SaveAllLocal()
	{
		GameSettings.Save();
	}
}
