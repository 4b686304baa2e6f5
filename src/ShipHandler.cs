using UnityEngine;

/// <summary>
/// Tilt-steered ship. Index 1 tilts up or down by screen side; index 2 tilts up on any touch and
/// drifts back down when released.
/// </summary>
public class ShipHandler : ShipBase
{
    public float _xSpeedIncrease;
    public bool _moveShipX, _rotateBoost;
    public Transform _smokeItem;

    private float _y_offset;
    private float _smokeTimer = 0;
    private float _keyDownTimer = 0;
    public float _timeBetweenSmokeItems;
    private float _ship2MaxAngle = 10f;

    void Start()
    {
        BaseStart();
        _smokeTimer = _timeBetweenSmokeItems;
    }

    void Update()
    {
        if (IsCrashed())
            return;

        ReadInput();

        Vector3 newPosition = transform.position;

        MoveShip(newPosition);

        // A negative angle moves the ship up. At 45 degrees it moves 0.45 per frame, so speed
        // depends on frame rate.
        newPosition.y += -_angle / 100;
        if (newPosition.y > 4.7f)
            newPosition.y = 4.7f;
        if (newPosition.y < -4.7f)
            newPosition.y = -4.7f;

        // At the top or bottom edge, a tilt pointing further out is unwound so the ship levels
        // off.
        if (newPosition.y == 4.7f && _angle < 0)
        {
            _angle += Time.deltaTime * _rotateSpeed;
        }
        else if (newPosition.y == -4.7f && _angle > 0)
        {
            _angle -= Time.deltaTime * _rotateSpeed;
        }

        _smokeTimer -= Time.deltaTime;

        if (_keyDownTimer > 0)
        {
            if (_pitch < _pitchMaxValue)
            {
                _pitch += (Time.deltaTime) * _pitchIncMultiplier;
            }
            else
            {
                _pitch = _pitchMaxValue;
            }

            if (_smokeTimer < 0)
            {
                // Smoke comes faster the longer input is held, down to one puff per 0.05 s. Hold
                // time is capped at 0.7, which caps the extra smoke speed at 2.8.
                _smokeTimer = 0.1f - _keyDownTimer;
                if (_smokeTimer < 0.05f)
                    _smokeTimer = 0.05f;
                if (_keyDownTimer > 0.7f)
                    _keyDownTimer = 0.7f;

                Vector3 spawnPoint = transform.position;
                // The smoke origin moves back and down with ship scale so it stays at the tail.
                spawnPoint.x -= 0.2f + transform.localScale.x * 0.4f;
                spawnPoint.y -= 0.1f + (transform.localScale.y - 1f) * 0.1f;

                Transform go = _shipSmokePool.GetPooledObject().transform;
                go.position = spawnPoint;
                go.rotation = _smokeItem.rotation;
                go.GetComponent<ShipSmoke>().SetSpeed(_keyDownTimer * 4);
                go.localScale = new Vector3(0.1f, 0.1f, 0.1f);
                go.gameObject.SetActive(true);
            }
        }
        else
        {
            if (_pitch > 1)
            {
                _pitch -= Time.deltaTime * _pitchDecMultiplier;
            }
            else
            {
                _pitch = 1f;
            }

            if (_smokeTimer < 0)
            {
                _smokeTimer = _timeBetweenSmokeItems;
                Vector3 spawnPoint = transform.position;
                spawnPoint.x -= 0.2f + transform.localScale.x * 0.4f;
                spawnPoint.y -= 0.1f + (transform.localScale.y - 1f) * 0.1f;

                Transform go = _shipSmokePool.GetPooledObject().transform;
                go.position = spawnPoint;
                go.rotation = _smokeItem.rotation;
                go.GetComponent<ShipSmoke>().SetSpeed(_keyDownTimer * 4);
                go.localScale = new Vector3(0.1f, 0.1f, 0.1f);
                go.gameObject.SetActive(true);
            }
        }

        // Update engine sound pitch
        if (_audioSource)
        {
            _audioSource.pitch = _pitch;


        }

        transform.position = newPosition;
    }

    /// <summary>
    /// Receives a copy of the position and only changes _angle, rotation and the hold timers.
    /// </summary>
    void MoveShip(Vector3 pos)
    {
        bool isMovingShip = false;

        if (GameManager._instance._shipIndex == 1)
        {
            if (_angle > -45 && _oma_input == -1)
            {
                isMovingShip = true;
                // Rotation stops at the top edge so the ship cannot keep climbing there.
                if (pos.y < 4.7f) _angle -= Time.deltaTime * _rotateSpeed;
                if (_rotateBoost)
                {
                    if (_angle > 0)
                        _angle -= Time.deltaTime * _rotateSpeed;
                }
            }

            if (_angle < 45 && _oma_input == 1)
            {
                isMovingShip = true;
                if (pos.y > -4.7f) _angle += Time.deltaTime * _rotateSpeed;
                if (_rotateBoost)
                {
                    if (_angle < 0)
                        _angle += Time.deltaTime * _rotateSpeed;
                }
            }
        }
        else if (GameManager._instance._shipIndex == 2)
        {
            if (_angle > -_ship2MaxAngle && _oma_input != 0)
            {
                isMovingShip = true;
                if (pos.y >= -4.7f)
                {
                    _angle -= Time.deltaTime * _rotateSpeed;
                }
            }
        }

        Vector3 facing = transform.eulerAngles;
        facing.z = -_angle;
        transform.eulerAngles = facing;
        if (isMovingShip == false)
        {
            if (_keyDownTimer > 0)
            {
                _keyDownTimer = 0f;
                _smokeTimer = _timeBetweenSmokeItems;
            }

            if (GameManager._instance._shipIndex == 1)
            {
                // Angles within 0.2 of zero snap to 0, so the ship does not jitter around level.
                if (Mathf.Abs(_angle) < 0.2f) _angle = 0;

                if (_angle > 0)
                {
                    _angle -= Time.deltaTime * _rotateSpeed;
                }
                else if (_angle < 0)
                {
                    _angle += Time.deltaTime * _rotateSpeed;
                }
            }
            else if (GameManager._instance._shipIndex == 2)
            {

                if (pos.y > -4.7f && _angle < _ship2MaxAngle)
                {
                    _angle += Time.deltaTime * (_rotateSpeed * 0.75f);
                }
            }
        }

        if (isMovingShip)
        {
            // On the first frame of a press the smoke timer goes negative, so a puff appears at
            // once.
            if (_keyDownTimer == 0f)
            {
                _smokeTimer = -0.1f;
            }
            _keyDownTimer += Time.deltaTime;
        }
    }
}
