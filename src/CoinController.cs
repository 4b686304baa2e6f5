/*
 * Moves a coin left each frame, and once it passes x = -10 puts it back at its start x and
 * deactivates it. While _collected is set it also drifts upward and fades out. Reset restores its
 * sprite, colour and collider so the coin can be used again.
 */
using UnityEngine;

public class CoinController : FlyingObjectBase{

	public bool _collected;
	public int _value;
	public Sprite[] _sprites;
	public GameObject goShinyStarsParticle;

	private Color _color;
	private Color _originalColor;
	private float _start_x;

	void Awake()
	{
		// Captured in Awake, before any fading, so Reset can restore it.
		_originalColor = GetComponent<SpriteRenderer>().color;
		_color = _originalColor;
	}

	// Use this for initialization
	void Start () {
		_start_x = transform.position.x;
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

		if(_collected)
		{
			transform.Translate(new Vector3(0, Time.deltaTime, 0));
			// Alpha drops 2 per second, so a fully opaque coin is invisible after half a second.
			_color.a -= Time.deltaTime*2;
			GetComponent<SpriteRenderer>().color = _color;
		}
	}

	public void Reset()
	{
		goShinyStarsParticle.SetActive(false);
		_collected = false;
		_color = _originalColor;
		GetComponent<SpriteRenderer>().color = _originalColor;
		GetComponent<CircleCollider2D>().enabled = true;
		GetComponent<SpriteRenderer>().sprite = _sprites[0];
	}
}
