/*
 * Persistent service locator that survives scene loads and hands out the player, the camera,
 * global gestures and manager components. Each is looked up on first use and cached. Lookups go by
 * tag (Player, LevelAreas), by type or through the player object. A cached field is refilled only
 * when it reads as null, including after Unity destroys the referenced object. OnEnable
 * initialises adverts and sign-in, and CoroutineProvider lets code without its own MonoBehaviour
 * start coroutines here.
 */
using System.Collections;
using UnityEngine;

using TouchScript.Gestures;

public class GameManager : MonoBehaviour
{
    private static GameManager _instance;

    private GameObject _player;
    private Transform _playerTransform;
    public Camera _camera;

    private TapGesture _globalPressGesture;
    private PanGesture _globalPanGesture;

    private ActionManager _actionManager;
    private BandageManager _bandageManager;
    private PauseGame _pauseGame;
    private PlayerAnimationManager _playerAnimationManager;

    private AdvertManager _advertManager;
    private FacebookSignIn _facebook;
    private SceneAudioManager _audioManager;

    public static GameManager Instance
    {
        get
        {
            if (_instance == null)
            {
                // Covers reads made before any Awake; the result is null if no manager is loaded.
                _instance = FindObjectOfType<GameManager>();
            }
            
            return _instance;
        }
    }

    public GameObject Player
    {
        get 
        {
            if (_player == null)
            {
                _player = GameObject.FindGameObjectWithTag("Player");
            }
            
            return _player;
        }
    }

    public Transform PlayerTransform
    {
        get
        {
            if (_playerTransform == null)
            {
                // Needs an object tagged Player; with none, reading .transform on the null result
                // throws.
                _playerTransform = GameObject.FindGameObjectWithTag("Player").transform;
            }
            
            return _playerTransform;
        }
    }

    public Camera MainGameCamera
    {
        get
        {
            if (_camera == null)
            {
                _camera = Camera.main;
            }

            return _camera;
        }
    }

    public TapGesture GlobalTapGesture
    {
        get
        {
            if (_globalPressGesture == null)
            {
                // When no LevelAreas object exists, returns null without caching, so the search
                // repeats on the next read.
                GameObject globalPanGestureObject = GameObject.FindGameObjectWithTag("LevelAreas");
                if (globalPanGestureObject == null)
                {
                    return null;
                }
                _globalPressGesture = globalPanGestureObject.GetComponent<TapGesture>();
            }

            return _globalPressGesture;
        }
    }

    public PanGesture GlobalPanGesture
    {
        get
        {
            if (_globalPanGesture == null)
            {
                // Expects an object tagged LevelAreas that carries a PanGesture.
                _globalPanGesture = GameObject.FindGameObjectWithTag("LevelAreas").GetComponent<PanGesture>();
            }

            return _globalPanGesture;
        }
    }

    public ActionManager ActionManager
    {
        get
        {
            if (_actionManager == null)
            {
                // Reached through Player, so the tagged player object must exist and carry the
                // component.
                _actionManager = Player.GetComponent<ActionManager>();
            }

            return _actionManager;
        }
    }

    public BandageManager BandageManager
    {
        get
        {
            if (_bandageManager == null)
            {
                _bandageManager = Player.GetComponent<BandageManager>();
            }
            
            return _bandageManager;
        }
    }

    public PauseGame PauseGame
    {
        get
        {
            if (_pauseGame == null)
            {
                // global:: names the PauseGame type, because inside this class PauseGame refers to
                // this property.
                _pauseGame = global::PauseGame.Instance;
            }

            return _pauseGame;
        }
    }

    public PlayerAnimationManager PlayerAnimationManager
    {
        get
        {
            if (_playerAnimationManager == null)
            {
                _playerAnimationManager = FindObjectOfType<PlayerAnimationManager>();
            }
            
            return _playerAnimationManager;
        }
    }

    public SceneAudioManager AudioManager
    {
        get
        {
            if (_audioManager == null)
            {
                _audioManager = FindObjectOfType<SceneAudioManager>();
            }

            return _audioManager;
        }
    }

    public AdvertManager AdvertManager
    {
        get
        {
            if (_advertManager == null)
            {
                // Expected on the same GameObject as this manager; OnEnable relies on it.
                _advertManager = GetComponent<AdvertManager>();
            }

            return _advertManager;
        }
    }

    public FacebookSignIn Facebook
    {
        get
        {
            // Null until OnEnable has run.
            return _facebook;
        }
    }

    protected void Awake()
    {
        // A manager loaded again with its scene gives way to the persistent one at once, before
        // its OnEnable can initialise anything.
        if (_instance != null && _instance != this)
        {
            DestroyImmediate(gameObject);
            return;
        }
        _instance = this;

        // Keeps the manager and its cached references across scene loads.
        DontDestroyOnLoad(gameObject);
    }

    private void OnEnable()
    {
        // Runs each time the object is enabled, so adverts are initialised again and a new sign-in
        // object replaces the previous one.
        AdvertManager.Init();

        _facebook = new FacebookSignIn();
    }

    public Coroutine CoroutineProvider(IEnumerator routine)
    {
        // Coroutines started here belong to the persistent object, so they keep running after the
        // caller's scene unloads.
        return StartCoroutine(routine);
    }
}
