using UnityEngine;

public class CrossHandler : MonoBehaviour {

	public float _speed;

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
		transform.Rotate(0,0, Time.deltaTime*100);
		transform.Translate(-Time.deltaTime*_speed, 0, 0,Space.World);
	}
}
