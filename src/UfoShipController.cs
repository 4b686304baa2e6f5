/*
 * Moves the ship vertically with inertia. A right-half touch accelerates it downward and a
 * left-half touch upward, each capped at _maxSpeed. Without input the speed decays by 10 percent
 * per frame. Engine pitch rises toward _pitchMaxValue while touching and falls toward 0.7
 * otherwise, and the position stays within ±4.7.
 */
using UnityEngine;

public class UfoShipController : ShipBase
{
    public float _speed;
    public float _ySpeed;
    public float _maxSpeed;

    private float _pitchMinValue = 0.7f;

    void Start()
    {
        BaseStart();
        _pitch = _pitchMinValue;
    }

    void Update()
    {
        if (IsCrashed())
            return;

        ReadInput();


        if (_oma_input > 0)
        {
            if (_speed > -_maxSpeed)
            {
                _speed -= Time.deltaTime * _ySpeed;

            }
        }
        else if (_oma_input < 0)
        {
            if (_speed < _maxSpeed)
            {
                _speed += Time.deltaTime * _ySpeed;
            }
        }

        if (_oma_input == 0)
        {
            if (_pitch > _pitchMinValue)
            {
                _pitch -= Time.deltaTime * _pitchDecMultiplier;
            }
        }
        else
        {
            if (_pitch < _pitchMaxValue)
            {
                _pitch += Time.deltaTime * _pitchIncMultiplier;
            }
        }

        if (_audioSource)
        {
            _audioSource.pitch = _pitch;
        }

        transform.Translate(0, Time.deltaTime * _speed, 0);

        if (_oma_input == 0)
        {
            // The decay is applied after moving, so from speed 5 the following idle frames move at
            // 4.5, 4.05 and so on.
            _speed = _speed * 0.9f;
        }

        Vector3 newPosition = transform.position;
        if (newPosition.y > 4.7f)
            newPosition.y = 4.7f;

        if (newPosition.y < -4.7f)
            newPosition.y = -4.7f;

        transform.position = newPosition;


    }
}
