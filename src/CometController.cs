using UnityEngine;

public class CometController : FlyingObjectBase {

	public float _acceleration;
	private float _start_x;

	// Use this for initialization
	void Start () {
		_start_x = transform.position.x;
	}
	
	// Update is called once per frame
	void Update () {
		_speed += _acceleration*Time.deltaTime;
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
