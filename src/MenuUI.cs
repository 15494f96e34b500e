/*
 * Drives the main menu screen. Awake applies the saved sound setting and shows the FPS counter
 * only in debug builds. Start hooks the camera controller's swipe, door and promo-door events and
 * the button click handlers. Update opens the exit dialog on Escape. Credits and the exit dialog
 * share one pattern: opening sets the camera controller's isEnteringDoor and hides the arrow
 * buttons, and closing shows the arrows again and clears the flag half a second later through
 * EnableClicking. The platform button's sprite mirrors the sign-in state.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public class MenuUI : MonoBehaviour {
    #region Public Variables

    public MenuCameraController _cameraController;

    public SoundEffectManager swipeSFX;

    public AudioSource _buttonClick;

    public SettingsPanel _settingsPanel;

    [Header("Buttons")]
    public UIArrows MoveLeftButton;
    public UIArrows MoveRightButton;
    /// <summary>
    /// Filled in Start with the left arrow, right arrow and settings button images, in that order;
    /// FadeOutButtons fades these three.
    /// </summary>
    private Image[] navButtonImages;

    [Space(10)]
    public Button _btnToggleSettings;
    public Button _btnSound;
    public Button _btnOpenCredits;
    public Button _btnCloseCredits;
    public Button _btnClosePromo;
    public Button _btnLeaderboards;
    public Button _btnPlatformSignInOut;

    [Space(10)]
    public GameObject _credits;
    public RectTransform _creditsContent;
    public GameObject _fpsCounter;

    [Space(10)]
    public Sprite _soundOn;
    public Sprite _soundOff;
    public Sprite _platformOn;
    public Sprite _platformOff;

    public Text _txtConnectionFailed;

    [Header("Exit dialog")]
    public GameObject _exitDialog;
    public Button _btnExitGame;
    public Button _btnCancelExit;
    #endregion

    #region Private Variables
    /// <summary>
    /// Holds the current error-fade coroutine so ShowErrorMessage can stop it before starting
    /// another.
    /// </summary>
    private IEnumerator _fadeOutError;
    #endregion

    void PlayButtonClickSound()
    {
        _buttonClick.Play();
    }

    void PlaySwipeSound()
    {
        swipeSFX.Stop();
        swipeSFX.Play();
    }

    void ToggleSound()
    {
        PlayButtonClickSound();
        // The preference is stored as an int: any nonzero value reads as true, and 0 or a missing
        // key reads as false.
        bool sound = System.Convert.ToBoolean(PlayerPrefs.GetInt("Sound"));
        if (sound)
        {
            _btnSound.image.sprite = _soundOn;
        }
        else
        {
            _btnSound.image.sprite = _soundOff;
        }
        GameManager.Instance.AudioManager.EnableSound(sound);
    }

    void OpenCredits()
    {
        _credits.SetActive(true);
        // Resets the credits content to y -270 on every opening, so it always starts from the same
        // place.
        _creditsContent.localPosition = new Vector3(0, -270, 0);
        // While true, the camera controller's door entry is held off; CloseCredits clears it again
        // through EnableClicking.
        _cameraController.isEnteringDoor = true;
        Debug.Log("Can enter door: " + _cameraController.isEnteringDoor);
        MoveLeftButton.gameObject.SetActive(false);
        MoveRightButton.gameObject.SetActive(false);
    }

    void CloseCredits()
    {
        _credits.SetActive(false);
        Debug.Log("Can enter door: " + _cameraController.isEnteringDoor);
        MoveLeftButton.gameObject.SetActive(true);
        MoveRightButton.gameObject.SetActive(true);
        // The flag stays set for 0.5 s after closing, until EnableClicking clears it.
        StartCoroutine(EnableClicking());
        
    }

    void FadeOutButtons()
    {
        // Runs on the controller's OnEnterDoor: closes the settings panel with a 0.3 s animation
        // and passes 1 to FadeOutGraphic for each of the three nav images.
        _settingsPanel.CloseMenu(0.3f);
        for (int i = 0; i < navButtonImages.Length; i++)
        {
            this.FadeOutGraphic(navButtonImages[i], 1);
        }
    }

    void OpenLeaderboards()
    {
        LeaderboardController.OpenLeaderboards(LevelName.None);
    }

    IEnumerator EnableClicking()
    {
        yield return new WaitForSeconds(0.5f);
        _cameraController.isEnteringDoor = false;
    }

    /// <summary>
    /// When signed in, the sprite and the LogIntoPlatform value change only if SignOut returns
    /// true. When signed out, the off sprite is shown at once, the value 0 is stored, and a
    /// non-silent login starts whose result arrives in OnLoginDone.
    /// </summary>
    public void PlatformSignInOut()
    {
        // toggle the signin
        if (Platform.IsSignedIn)
        {
            // sign the player out
            bool success = Platform.SignOut();
            if (success) // only change UI if sign out actually works
            {
                _btnPlatformSignInOut.image.sprite = _platformOff;
                PlayerPrefs.SetInt("LogIntoPlatform", 1);
            }
        }
        else
        {
            _btnPlatformSignInOut.image.sprite = _platformOff;
            PlayerPrefs.SetInt("LogIntoPlatform", 0);
            Platform.Authenticate(OnLoginDone, false);
        }
    }

    /// <summary>
    /// Success switches to the on sprite; failure keeps the off sprite already set in
    /// PlatformSignInOut and shows the error text.
    /// </summary>
    void OnLoginDone(bool success)
    {
        if (success)
        {
            _btnPlatformSignInOut.image.sprite = _platformOn;
        }
        else
        {
            ShowErrorMessage();
        }
    }

    void ShowErrorMessage()
    {
        // Red is 200/256, about 0.78, and alpha is 1, which makes the text visible again after
        // Start set its alpha to 0.
        _txtConnectionFailed.color = new Color(200f / 256f, 1, 1);
        _txtConnectionFailed.text = "Connection   to  Google  Play  failed";
        // Stops any fade left running by an earlier error, so each new error starts its fade over
        // from full visibility.
        StopCoroutine(_fadeOutError);
        _fadeOutError = _txtConnectionFailed.FadeOutGraphicCoroutine(6f);
        StartCoroutine(_fadeOutError);
    }

    /// <summary>
    /// Also installed as LeaderboardController.OnLoggedIn and called once at the end of Start.
    /// </summary>
    void UpdatePlatformStatus()
    {
        if (Platform.IsSignedIn)
        {
            _btnPlatformSignInOut.image.sprite = _platformOn;
        }
        else
        {
            _btnPlatformSignInOut.image.sprite = _platformOff;
        }
    }

    public void GoToAppStore()
    {
        Application.OpenURL("market://details?id=com.dalsalix.bungeemummy");
    }

    #region Exit Dialog

    /// <summary>
    /// Undoes what Update does on Escape: hides the dialog, shows the arrows and settings panel
    /// again, and clears the door flag after 0.5 s.
    /// </summary>
    void CancelExit()
    {
        _exitDialog.SetActive(false);
        Debug.Log("Can enter door: " + _cameraController.isEnteringDoor);

        MoveLeftButton.gameObject.SetActive(true);
        MoveRightButton.gameObject.SetActive(true);
        _settingsPanel.gameObject.SetActive(true);
        StartCoroutine(EnableClicking());
    }
    #endregion

    void Awake()
    {
        // Created here so the first StopCoroutine in ShowErrorMessage has an enumerator to stop.
        _fadeOutError = _txtConnectionFailed.FadeOutGraphicCoroutine(6f);

        // Here the stored value is negated, so 0 or a missing key turns sound on and shows the on
        // sprite.
        bool sound = !System.Convert.ToBoolean(PlayerPrefs.GetInt("Sound"));
        if (sound)
        {
            _btnSound.image.sprite = _soundOn;
        }
        else
        {
            _btnSound.image.sprite = _soundOff;
        }
        GameManager.Instance.AudioManager.EnableSound(sound);

        // The FPS counter appears only in development builds.
        if (Debug.isDebugBuild)
        {
            _fpsCounter.SetActive(true);
        }
        else
        {
            _fpsCounter.SetActive(false);
        }
    }

    /// <summary>
    /// Use this for initialization
    /// </summary>
    void Start()
    {
        AF.GameStarted();
        Device.HideActivityIndicator();
        //camera swipe
        _cameraController.OnSwipeLeft += MoveLeftButton.Pause;
        // Swiping in either direction pauses both arrow buttons and plays the swipe sound.
        _cameraController.OnSwipeLeft += MoveRightButton.Pause;
        _cameraController.OnSwipeLeft += PlaySwipeSound;
        _cameraController.OnSwipeRight += MoveLeftButton.Pause;
        _cameraController.OnSwipeRight += MoveRightButton.Pause;
        _cameraController.OnSwipeRight += PlaySwipeSound;

        _cameraController.OnEnterDoor += FadeOutButtons;
        _cameraController.OnOpenPromoDoor += GoToAppStore;

        // Indices 0 and 1 are the arrows and index 2 is the settings button.
        navButtonImages = new Image[3];
        //add the components to the list of buttons pulled from
        navButtonImages[0] = MoveLeftButton.GetComponentInChildren<Image>();
        navButtonImages[1] = MoveRightButton.GetComponentInChildren<Image>();
        navButtonImages[2] = _btnToggleSettings.GetComponentInChildren<Image>();

        // AddListener takes the delegate's value at this moment, with the three handlers added
        // above, so an arrow click does what a swipe does; handlers added to the swipe delegates
        // later are not included.
        MoveLeftButton.GetComponent<Button>().onClick.AddListener(_cameraController.OnSwipeLeft);
        MoveRightButton.GetComponent<Button>().onClick.AddListener(_cameraController.OnSwipeRight);
        _btnToggleSettings.onClick.AddListener(() => { _settingsPanel.Toggle(); PlayButtonClickSound(); });
        _btnOpenCredits.onClick.AddListener(() => { OpenCredits(); PlayButtonClickSound(); });
        _btnCloseCredits.onClick.AddListener(() => { CloseCredits(); PlayButtonClickSound(); });
        _btnPlatformSignInOut.onClick.AddListener(() => { PlatformSignInOut(); PlayButtonClickSound(); });

        // No click sound is added here: ToggleSound plays it itself, and OpenLeaderboards plays
        // none.
        _btnSound.onClick.AddListener(() => { ToggleSound(); });
        _btnLeaderboards.onClick.AddListener(() => { OpenLeaderboards(); });

        // Plain assignment replaces any handler already stored in these static callbacks.
        LeaderboardController.OnLoggedIn = UpdatePlatformStatus;
        LeaderboardController.OnFailedToShowLeaderboard = ShowErrorMessage;

        _btnExitGame.onClick.AddListener(() => { PlayButtonClickSound(); Application.Quit(); });
        _btnCancelExit.onClick.AddListener(() => { CancelExit(); PlayButtonClickSound(); });

        UpdatePlatformStatus();

        // Keeps the text's RGB but makes it fully transparent until ShowErrorMessage raises the
        // alpha.
        _txtConnectionFailed.color = new Color(_txtConnectionFailed.color.r, _txtConnectionFailed.color.g, _txtConnectionFailed.color.b, 0);
    }

    void Update()
    {

        // On Android the back button also arrives as KeyCode.Escape.
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            _exitDialog.SetActive(true);
            _cameraController.isEnteringDoor = true;
            Debug.Log("Can enter door: " + _cameraController.isEnteringDoor);

            MoveLeftButton.gameObject.SetActive(false);
            MoveRightButton.gameObject.SetActive(false);
            _settingsPanel.gameObject.SetActive(false);
        }
    }
}
