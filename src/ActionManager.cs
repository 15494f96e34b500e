/*
 * Turns touch gestures into player actions: a global tap shoots a band, a global pan drags a cut
 * line across bands, and a pan on this object's own PanGesture drives the slingshot. EnableActions
 * is the single switch: it sets the flag, enables the tap gesture and adds or removes the tap and
 * cut handlers. A slingshot can start only while the band manager reports its maximum attached
 * bands. While it is held, any detach reported by the manager cancels it.
 */
using UnityEngine;
using System.Collections;
using TouchScript.Gestures;
using System;

public class ActionManager : MonoBehaviour {

    #region Public Fields

    [HideInInspector]
    public bool _enableActions = true;
    /// <summary>
    /// Assigned to the rigidbody's centre of mass in Start; with the default the mass sits 0.8
    /// units up and 0.1 units back.
    /// </summary>
    public Vector3 _centerOfMassOffsetVector = new Vector3(0, 0.8f, -0.1f);

    #endregion

    #region Private Fields

    private Rigidbody _rb;
    private ShowPlayer _showPlayer;
    private BandageManager _bandageManager;
    private BandageCutter _bandageCutter;
    private SlingshotHandler _slingshotHandler;    
    /// <summary>
    /// This field and _pheroPanGesture both come from GetComponent&lt;PanGesture&gt;(), so they
    /// refer to the same component and EnableSlingShot also toggles the gesture whose events Start
    /// subscribes to.
    /// </summary>
    private PanGesture _playerPanGesture;
    private PanGesture _pheroPanGesture;
    private Vector2 _cutStartPos;
    private Vector2 _cutEndPos;
    private IEnumerator _enableActionsCoroutine;

    #endregion
    #region Properties
    public BandageManager BandageManager
    {
        get
        {
            return _bandageManager;
        }
    }

    public SlingshotHandler SlingshotHandler
    {
        get
        {
            return _slingshotHandler;
        }
    }

    public ShowPlayer ShowPlayer
    {
        get
        {
            return _showPlayer;
        }
    }

    #endregion
    #region Public Methods

    /// <summary>
    /// Stops the pending enumerator before starting a fresh one, so repeated calls restart the 0.1
    /// second wait instead of stacking. Awake creates the first enumerator so there is always one
    /// to stop.
    /// </summary>
    public void EnableActionWithDelay()
    {
        StopCoroutine(_enableActionsCoroutine);

        _enableActionsCoroutine = EnableActionWithDelayCoroutine();
        StartCoroutine(_enableActionsCoroutine);
    }

    private IEnumerator EnableActionWithDelayCoroutine()
    {
        yield return new WaitForSeconds(0.1f);
        EnableActions(true);
    }

    /// <summary>
    /// The tap gesture's enabled state is set directly, and the same flag then subscribes or
    /// unsubscribes the tap and cut handlers.
    /// </summary>
    public void EnableActions(bool isEnabled)
    {
        _enableActions = isEnabled;
        GameManager.Instance.GlobalTapGesture.enabled = isEnabled;
        EnableBandageShooting(isEnabled);
        EnableCutting(isEnabled);
        EnableSlingShot(isEnabled);
    }

    private void EnableBandageShooting(bool isEnabled)
    {
        if (isEnabled)
        {
            GameManager.Instance.GlobalTapGesture.Tapped += OnTap;
        }
        else
        {
            GameManager.Instance.GlobalTapGesture.Tapped -= OnTap;
        }
    }

    private void EnableCutting(bool isEnabled)
    {
        // Cut handlers change only if a BandageCutter exists and is enabled at the moment of the
        // call.
        if (_bandageCutter != null && _bandageCutter.enabled)
        {
            if (isEnabled)
            {
                GameManager.Instance.GlobalPanGesture.PanStarted += OnCutStart;
                GameManager.Instance.GlobalPanGesture.Panned += OnCutMove;
                GameManager.Instance.GlobalPanGesture.PanCompleted += OnCutEnd;
            }
            else
            {
                GameManager.Instance.GlobalPanGesture.PanStarted -= OnCutStart;
                GameManager.Instance.GlobalPanGesture.Panned -= OnCutMove;
                GameManager.Instance.GlobalPanGesture.PanCompleted -= OnCutEnd;
            }
        }
    }

    public void EnableSlingShot(bool isEnabled)
    {
        _pheroPanGesture.enabled = isEnabled;
    }
    #endregion

    #region Private Methods

    private void OnSlingRelease()
    {
        _bandageManager.DetachAll();
    }

    #endregion

    #region Unity Methods

    protected void Awake()
    {
        _bandageManager = GetComponent<BandageManager>();
        _slingshotHandler = GetComponent<SlingshotHandler>();
        _showPlayer = GetComponent<ShowPlayer>();
        _playerPanGesture = GetComponent<PanGesture>();
        _bandageCutter = GetComponent<BandageCutter>();
        _rb = GetComponent<Rigidbody>();
        _pheroPanGesture = GetComponent<PanGesture>();
        _enableActionsCoroutine = EnableActionWithDelayCoroutine();
    }

    protected void Start()
    {
        _playerPanGesture.PanStarted += OnPanStarted;
        _playerPanGesture.PanCompleted += OnPanComplete;
        _rb.centerOfMass = _centerOfMassOffsetVector;
    }

    protected void OnTap(object sender, EventArgs e)
    {           
            if (_slingshotHandler.IsSlinging == false)
            {
                _bandageManager.ShootNewBandage(GameManager.Instance.GlobalTapGesture.ScreenPosition);
            }              
    }

    /// <summary>
    /// A slingshot starts only when exactly the maximum number of bands is attached. Listening for
    /// detaches from here on lets a band cut or lost mid-pull cancel the shot.
    /// </summary>
    private void OnPanStarted(object sender, EventArgs e)
    {
        if (_bandageManager.MaxBandagesAttached)
        {
            _slingshotHandler.StartSlingShot(_playerPanGesture.ScreenPosition);
            _bandageManager.OnBandageDetached += OnBandageDetached;
        }
    }

    /// <summary>
    /// Unsubscribing before Shoot means a detach caused by the shot itself does not reach
    /// OnBandageDetached and cancel it.
    /// </summary>
    private void OnPanComplete(object sender, EventArgs e)
    {
        if (_slingshotHandler.IsSlinging)
        {
            _bandageManager.OnBandageDetached -= OnBandageDetached;
            _slingshotHandler.Shoot();
        }
    }

    protected void OnBandageDetached(Bandage bandage)
    {
        if (_slingshotHandler.IsSlinging)
        {
            _bandageManager.OnBandageDetached -= OnBandageDetached;
            _slingshotHandler.CancelSlingshot();
        }
    }

    private void OnCutStart(object sender, EventArgs e)
    {
        _cutStartPos = GameManager.Instance.GlobalPanGesture.ScreenPosition;
        _bandageCutter.StartEffect();
    }

    /// <summary>
    /// Each move cuts only the stretch from the previous pan position to the current one, then
    /// advances the start. For example, a pan through screen points (100,100), (120,110) and
    /// (140,130) tests two short segments.
    /// </summary>
    private void OnCutMove(object sender, EventArgs e)
    {
        _cutEndPos = GameManager.Instance.GlobalPanGesture.ScreenPosition;
        _bandageCutter.Cut(_cutStartPos, _cutEndPos);
        _cutStartPos = _cutEndPos;
    }

    private void OnCutEnd(object sender, EventArgs e)
    {
        _bandageCutter.EndEffect();
    }
    #endregion
}
