/*
 * Spawns block copies on two countdown timers while world 3 is active, and disables itself
 * otherwise. Difficulty grows by 0.01 per second, shortening the intervals and raising block speed
 * and size. One timer drops blocks at random heights, the other at the ship's height.
 */
using UnityEngine;

public class Level3Handler : MonoBehaviour {

	public Transform _block;
	public Transform _ship;

	private float _difficulty = 0;
	private float _timer = 1;
	private float _timer2 = 2;

	void Awake()
	{

	}

	// Use this for initialization
	void Start () {

		if(GameManager._instance._world != 3)
		{
			gameObject.SetActive(false);
			return;
		}

		gameObject.SetActive(true);
		_ship = transform.Find("/Ship");

	}
	
	// Update is called once per frame
	void Update () {
		_timer -= Time.deltaTime;
		_timer2 -= Time.deltaTime;
		_difficulty += Time.deltaTime /100;

		if (_timer < 0)
		{
			// At 30 seconds difficulty is 0.3, giving a 0.7 s interval; from 90 seconds on it
			// stays at the 0.1 s floor.
			if(1-_difficulty > 0.1f)
			{
				_timer = 1-_difficulty;
			}
			else
			{
				_timer = .1f;
			}
			
			Transform newBlock = Instantiate(_block);
			Vector3 newPos = newBlock.position;
			newPos.y = Random.Range(-5f, 5f);
			newBlock.position = newPos;
			
			newBlock.GetComponent<BlockHandler>()._speed = Random.Range(1.5f, 10f)+_difficulty;
			newBlock.localScale = new Vector3(1+_difficulty,1+_difficulty);
		}

		if(_timer2 < 0)
		{
			if(2 - _difficulty > 1f)
			{
				_timer2 = 2 - _difficulty;
			}
			else
			{
				_timer2 = 1;
			}

			Transform newBlock = Instantiate(_block);
			Vector3 newPos = newBlock.position;
			newPos.y = _ship.position.y;
			newBlock.position = newPos;
			
			newBlock.GetComponent<BlockHandler>()._speed = Random.Range(1f, 8f)+_difficulty;
		}
		
		
	}
}
