/*
 * Drives one mini-game scene's screens: it fades in a start screen, shows a tutorial on a level's
 * first play, and moves through in-game, paused and game-over states. `Awake` wires private
 * handlers into the public `UnityAction` events, and `Start` binds buttons to those events and
 * then calls `GameLoaded`. Per-level `PlayerPrefs` keys, chosen in `GameLoaded`, are shared by the
 * high-score, loss-count and first-play logic. At game end the caller must call
 * `GameEndPrepareValues` before `GameEnd`. After a few losses an interstitial may run before the
 * animated final score and high-score panel appear.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using System.Collections.Generic;
using System.Collections;

/// <summary>
/// Sits on the scene's UI canvas and reaches other systems through `GameManager.Instance`, `GA`,
/// `LeaderboardController` and `Device`.
/// </summary>
public class UI : MonoBehaviour {

    [Space(10)]
    public LevelName _level;

    /// <summary>
    /// Optional; if unassigned, `GameStart` only logs a warning and no level is started.
    /// </summary>
    public GameLevel _levelProgression;

    [Header("UI objects")]
    [Space(10)]
    public GameObject _inGameScreen;
    public GameObject _pausedScreen;
    public GameObject _gameOverScreen;
    public GameObject _tutorial;
    public GameObject _dialog;
    public GameObject _fpsCounter;
    public Image _uiBackground;
    public Image _warningEffect;
    public Image[] _btnSoundImage;
    public Sprite _soundOn;
    public Sprite _soundOff;

    [Header("Buttons")]
    public Button _btnStart;
    public Button _btnPause;
    public Button _btnResume;
    public Button _btnPausedRestart;
    public Button _btnGameEndRestart;
    public Button _btnPausedHome;
    public Button _btnGameEndHome;
    public Button _btnShowTutorial;
    public Button _btnHideTutorial;
    public Button _btnLeaderboards;
    public Button _btnShare;
    public Button _btnContinue;
    public Button _btnCancel;
    public Button[] _btnSound;

    [Header("Text")]
    public Text _txtCurrentScore;
    public Text _txtCountdown;
    public Text _txtPausedScore;
    public Text _txtGameOverScore;
    public Text _txtPausedBestScore;
    public Text _txtErrorMessage;

    [Header("Panels")]
    public HighscorePanel HighScore;
    public ComboPanel Combo;

    [Space(10)]
    public AudioSource _buttonClick;
    public AudioSource _scoreTick;

    /// <summary>
    /// Filled in `Awake` and copied into button listeners in `Start`, so handlers added to these
    /// events after `Start` do not reach the buttons.
    /// </summary>
    public UnityAction OnGameStart;
    public UnityAction OnPaused;
    public UnityAction OnUnPaused;
    public UnityAction OnPausedRestart;
    public UnityAction OnPausedHome;
    public UnityAction OnGameEndRestart;
    public UnityAction OnGameEndHome;
    public UnityAction OnToggleTutorial;
    public UnityAction OnOpenLeaderboards;
    public UnityAction<UnityAction> Dialog;

    /// <summary>
    /// Holds the running warning fade so `FlashWarning` can stop it before starting a new one.
    /// </summary>
    IEnumerator _fadeInFadeOutWarning;
    /// <summary>
    /// Whether the action manager had actions on at load; only then are actions switched off before
    /// start and after game end, and on again at start.
    /// </summary>
    bool _actionsEnabled;
    int _finalScore;
    /// <summary>
    /// Set by `GameEndPrepareValues`; both are read later by `ShowGameOverScreen`, and
    /// `_finalScore` is also read by the share flow.
    /// </summary>
    float _lerpDuration;
    /// <summary>
    /// These two flags limit `OnApplicationPause` to the span between pressing start and game over.
    /// </summary>
    bool _gameOver;
    bool _gameStarted;

    /// <summary>
    /// Per-level preference keys set in `GameLoaded`; an unknown level leaves them unset.
    /// </summary>
    string playerPrefsIsPlayed;
    string playerPrefsHighscore;
    string playerPrefsTimesLost;

    // PRIVATE

    void ButtonClick() {
        _buttonClick.Play();
    }

    /// <summary>
    /// Runs at the end of `Start`, after every button is wired. It hides the warning overlay, fades
    /// in the background and holds off player actions until `GameStart`.
    /// </summary>
    void GameLoaded() {
        _warningEffect.canvasRenderer.SetAlpha(0f);
        _warningEffect.gameObject.SetActive(false);

        _uiBackground.gameObject.SetActive(true);
        ExtensionMethods.FadeInGraphic(this, _uiBackground, 1.5f, 0.5f);
        _inGameScreen.SetActive(false);

        // The action state is saved before it is switched off, so `GameStart` can restore it and
        // the pause system knows it too.
        _actionsEnabled = GameManager.Instance.ActionManager._enableActions;
        GameManager.Instance.PauseGame._actionsEnabled = _actionsEnabled;
        if (_actionsEnabled) {
            GameManager.Instance.ActionManager.EnableActions(false);
        }

        switch (_level) {
            case LevelName.SnakeSmash:
                playerPrefsIsPlayed = "SnakeSmashPlayed";
                playerPrefsHighscore = "SnakeSmashHighscore";
                playerPrefsTimesLost = "SnakeSmashTimesLost";
                break;

            case LevelName.CrateEscape:
                playerPrefsIsPlayed = "DropBoxPlayed";
                playerPrefsHighscore = "DropBoxHighscore";
                playerPrefsTimesLost = "DropBoxTimesLost";
                break;

            case LevelName.BungeeBlast:
                playerPrefsIsPlayed = "BungeeBlastPlayed";
                playerPrefsHighscore = "BungeeBlastHighscore";
                playerPrefsTimesLost = "BungeeBlastTimesLost";
                break;

            case LevelName.WheelOfMisfortune:
                playerPrefsIsPlayed = "WheelOfMisfortunePlayed";
                playerPrefsHighscore = "WheelOfMisfortuneHighscore";
                playerPrefsTimesLost = "WheelOfMisfortuneTimesLost";
                break;

            default:
                Debug.LogWarning("Unknown level loaded.");
                break;
        }

        _txtPausedBestScore.text = string.Format("Best  score\n{0}", PlayerPrefs.GetInt(playerPrefsHighscore));

        // A stored 0 means the level was never played: the tutorial fades in after 0.8s over 0.6s,
        // and the flag is written so later loads skip it.
        int isPlayed = PlayerPrefs.GetInt(playerPrefsIsPlayed);

        if (isPlayed == 0) {
            StartCoroutine(EnableAndFadeInTutorial(0.8f, 0.6f));
            PlayerPrefs.SetInt(playerPrefsIsPlayed, 1);
        }

        switch (_level) {
            case LevelName.SnakeSmash:
                GA.SnakeSmash_Started();
                break;

            case LevelName.CrateEscape:
                GA.CrateEscape_Started();
                break;

            case LevelName.BungeeBlast:
                GA.BungeeBlast_Started();
                break;

            case LevelName.WheelOfMisfortune:
                GA.WheelOfMisfortune_Started();
                break;

            default:
                Debug.LogWarning("Unknown level loaded.");
                break;
        }

        // The start button appears only after 1.4s, once the 1.5s background fade has a 0.5s head
        // start.
        StartCoroutine(ShowObjectAfter(_btnStart.gameObject, 1.4f));
    }

    protected IEnumerator EnableAndFadeInTutorial(float delay, float duration) {
        yield return new WaitForSeconds(delay);
        _tutorial.SetActive(true);
        ExtensionMethods.FadeInGraphic(this, _tutorial.GetComponent<Image>(), duration);
    }

    /// <summary>
    /// The background stays hidden during play. Its alpha is set to 0.78125 here so that later
    /// pause and game-over overlays show it part see-through.
    /// </summary>
    void GameStart() {
        _gameStarted = true;

        Color a = _uiBackground.color;

        _uiBackground.color = new Color(a.r, a.g, a.b, 0.78125f);
        _uiBackground.gameObject.SetActive(false);
        _btnStart.gameObject.SetActive(false);
        _inGameScreen.SetActive(true);

        if (_actionsEnabled) {
            GameManager.Instance.ActionManager.EnableActions(true);
        }

        if (_levelProgression == null) {
            Debug.LogWarning("Assign level progression (class that controls difficulty) to the UI.");
        } else {
            _levelProgression.StartLevel();
        }
    }

    /// <summary>
    /// Must run before `GameEnd`, because the game-over path reads these two values to animate the
    /// score.
    /// </summary>
    public void GameEndPrepareValues(int finalScore, float scoreLerpDuration) {
        _finalScore = finalScore;
        _lerpDuration = scoreLerpDuration;
    }

    /// <summary>
    /// Counts the loss in `PlayerPrefs` before `ShowAdvert` reads that count. The call order makes
    /// the current loss part of the threshold check.
    /// </summary>
    public void GameEnd() {
        _gameOver = true;

        _inGameScreen.SetActive(false);

        if (_actionsEnabled) {
            Debug.Log("ACTIONS ENABLED? " + _actionsEnabled);
            GameManager.Instance.ActionManager.EnableActions(false);
        }

        int timesLost = PlayerPrefs.GetInt(playerPrefsTimesLost) + 1;
        PlayerPrefs.SetInt(playerPrefsTimesLost, timesLost);

        ShowAdvert();
    }

    private void ShowAdvert() {

        Debug.Log(playerPrefsTimesLost + " " + PlayerPrefs.GetInt(playerPrefsTimesLost));
        // No ad shows before the third loss. After that, `Random.Range(0, 100)` returns an integer
        // from 0 to 99, so values 0–34 give a 35% chance of an ad. For example, a roll of 20 shows
        // the ad and 50 goes straight to the game-over screen.
        if (PlayerPrefs.GetInt(playerPrefsTimesLost) >= 3) {

            int randomNumber = Random.Range(0, 100);
            Debug.Log("Advert randomNumber = " + randomNumber);
            if (randomNumber < 35) {
                // Audio stays paused while the interstitial runs; `OnInterstitialReady` restores
                // it whether or not the ad succeeded.
                AudioListener.pause = true;
                GA.Adverts_Interstitial_Requested();
                ShowActivityIndicator();
                GameManager.Instance.AdvertManager.SPShowInterstitialAd((bool success, string message) => { OnInterstitialReady(success, message); });
            } else {
                ShowGameOverScreen();
            }
        } else {
            ShowGameOverScreen();
        }
    }

    /// <summary>
    /// Success only picks which analytics event is sent; both outcomes lead to the game-over
    /// screen.
    /// </summary>
    void OnInterstitialReady(bool success, string message) {
        if (success) {
            GA.Adverts_Interstitial_Shown();
        } else {
            GA.Adverts_Interstitial_Failed();
        }

        AudioListener.pause = false;
        // `HideActivityIndicator` deactivates the background, so `ShowGameOverScreen` must come
        // after it to turn it back on.
        HideActivityIndicator();
        ShowGameOverScreen();
    }

    private void ShowGameOverScreen() {
        _uiBackground.gameObject.SetActive(true);
        _gameOverScreen.SetActive(true);
        LerpScore(_finalScore, _lerpDuration);
    }

    /// <summary>
    /// Copies the live score text into the paused screen and hides the combo panel until
    /// `GameUnPaused` restores it.
    /// </summary>
    void GamePaused() {
        Debug.Log("Paused");

        _uiBackground.gameObject.SetActive(true);
        _pausedScreen.SetActive(true);

        GameManager.Instance.PauseGame.Pause(false);

        _inGameScreen.SetActive(false);
        _txtPausedScore.text = _txtCurrentScore.text;

        Combo.SetActive(false);
    }

    /// <summary>
    /// The confirm dialog is also closed, in case a restart or quit prompt was left open when
    /// resuming.
    /// </summary>
    void GameUnPaused() {
        _dialog.SetActive(false);
        _uiBackground.gameObject.SetActive(false);
        _pausedScreen.SetActive(false);

        GameManager.Instance.PauseGame.Unpause();
        _inGameScreen.SetActive(true);

        Combo.SetActive(true);
    }

    void ToggleTutorial() {
        _tutorial.SetActive(!_tutorial.activeInHierarchy);
    }

    void OpenLeaderboards() {
        LeaderboardController.OpenLeaderboards(_level);
    }

    /// <summary>
    /// The pause is lifted before the current scene is reloaded, so the new scene does not start
    /// paused.
    /// </summary>
    void Replay() {
        GameManager.Instance.PauseGame.Unpause();
        Application.LoadLevel(Application.loadedLevel);
    }

    /// <summary>
    /// Does not write the preference itself. It reads the stored "Sound" value, sets every sound
    /// button sprite from it and passes the same value to the audio manager.
    /// </summary>
    void ToggleSound() {
        bool newSound = System.Convert.ToBoolean(PlayerPrefs.GetInt("Sound"));
        if (newSound) {
            for (int i = 0; i < _btnSoundImage.Length; i++) {
                _btnSoundImage[i].sprite = _soundOn;
            }
        } else {
            for (int i = 0; i < _btnSoundImage.Length; i++) {
                _btnSoundImage[i].sprite = _soundOff;
            }
        }

        GameManager.Instance.AudioManager.EnableSound(newSound);
    }

    /// <summary>
    /// Replaces existing 'Continue' listener to 'Restart'
    /// </summary>
    void ConfirmRestart() {
        _dialog.SetActive(true);
        _btnContinue.GetComponentInChildren<Text>().text = "Restart";
        _btnContinue.onClick.RemoveAllListeners();
        // `RemoveAllListeners` clears only listeners added from script. This way the shared
        // continue button runs just the latest confirmed action.
        _btnContinue.onClick.AddListener(() => { PauseRestart(); ButtonClick(); });
    }

    /// <summary>
    /// Replaces existing 'Continue' listener to 'Quit'
    /// </summary>
    void ConfirmHome() {
        _dialog.SetActive(true);
        _btnContinue.GetComponentInChildren<Text>().text = "Quit";
        _btnContinue.onClick.RemoveAllListeners();
        _btnContinue.onClick.AddListener(() => { PauseHome(); ButtonClick(); });
    }

    /// <summary>
    /// Reports a pause-screen restart for the current level, then reloads the scene.
    /// `GameOverRestart` does the same from the end screen with different events.
    /// </summary>
    void PauseRestart() {
        switch (_level) {
            case LevelName.SnakeSmash:
                GA.SnakeSmash_Quit_PauseScreen_RestartButton();
                break;

            case LevelName.CrateEscape:
                GA.CrateEscape_Quit_PauseScreen_RestartButton();
                break;

            case LevelName.BungeeBlast:
                GA.BungeeBlast_Quit_PauseScreen_RestartButton();
                break;

            case LevelName.WheelOfMisfortune:
                GA.WheelOfMisfortune_Quit_PauseScreen_RestartButton();
                break;

            default:
                Debug.LogWarning("Pause restart is not reporting to Game Analytics");
                break;
        }

        Replay();
    }

    void GameOverRestart() {
        switch (_level) {
            case LevelName.SnakeSmash:
                GA.SnakeSmash_Quit_EndLevelScreen_RestartButton();
                break;

            case LevelName.CrateEscape:
                GA.CrateEscape_Quit_EndLevelScreen_RestartButton();
                break;

            case LevelName.BungeeBlast:
                GA.BungeeBlast_Quit_EndLevelScreen_RestartButton();
                break;

            case LevelName.WheelOfMisfortune:
                GA.WheelOfMisfortune_Quit_EndLevelScreen_RestartButton();
                break;

            default:
                Debug.LogWarning("Pause restart is not reporting to Game Analytics");
                break;
        }

        Replay();
    }

    void MainMenu() {
        GameManager.Instance.PauseGame.Unpause();
        Application.LoadLevel("MainMenu");
    }

    /// <summary>
    /// Closes the dialog and paused screen and shows the device activity indicator while the main
    /// menu scene loads.
    /// </summary>
    void PauseHome() {
        switch (_level) {
            case LevelName.SnakeSmash:
                GA.SnakeSmash_Quit_PauseScreen_HomeButton();
                break;

            case LevelName.CrateEscape:
                GA.CrateEscape_Quit_PauseScreen_HomeButton();
                break;

            case LevelName.BungeeBlast:
                GA.BungeeBlast_Quit_PauseScreen_HomeButton();
                break;

            case LevelName.WheelOfMisfortune:
                GA.WheelOfMisfortune_Quit_PauseScreen_HomeButton();
                break;

            default:
                Debug.LogWarning("Pause home is not reporting to Game Analytics");
                break;
        }

        _dialog.SetActive(false);
        _pausedScreen.SetActive(false);

        Device.ShowActivityIndicator();

        MainMenu();
    }

    void GameOverHome() {
        switch (_level) {
            case LevelName.SnakeSmash:
                GA.SnakeSmash_Quit_EndLevelScreen_HomeButton();
                break;

            case LevelName.CrateEscape:
                GA.CrateEscape_Quit_EndLevelScreen_HomeButton();
                break;

            case LevelName.BungeeBlast:
                GA.BungeeBlast_Quit_EndLevelScreen_HomeButton();
                break;

            case LevelName.WheelOfMisfortune:
                GA.WheelOfMisfortune_Quit_EndLevelScreen_HomeButton();
                break;

            default:
                Debug.LogWarning("Gameover home button is not reporting to Game Analytics");
                break;
        }

        MainMenu();
    }

    public void LerpScore(int finalScore, float lerpDuration) {
        StartCoroutine(LerpScoreCoroutine(finalScore, lerpDuration));
    }

    /// <summary>
    /// The high-score comparison runs first, using this level's key. The panel is shown only after
    /// the count-up ends.
    /// </summary>
    IEnumerator LerpScoreCoroutine(int finalScore, float duration) {

        HighScore.CompareCurrentScoreWithPreviousScore(finalScore, playerPrefsHighscore);

        float timeElapsed = 0.0f;
        float timePercentage = 0.0f;
        float piOnTwo = Mathf.PI / 2.0f;
        int displayedScore = 0;

        // Exact float comparison is fine here because `Mathf.Min` clamps the ratio to exactly 1.0
        // once the elapsed time reaches the duration. A duration of 0 gives an infinite ratio on
        // the first frame with positive `deltaTime`, clamped to 1, so the loop ends at once.
        while (timePercentage != 1.0f) {
            timeElapsed += Time.deltaTime;
            timePercentage = Mathf.Min(1.0f, timeElapsed / duration);

            // Sine easing counts fast at first and slows at the end. For example, with a final
            // score of 100 and a duration of 2s, at 1s the ratio is 0.5, sin(π/4) ≈ 0.707, and 70
            // is shown.
            int score = (int)Mathf.Lerp(0, finalScore, Mathf.Sin(timePercentage * piOnTwo));

            if (displayedScore != score) {
                // Calls `Play` once per point gained this frame; a negative change plays nothing.
                for (int ticks = 0; ticks < score - displayedScore; ticks++) {
                    _scoreTick.Play();
                }

                displayedScore = score;
                _txtGameOverScore.text = displayedScore.ToString();
            }

            yield return new WaitForEndOfFrame();
        }

        HighScore.ShowPanel();
    }

    public IEnumerator ShowObjectAfter(GameObject obj, float waitDelay) {
        yield return new WaitForSeconds(waitDelay);
        obj.SetActive(true);
    }

    /// <summary>
    /// An `IEnumerator` cannot be rewound, so a fresh fade is built each time. `Awake` creates the
    /// first one so that this stop call always has a target.
    /// </summary>
    public void FlashWarning() {
        StopCoroutine(_fadeInFadeOutWarning);
        _fadeInFadeOutWarning = ExtensionMethods.FadeInFadeOut(_warningEffect, 0.1f, 0.2f, 0.4f);
        StartCoroutine(_fadeInFadeOutWarning);
    }

    /// <summary>
    /// Blends the score text toward the given colour and pulses its scale to 1.2, giving feedback
    /// for each score change.
    /// </summary>
    public void FlashScore(Color color) {
        ExtensionMethods.BlendColor(this, _txtCurrentScore, color, 0.3f, 0.2f, 0.3f);
        ExtensionMethods.Pulse(this, _txtCurrentScore.rectTransform, 1.2f, 0.2f, 0.1f, 0.2f);
    }

    public void FlashCoundown(Color color) {
        ExtensionMethods.BlendColor(this, _txtCountdown, color, 0.3f, 0.2f, 0.3f);
        ExtensionMethods.Pulse(this, _txtCountdown.rectTransform, 1.2f, 0.2f, 0.1f, 0.2f);
    }

    /// <summary>
    /// The flash starts before the new value is written, and both use the same text element.
    /// </summary>
    public void UpdateScore(int score, Color color) {
        FlashScore(color);
        _txtCurrentScore.text = score.ToString();
    }

    public void UpdateCountdown(string countdown) {
        _txtCountdown.text = countdown.ToString();
    }

    public void AddEventToButton(Button button, UnityAction newMethod) {
        button.onClick.AddListener(newMethod);
    }

    /// <summary>
    /// The background doubles as a blocker behind the device indicator; hiding the indicator hides
    /// it again.
    /// </summary>
    public void ShowActivityIndicator() {
        _uiBackground.gameObject.SetActive(true);
        Device.ShowActivityIndicator();
    }

    public void HideActivityIndicator() {
        _uiBackground.gameObject.SetActive(false);
        Device.HideActivityIndicator();
    }

    /// <summary>
    /// Registered in `Awake` as the leaderboard failure callback. The message then fades out over
    /// 6s.
    /// </summary>
    private void ShowErrorMessage() {
        _txtErrorMessage.text = "Connection   to  Google  Play  failed";
        ExtensionMethods.FadeOutGraphic(this, _txtErrorMessage, 6f);
    }

    private void ShowFacebookError() {
        _txtErrorMessage.text = "Connection   to  Facebook  failed";
        ExtensionMethods.FadeOutGraphic(this, _txtErrorMessage, 6f);
    }

    ///////////////////////////////////////////////////////////////
    //  FACEBOOK
    ///////////////////////////////////////////////////////////////

    public void SocialShare() {
        // If the player is signed in, post the score.
        if (GameManager.Instance.Facebook.IsSignedIn) {
            GameManager.Instance.Facebook._FBActions.PostRandomFacebookMessage(_finalScore, _level);
        } else {
            // Otherwise attempt to sign the player in and post afterwards.
            GameManager.Instance.Facebook.SignIn(OnFacebookSignInSuccess, OnFacebookSignInFailed);
        }
    }

    /// <summary>
    /// Posts the same score message that `SocialShare` posts directly when the player is already
    /// signed in.
    /// </summary>
    void OnFacebookSignInSuccess() {
        Debug.Log("Facebook signed in");

        GameManager.Instance.Facebook._FBActions.PostRandomFacebookMessage(_finalScore, _level);
    }

    /// <summary>
    /// Shows the error text with the same 6s fade as the leaderboard error.
    /// </summary>
    void OnFacebookSignInFailed() {
        Debug.Log("Facebook signed out");

        ShowFacebookError();
    }

    ///////////////////////////////////////////////////////////////
    //  INITIALISATION
    ///////////////////////////////////////////////////////////////

    void Awake() {
        // Builds the first warning fade so `FlashWarning` has an enumerator to stop on its first
        // call.
        _fadeInFadeOutWarning = ExtensionMethods.FadeInFadeOut(_warningEffect, 0.1f, 0.2f, 0.4f);
        Combo.FadeOutComboHits();

        // Must run in `Awake`, before `Start` copies these events into the button listeners.
        OnGameStart += GameStart;
        OnPaused += GamePaused;
        OnUnPaused += GameUnPaused;
        OnPausedRestart += ConfirmRestart;
        OnGameEndRestart += GameOverRestart;
        OnPausedHome += ConfirmHome;
        OnGameEndHome += GameOverHome;
        OnToggleTutorial += ToggleTutorial;
        OnOpenLeaderboards += OpenLeaderboards;

        // These are static callbacks on `LeaderboardController`. Assigning them here replaces any
        // handlers left over from an earlier scene.
        LeaderboardController.OnLoggedIn = null;
        LeaderboardController.OnFailedToShowLeaderboard = ShowErrorMessage;

        // Inverted read: a stored 0 (or a missing key) means sound is on, and a stored 1 means
        // off.
        bool isOn = !System.Convert.ToBoolean(PlayerPrefs.GetInt("Sound"));

        if (isOn) {
            for (int i = 0; i < _btnSoundImage.Length; i++) {
                _btnSoundImage[i].sprite = _soundOn;
            }
        } else {
            for (int i = 0; i < _btnSoundImage.Length; i++) {
                _btnSoundImage[i].sprite = _soundOff;
            }
        }

        GameManager.Instance.AudioManager.EnableSound(isOn);

        Combo.SetActive(false);
        Combo.ComboShown = false;
        // Static state: the score modifier and the combo panel are reset, so a reloaded scene
        // starts without the last run's combo.
        ComboPanel.scoreModifier = 1;

        if (Debug.isDebugBuild) {
            _fpsCounter.SetActive(true);
        } else {
            _fpsCounter.SetActive(false);
        }

        // Loads a sprite named "Tutorial" plus the level name, for example "TutorialSnakeSmash".
        // `Resources.Load` returns null when no such asset exists.
        var sprite = Resources.Load<Sprite>(string.Format("Tutorial{0}", _level.ToString()));
        _btnHideTutorial.GetComponent<Image>().sprite = sprite;
    }

    void Start() {
        _btnStart.onClick.AddListener(OnGameStart);
        // `+` combines the delegates now, so each click runs the state handler first and then the
        // click sound. The start button gets no click sound.
        _btnPause.onClick.AddListener(OnPaused + ButtonClick);
        _btnResume.onClick.AddListener(OnUnPaused + ButtonClick);
        _btnPausedRestart.onClick.AddListener(OnPausedRestart + ButtonClick);
        _btnGameEndRestart.onClick.AddListener(OnGameEndRestart + ButtonClick);
        _btnPausedHome.onClick.AddListener(OnPausedHome + ButtonClick);
        _btnGameEndHome.onClick.AddListener(OnGameEndHome + ButtonClick);
        _btnShowTutorial.onClick.AddListener(OnToggleTutorial + ButtonClick);
        _btnHideTutorial.onClick.AddListener(OnToggleTutorial + ButtonClick);
        _btnLeaderboards.onClick.AddListener(OnOpenLeaderboards + ButtonClick);
        _btnShare.onClick.AddListener(() => { SocialShare(); ButtonClick(); });
        _btnCancel.onClick.AddListener(() => { _dialog.SetActive(false); ButtonClick(); });

        // Each sound button gets its own listener, and all of them call the same `ToggleSound`.
        for (int i = 0; i < _btnSound.Length; i++) {
            _btnSound[i].onClick.AddListener(() => { ToggleSound(); ButtonClick(); });
        }

        GameLoaded();
    }

    /// <summary>
    /// When the app is sent to the background mid-game, the game pauses itself through the same
    /// path as the pause button. Returning to the app does not resume; the player uses the resume
    /// button.
    /// </summary>
    void OnApplicationPause(bool isPaused) {
        if (!_gameOver && _gameStarted) {
            if (isPaused) {
                OnPaused.Invoke();
            }
        }
    }
}
