using UnityEngine;
using System;
using System.IO;
using System.Collections.Generic;
using GameAnalyticsSDK;

/// <summary>
/// Logs unity console to a txt file.
/// </summary>
public class LogHandler : MonoBehaviour
{
	// The log file in which to write the log to.
	public string _logFileName = "Log";

	// TextWriter to to write to the file with
	private StreamWriter _writer;

	/// <summary>
	/// Register event for logging and make sure we have a properly configured string buffer
	/// </summary>
	private void Awake()
	{
		// Finalize logname
		if (!_logFileName.EndsWith(".txt"))
		{
			// A name without the extension has .txt appended, so "Log" becomes "Log.txt".
			_logFileName += ".txt";
		}

		// Create log file unique to platform
		var path = string.Format("{0}/{1}", Application.persistentDataPath, _logFileName);

		// Limit the file size to 5 mb
		if (File.Exists(path) && new FileInfo(path).Length > 5242880)
		{
			// Files over 5 MB keep only their second half (the newest entries). With an odd length,
			// the middle byte also survives.
			var log = File.ReadAllBytes(path);
			var logList = new List<byte>(log);
			logList.RemoveRange(0, log.Length / 2);
			File.WriteAllBytes(path, logList.ToArray());
		}

		// The writer appends and buffers. Flushing on pause keeps the log when a backgrounded app
		// is killed.
		_writer = File.AppendText(path);
		_writer.Write(string.Format("\n\n=============== Game started ================\n\n{0} {1}\n\n", DateTime.Now.ToShortDateString(), DateTime.Now.ToShortTimeString()));

		// Register
		Application.RegisterLogCallback(HandleLog);
	}

	/// <summary>
	/// Logs the given message.
	/// </summary>
	private void HandleLog(string condition, string stackTrace, LogType type)
	{
		// Construct the basic log message
		var log = string.Format("\n {0} {1} \n {2}\n {3}", DateTime.Now, type, condition, stackTrace);

		// Report the error to the logs
		_writer.Write(log);

		// Forward the error to the Game Analytics service
		GA_Debug.HandleLog(condition, stackTrace, type);
	}

	private void OnDestroy()
	{
		// Both OnDestroy and OnApplicationQuit close the writer, and stop the logging into it.
		Application.RegisterLogCallback(null);
		_writer.Close();
	}

	private void OnApplicationPause(bool pauseStatus)
	{
		_writer.Flush();
	}

	private void OnApplicationQuit()
	{
		Application.RegisterLogCallback(null);
		_writer.Close();
	}
}
