/*
 * Hides a UI Text at start. After StartFade it shows the text fully opaque, waits half a second,
 * then lowers alpha by _fadeSpeed per second until it reaches zero. Reset hides it at once.
 */
using UnityEngine;
using UnityEngine.UI;

public class FadeOutText : MonoBehaviour {

	public float _fadeSpeed;
	public float _waitBeforeFade = 0.5f;

	private float _alpha;
	private Color _color;
	private Text _text;
	private bool _fade = true;

	// Use this for initialization
	void Start () {
		_color = GetComponent<Text>().color;
		_color.a = 0;
		_text = GetComponent<Text>();
		_text.color = _color;
	}
	
	// Update is called once per frame
	void Update () {
		if(_fade)
		{
			if(_waitBeforeFade > 0)
			{
				_waitBeforeFade -= Time.deltaTime;
			}
			else
			{
				if(_alpha > 0f)
				{
					_alpha -= Time.deltaTime*_fadeSpeed;
					_color.a = _alpha;
					_text.color = _color;
				}
				else
				{
					_fade = false;
				}
			}
		}
	}

	public void StartFade()
	{
		_fade = true;
		_waitBeforeFade = 0.5f;
		_alpha = 1f;
		_color.a = _alpha;
		_text.color = _color;
	}

	public void Reset()
	{
		_fade = false;
		_alpha = 0f;
		_color.a = _alpha;
		// _text is set in Start, so this check lets Reset run before Start.
		if(_text != null)
			_text.color = _color;
	}
}
