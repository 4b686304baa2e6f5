/*
 * Smoke puff that drifts left, grows by 0.5 scale per second from 0.1, and deactivates itself
 * after _timeUntilDestroy seconds.
 */
using UnityEngine;

public class ShipSmoke : MonoBehaviour
{
    public float _timeUntilDestroy = 1f;
    private float size;
    private float _destroyTimer;
    public float _speed = 2f;
    public float _usedSpeed;

    /// <summary>
    /// Resets growth and lifetime so a reused puff starts fresh.
    /// </summary>
    void OnEnable()
    {
        size = 0;
        _destroyTimer = _timeUntilDestroy;
    }

    public void SetSpeed(float s)
    {
        // Base speed plus a small random spread plus the caller's extra speed.
        _usedSpeed = _speed + Random.Range(0.1f, 0.5f) + s;
    }

    void Update()
    {

        transform.Translate(-Time.deltaTime * _usedSpeed, 0, 0);
        size = size + Time.deltaTime / 2;
        Vector3 newScale = transform.localScale;
        newScale.x = 0.1f + size;
        newScale.y = 0.1f + size;

        transform.localScale = newScale;

        _destroyTimer -= Time.deltaTime;

        if (_destroyTimer < 0)
        {
            this.gameObject.SetActive(false);
        }
    }
}
