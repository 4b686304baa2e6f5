using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Common behaviour for all ship controllers: setup, touch input, collisions, the crash fall, the
/// continue and result dialogs, and the blink after a respawn.
/// </summary>
public class ShipBase : MonoBehaviour
{
    public ObjectPooler _shipSmokePool;
    public AudioClip crashAudio;
    public AudioClip _coinAudio;
    public AudioClip _engineAudio;
    public float _rotateSpeed;
    public Transform _flamePrefab;
    protected int _oma_input;
    protected int _moneyCollected = 0;
    protected float _waitTime = 0;
    protected float _angle = 0;
    private bool _crashedOnce = false;
    public Transform _explosionParticle;
    private Vector3 _crashPosition;
    private Quaternion _originalRotation;
    protected SpriteRenderer _shipSprite;
    public float _flickTime;
    protected AudioSource _audioSource;
    public bool _immortal = false;
    protected float _pitch = 1.0f;
    public float _pitchIncMultiplier = 1f;
    public float _pitchDecMultiplier = 1f;
    public float _pitchMaxValue = 2f;

    protected void BaseStart()
    {
        // These absolute scene paths must exist, or the lookups fail.
        _shipSmokePool = transform.Find("/Pools/ShipSmokePool").GetComponent<ObjectPooler>();
        _explosionParticle = transform.Find("/CFXM_Explosion");

        // Resets time to normal speed, in case it was left paused or slowed on entry.
        Time.timeScale = 1f;
        if (GameManager._instance._doNotCreateShip)
        {
            this.name = "Ship";
            // A ship size of 11 gives scale 0.75 and a size of 0 gives 1.75, so a larger size
            // means a smaller ship.
            float size = 0.75f + (11 - GameManager._instance.GetCurrentShipSize()) / 11f;
            transform.localScale = new Vector3(size, size);
        }

        _shipSprite = GetComponent<SpriteRenderer>();
        if (_shipSprite == null)
        {
            // Some ships keep their sprite on the first child instead of the root.
            _shipSprite = transform.GetChild(0).GetComponent<SpriteRenderer>();
        }

        _originalRotation = transform.rotation;

        _audioSource = GetComponent<AudioSource>();
    }

    /// <summary>
    /// Only the first touch counts: the left half of the screen gives -1, the right half +1, and no
    /// touch gives 0.
    /// </summary>
    protected void ReadInput()
    {
        if (Input.touchCount > 0)
        {
            if (Input.GetTouch(0).position.x < Screen.width / 2)
            {
                _oma_input = -1;
            }
            else
            {
                _oma_input = 1;
            }
        }
        else
        {
            _oma_input = 0;
        }
    }

    void OnTriggerEnter2D(Collider2D other)
    {
        // The state check means the crash logic runs once, because the first hit moves the state
        // out of running. While _immortal is set, rocks pass through.
        if (!_immortal && GameManager._instance._gameState == GameManager.GameState.running && other.name == "rock") //Crash
        {
            _crashPosition = transform.position;

            AudioManager.Instance.PlayClip(crashAudio);

            GameManager._instance._gameState = GameManager.GameState.crashedGoingDown;
            // This uses real time, so the crash dialog cannot open within 1 s of the hit, whatever
            // the time scale.
            _waitTime = Time.realtimeSinceStartup + 1;

            if (GameParticles.Instance != null && !GameParticles.Instance.goExplosion.activeSelf)
            {
                GameParticles.Instance.goExplosion.transform.position = transform.position;
                GameParticles.Instance.goExplosion.SetActive(true);
            }

            Transform flameItem = Instantiate(_flamePrefab);
            flameItem.SetParent(transform);
            flameItem.localScale = new Vector3(1f, 1f, 1f);
            flameItem.localPosition = new Vector3(0f, 0f, 0f);


        }
        else if (other.name == "CoinPrefab(Clone)")
        {
            AudioManager.Instance.PlayClip(_coinAudio);
            // Disabling the coin's collider stops the same coin from being counted again.
            other.GetComponent<CircleCollider2D>().enabled = false;
            CoinController cc = other.GetComponent<CoinController>();
            cc._collected = true;
            cc.goShinyStarsParticle.SetActive(true);
            int value = cc._value;
            _moneyCollected += value;
            GameManager._instance.ChangeMoney(value);
        }
    }

