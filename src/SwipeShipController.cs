/*
 * Moves the ship in the direction of the last swipe, measured from mouse press to release. It
 * keeps moving at _rotateSpeed until the next swipe.
 */
using UnityEngine;


public class SwipeShipController : ShipBase
{
    private Vector3 _mouseDownPos, _mouseUpPos, _moveDirection, _targetDirection;
    private float _shipXStartPos;
    private float _shipXMinPos;

    // Use this for initialization
    void Start()
    {
        BaseStart();
        _shipXStartPos = transform.position.x;
        _shipXMinPos = _shipXStartPos - 2;
    }

    // Update is called once per frame
    void Update()
    {
        if (IsCrashed())
            return;

        if (Input.GetMouseButtonDown(0))
        {
            _mouseDownPos = Input.mousePosition;
        }

        if (Input.GetMouseButtonUp(0))
        {
            _mouseUpPos = Input.mousePosition;
            _moveDirection = _mouseUpPos - _mouseDownPos;
        }

        // Normalizing makes the speed independent of swipe length; before any swipe the zero
        // direction leaves the ship still.
        transform.Translate(_moveDirection.normalized * Time.deltaTime * _rotateSpeed);

        Vector3 pos = transform.position;

        // The ship can move back up to 2 units from its start x but never ahead of it, and y stays
        // within ±4.7.
        if (pos.x > _shipXStartPos)
            pos.x = _shipXStartPos;
        else if (pos.x < _shipXMinPos)
            pos.x = _shipXMinPos;

        if (pos.y > 4.7f)
            pos.y = 4.7f;
        else if (pos.y < -4.7f)
            pos.y = -4.7f;

        transform.position = pos;
    }
}
