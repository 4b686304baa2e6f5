/*
 * Spawns a block copy each second at a random height between -5 and 5.
 */
using UnityEngine;

public class LevelHandler : MonoBehaviour {

	public Transform _block;

    private float _timer = 1f;

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {

        _timer -= Time.deltaTime;
        if (_timer < 0)
        {
            _timer = 1;
            Transform newBlock = Instantiate(_block);
            Vector3 newPos = newBlock.position;
            newPos.y = Random.Range(-5f, 5f);
            newBlock.position = newPos;
            // The integer Random.Range excludes its maximum, giving whole speeds from 1 to 9.
            newBlock.GetComponent<BlockHandler>()._speed = Random.Range(1, 10);
        }


    }
}
