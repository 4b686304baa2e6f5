/*
 * Obstacle that moves left at _speed and spins at four times that rate in degrees. Once past x -10
 * it returns to the x it had at its first Start and deactivates.
 */
using UnityEngine;

public class TriangleController : FlyingObjectBase
{
    private float _start_x;

    void Start()
    {
        _start_x = transform.position.x;
        transform.Rotate(0, 0, Random.Range(1f, 360f));
    }

    void Update()
    {
        transform.Translate(new Vector3(-Time.deltaTime * _speed, 0, 0));
        transform.Rotate(0, 0, Time.deltaTime * _speed * 4f);

        if (transform.position.x < -10)
        {
            Vector3 pos = transform.position;
            pos.x = _start_x;
            transform.position = pos;
            this.gameObject.SetActive(false);
        }
    }
}
