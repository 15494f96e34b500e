/*
 * A collectable scarab that fades in where it is respawned, can disappear after a timeout, and
 * flies to the player when touched. Touching the player disables the trigger, stops any timeout,
 * and raises OnScarabCollected at once, before the flight. The object is deactivated 0.7 seconds
 * after arriving, which frees it for its pool.
 */
using UnityEngine;
using UnityEngine.Events;
using System.Collections;

public class PooledScarab : MonoBehaviour {

    #region Variables

    [HideInInspector]
    public bool disabling = false;
    [HideInInspector]
	public Transform _cachedTransform;
	protected Transform _player;
	public float _initialSpeed = 5f;
	protected float minDistance = 0.25f;

    protected ParticleSystem _takeEffect;
    protected SoundEffectManager _sound;

    protected SpriteRenderer _sprite;

    protected SphereCollider _trigger;

    protected IEnumerator _timeoutCoroutine;

    public UnityAction<PooledScarab> OnScarabCollected;
    public UnityAction OnScarabMissed;

    #endregion

    #region Setters And Getters
    public Vector3 Position
    {
        get { return _cachedTransform.position; }
        set { _cachedTransform.position = value; }
    }

    public Color Color
    {
        get { return _sprite.color; }
        set 
        {
            _sprite.color = value;
            // The particle start colour follows the sprite so the pickup burst matches the scarab.
            _takeEffect.startColor = value; 
        }
    }
    #endregion

    #region Methods
    public void RespawnAt(Vector3 position)
    {
        _cachedTransform.position = position;
        this.gameObject.SetActive(true);
        _sprite.enabled = true; 
        StartCoroutine(FadeIn(3));

        // The trigger is re-enabled here because OnTriggerEnter turns it off on collection.
        _trigger.enabled = true;
    }

    public void RespawnAt(Vector3 position, float timeout)
    {
        _cachedTransform.position = position;
        this.gameObject.SetActive(true);
        _sprite.enabled = true;
        StartCoroutine(FadeIn(3));

        _trigger.enabled = true;

        // The coroutine is kept in a field so that collecting the scarab stops it.
        _timeoutCoroutine = TimeoutCoroutine(timeout);
        StartCoroutine(_timeoutCoroutine);
    }
    #endregion

    #region Coroutines
    private IEnumerator TimeoutCoroutine(float time)
    {
        // On timeout the burst plays, the object hides half a second later, and OnScarabMissed
        // fires.
        yield return new WaitForSeconds(time);
        _takeEffect.Play();
        yield return new WaitForSeconds(0.5f);
        this.gameObject.SetActive(false);
        if(OnScarabMissed != null)
        {
            OnScarabMissed();
        }
    }

	protected IEnumerator MoveToPlayer()
	{
		float distance = Vector3.SqrMagnitude(_player.position - _cachedTransform.position);
		float speed = _initialSpeed;
		float totalTime = Time.deltaTime;

		// Squared distance is compared, so the flight stops within 0.5 units. The Lerp factor
		// rises each step: at 0.02 s steps with _initialSpeed 5, speed goes 5.2 then 5.5, and once
		// speed × deltaTime reaches 1 the scarab lands on the player.
		while (distance > minDistance)
		{
			_cachedTransform.position = Vector3.Lerp(_cachedTransform.position, _player.position, speed * Time.deltaTime);
			distance = Vector3.SqrMagnitude(_player.position - _cachedTransform.position);
			totalTime += Time.deltaTime;
			speed += _initialSpeed * totalTime;
			yield return new WaitForFixedUpdate();
		}
		_sprite.enabled = false;
        _sound.Play();
		_takeEffect.Play();
        // disabling keeps GetScarab from handing this scarab out before Disable has hidden it.
        disabling = true;
        StartCoroutine(Disable());
    }

    public IEnumerator Disable()
    {
        yield return new WaitForSeconds(0.7f);
        disabling = false;
        this.gameObject.SetActive(false);
    }

    protected IEnumerator FadeIn(float duration)
    {
        float elapsedTime = 0.0f;
        while (elapsedTime < duration)
        {
            elapsedTime += Time.deltaTime;
            // Only alpha changes, rising from near 0 to 1 over duration; the colour set before
            // respawn keeps its RGB.
            float val = Mathf.Lerp(0.0f, 1.0f, elapsedTime / duration);
            _sprite.color = new Color(_sprite.color.r, _sprite.color.g, _sprite.color.b, val);
            yield return null;
        }
    }
    #endregion

    #region Unity Methods
    protected void Awake()
    {
		_cachedTransform = transform;

        _takeEffect = GetComponentsInChildren<ParticleSystem>()[0];
        _sound = GetComponent<SoundEffectManager>();

        _sprite = GetComponentInChildren<SpriteRenderer>();

        _trigger = GetComponent<SphereCollider>();
    }

	protected void OnTriggerEnter(Collider other)
	{
		if (other.tag == "Player")
		{
			// Turning the trigger off first prevents a second collection while the scarab flies
			// in.
			_trigger.enabled = false;
			if (_timeoutCoroutine != null)
			{
				StopCoroutine(_timeoutCoroutine);
			}
			_player = GameManager.Instance.PlayerTransform;
            if (OnScarabCollected != null)
            {
                OnScarabCollected(this);
            }
			StartCoroutine(MoveToPlayer());			
		}
	}
    #endregion
}