    /// <summary>
    /// Returns true whenever the game is not running, so controllers skip their input. While
    /// crashedGoingDown, it also plays the fall and opens the continue or result dialog.
    /// </summary>
    protected bool IsCrashed()
    {
        bool isDone = false;
        if (GameManager._instance._gameState != GameManager.GameState.running)
        {
            if (GameManager._instance._gameState == GameManager.GameState.crashedGoingDown)
            {
                // On a crash, ships with index below 3 raise the engine pitch toward 3, and ship 3
                // lowers it toward 0.
                if (GameManager._instance._shipIndex < 3)
                {
                    if (_pitch < 3)
                    {
                        _pitch += (Time.deltaTime) * 1;
                    }
                }
                else if (GameManager._instance._shipIndex == 3)
                {
                    if (_pitch > 0)
                    {
                        _pitch -= Time.deltaTime;
                    }
                }

                if (_audioSource != null && _audioSource.isPlaying)
                {
                    _audioSource.pitch = _pitch;
                }

                Vector3 pos = transform.position;

                // The nose is pushed down toward 25 degrees, and each frame the ship drops by
                // angle / 100.
                if (_angle < 0)
                    _angle += Time.deltaTime * 20;

                if (_angle < 25)
                    _angle += Time.deltaTime * 10;

                pos.y += -_angle / 100;
                if (pos.y > 4.7f)
                    pos.y = 4.7f;
                transform.position = pos;
                Vector3 facing = transform.eulerAngles;
                facing.z = -_angle;
                transform.eulerAngles = facing;
                if (pos.y < -6 && Time.realtimeSinceStartup > _waitTime)
                {
                    if (_audioSource)
                        _audioSource.Stop();
                    // A continue is offered at most once per ship instance, and only when a reward
                    // video is available.
                    if (!_crashedOnce && IxdanoSDK.AdManager.Instance.hasRewardVideo())
                    {
                        _crashedOnce = true;
                        GameManager._instance._gameState = GameManager.GameState.waitingForRestart;
                        InGameMenuHandler.Instance.OpenContinueDlg();
                        InGameMenuHandler.Instance.txtMoneyCollected.text = _moneyCollected.ToString() + " $";
                        _angle = 0;
                        transform.rotation = _originalRotation;
                    }
                    else
                    {
                        GameManager._instance._gameState = GameManager.GameState.crashed;


                        InGameMenuHandler.Instance.txtMoneyCollected.text = _moneyCollected.ToString() + " $";
                        InGameMenuHandler.Instance.OpenResultDlg();
                        GameManager._instance.ShipCrashed(InGameMenuHandler.Instance.txtDistance);
                    }

                }
            }
            isDone = true;
        }
        return isDone;
    }

    public void SetPitch(int inputValue)
    {
        _pitch = inputValue;
    }

    public void ResetToCrashedPosition()
    {
        transform.position = _crashPosition;
    }

    /// <summary>
    /// Toggles the sprite alpha every 0.1 s until _flickTime is used up, then shows the ship and
    /// clears _immortal. The caller sets _flickTime first. The coroutine restarts itself instead of
    /// looping.
    /// </summary>
    public IEnumerator FlickShip()
    {
        yield return new WaitForSeconds(.1f);
        _flickTime -= .1f;
        if (_shipSprite)
        {
            // The exact comparison holds because this code only ever sets alpha to 0 or 1.
            if (_shipSprite.color.a == 1)
            {
                Color newColor = _shipSprite.color;
                newColor.a = 0;
                _shipSprite.color = newColor;
            }
            else
            {
                Color newColor = _shipSprite.color;
                newColor.a = 1;
                _shipSprite.color = newColor;
            }
        }

        if (_flickTime > 0)
        {
            StartCoroutine(FlickShip());
        }
        else
        {
            Color newColor = _shipSprite.color;
            newColor.a = 1;
            _shipSprite.color = newColor;
            _immortal = false;
        }
    }
}
