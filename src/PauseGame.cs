/*
 * Lazily created singleton that pauses by setting Time.timeScale to 0 and resumes by setting it to
 * 1, optionally switching player actions off and on, and notifying listeners.
 */
using UnityEngine;

public class PauseGame
{
	private static PauseGame _instance;		
	private PauseGame()
	{
	}
	
	public static PauseGame Instance
	{
		get
		{
			if (_instance == null)
			{
				_instance = new PauseGame();	
			}
			return _instance;
		}
	}
    
    public System.Action<bool> OnPaused;
    public System.Action OnUnPaused;
	
	public bool IsPaused
	{
		get;
		private set;
	}
     
    /// <summary>
    /// When true, Pause and Unpause also disable and re-enable the action manager's actions.
    /// </summary>
    public bool _actionsEnabled;

    private void Awake()
    {
		if (GameManager.Instance.ActionManager != null)
		{
        	_actionsEnabled = GameManager.Instance.ActionManager._enableActions;
		}
    }

	
	public void Pause(bool showMarker)
	{
        if (_actionsEnabled)
        {
            GameManager.Instance.ActionManager.EnableActions(false);
        }
		Time.timeScale = 0;
		IsPaused = true;
		if (OnPaused != null)
        {
            OnPaused(showMarker);
        }
	}
	
	public void Unpause()
	{
        if (_actionsEnabled)
        {
            GameManager.Instance.ActionManager.EnableActions(true);
        }
		// Resumes at normal speed 1, not any scale set before pausing.
		Time.timeScale = 1;
		IsPaused = false;
		if (OnUnPaused != null)
        {
            OnUnPaused();
        }
	}
}
