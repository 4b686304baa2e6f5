/*
 * Moves the block left by _speed each frame, then returns it to its start x and deactivates it
 * once past x = -10.
 */
using UnityEngine;

public class BlockHandler : FlyingObjectBase{
	private float _start_x;

	// Use this for initialization
	void Start () {
		_start_x = transform.position.x;
		// With a child, only the first child gets the random spin and the name.
		if(transform.childCount > 0){
			transform.GetChild(0).Rotate(0f,0f, Random.Range(1f,360f));
			transform.GetChild(0).name = "rock";
		}else{
			transform.name = "rock";
		}

	}
	
	// Update is called once per frame
	void Update () {
		transform.Translate(new Vector3(-Time.deltaTime*_speed, 0, 0));
		if(transform.position.x < -10f)
		{
			Vector3 temp = transform.position;
			temp.x = _start_x;
			transform.position = temp;
			gameObject.SetActive(false);
		}
	}
}
