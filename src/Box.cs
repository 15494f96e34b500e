/*
 * Drives one pooled, physics-driven box. It reports a floor landing, a drop into a mine cart, or
 * contact with a layer-8 object through its three delegate fields, and runs a visible countdown
 * once attached. The disabling flag is raised when a floor or cart result is reported and cleared
 * only when a fade coroutine finishes, so each life yields at most one of those two results.
 * Layers gate pickup: Awake puts the box on "Player", MakeInteractable moves it to
 * "PickUpObjects", and a "NoReturn" contact moves it back.
 */
using UnityEngine;
using UnityEngine.Events;
using System.Collections;
using UnityEngine.UI;

public class Box : MonoBehaviour {

#region Variables
    /// <summary>
    /// Set once a floor or cart result has been reported; it blocks further reports until a fade
    /// coroutine resets it.
    /// </summary>
    [HideInInspector]
    public bool disabling = false;
    private Renderer _cachedRenderer;
	private Transform _cachedTransform;
	private Rigidbody _cachedRigidbody;

    public GameAction OnHitTracks;
    public ScoreDelegate OnEnterCart;
    public UnityAction<Box> OnAttached;

    public Shader _diffuse;
    public Shader _transparentDiffuse;

    public Text txtTime;
    /// <summary>
    /// Seconds the countdown starts from; Timeout counts down a copy, so this field keeps its
    /// value.
    /// </summary>
    public int timeRemaining;

    private int _layerInteractable;
    private int _layerNotInteractable;
#endregion

#region Setters And Getters
    public Vector3 Position
    {
        get { return _cachedTransform.position; }
        set { _cachedTransform.position = value; }
    }
#endregion

#region Methods
    public void MakeInteractable()
    {
        this.gameObject.layer = _layerInteractable;
    }
    
    public void SpawnAt(Vector3 position)
    {
        // Physics state is cleared before teleporting so a reused box doesn't keep momentum from
        // its previous drop.
        _cachedRigidbody.velocity = Vector3.zero;
        _cachedRigidbody.angularVelocity = Vector3.zero;
        this.Position = position;
        _cachedTransform.rotation = Quaternion.identity;
    }

    public void FadeOutDisable(float duration)
    {
        StartCoroutine(FadeOutDisableCoroutine(duration));
    }

    public void FadeOut(float duration)
    {
        StartCoroutine(FadeOutCoroutine(duration));
    }

    public void StartTimer()
    {
        StartCoroutine(Timeout());
    }

    public void StopTimer()
    {
        // Stops every coroutine on this box, including a running fade, not only the countdown.
        StopAllCoroutines();
        txtTime.gameObject.SetActive(false);
    }

    public void SetTimer(int time)
    {
        timeRemaining = time;
        txtTime.text = timeRemaining.ToString();
    }
#endregion

#region Coroutines
    
    private IEnumerator FadeOutDisableCoroutine(float duration)
    {
        // The fade uses the transparent shader; after the wait the box is deactivated, then alpha
        // and the opaque shader are restored so the pooled box looks normal when reactivated.
        _cachedRenderer.material.shader = _transparentDiffuse;
        this.FadeOutObject(_cachedRenderer, duration);
        yield return new WaitForSeconds(duration);
        _cachedRigidbody.velocity = Vector3.zero;
        _cachedRigidbody.angularVelocity = Vector3.zero;
        gameObject.SetActive(false);
        disabling = false;
        _cachedRenderer.material.SetFloat("_Alpha", 1);
        _cachedRenderer.material.shader = _diffuse;
    }

    private IEnumerator FadeOutCoroutine(float duration)
    {
        // Same fade as FadeOutDisableCoroutine, but the box stays active so it can be moved and
        // reused in place.
        _cachedRenderer.material.shader = _transparentDiffuse;
        this.FadeOutObject(_cachedRenderer, duration);
        yield return new WaitForSeconds(duration);
        _cachedRigidbody.velocity = Vector3.zero;
        _cachedRigidbody.angularVelocity = Vector3.zero;
        disabling = false;
        _cachedRenderer.material.SetFloat("_Alpha", 1);
        _cachedRenderer.material.shader = _diffuse;
    }

    private IEnumerator Timeout()
    {
        txtTime.gameObject.SetActive(true);
        // Counts down once per second: timeRemaining 9 shows 9 down to 0 over nine seconds, while
        // 0 or less skips the loop and detaches the PickupBandage at once.
        int time = timeRemaining;
        txtTime.text = time.ToString();
        while (0 < time)
        {
            yield return new WaitForSeconds(1);
            time--;
            txtTime.text = time.ToString();
        }
        txtTime.gameObject.SetActive(false);
        GameManager.Instance.BandageManager.Detach(GameManager.Instance.BandageManager.PickupBandage);
    }
#endregion

#region Unity Methods
    private void Awake()
    {
        _cachedRenderer = GetComponent<Renderer>();
		_cachedTransform = transform;
        _cachedRigidbody = GetComponent<Rigidbody>();

        _layerInteractable = LayerMask.NameToLayer("PickUpObjects"); ;
        _layerNotInteractable = LayerMask.NameToLayer("Player");

        // Starts out non-interactable until MakeInteractable is called.
        gameObject.layer = _layerNotInteractable;
    }

    private void OnCollisionEnter(Collision collision)
    {
        if (collision.gameObject.layer == 8)
        {
            OnAttached(this);
            StartTimer();
        }
        else if (collision.gameObject.CompareTag("NoReturn"))
        {
            gameObject.layer = _layerNotInteractable;
            Debug.Log("No return!");
        }
        else if (!disabling && collision.gameObject.CompareTag("Floor"))
        {
            // Cancels the countdown so Timeout can't detach the bandage for a box already lost.
            StopAllCoroutines();
            disabling = true;
            OnHitTracks();
        }
    }

    private void OnTriggerEnter(Collider collision)
    {
        if (collision.gameObject.CompareTag("NoReturn"))
        {
            gameObject.layer = _layerNotInteractable;
            Debug.Log("No return!");
        }

        if (!disabling && collision.gameObject.CompareTag("MineCart"))
        {
            StopAllCoroutines();
            disabling = true;
            Cart cart = collision.GetComponent<Cart>();
            OnEnterCart(cart._score);
            cart.EmitScarabs();
        }
    }
#endregion
}
