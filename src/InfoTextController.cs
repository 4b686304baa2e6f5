using UnityEngine;
using UnityEngine.UI;

public class InfoTextController : MonoBehaviour {

	private float _alphaValue;
	private float _showTime;
	private Text _text;
	private Color _color;

	private int _textsInBuffer;
	private string _bufferedText;
	private float _bufferedShowTime;
	
	// Use this for initialization
	void Awake ()
	{
		_text = GetComponent<Text>();
		_color = _text.color;
	}
	
	// Update is called once per frame
	void Update ()
	{
		if(_showTime < 0)
		{
			if(_alphaValue > 0)
			{
				_alphaValue -= Time.deltaTime;
				_color.a = _alphaValue;
				_text.color = _color;
			}
			else if(_textsInBuffer > 0)
			{
				_textsInBuffer = 0;
				Show (_bufferedText, _bufferedShowTime, false);
			}
		}
		else
			_showTime -= Time.deltaTime;
	}
	
	public void Show(string inputText, float showTime, bool addToBuffer = true)
	{
		//Не открываем текст, если другой выводится и есть возможность положить в буфер
		if(addToBuffer && _showTime > 0)
		{
			_textsInBuffer++;
			_bufferedText = inputText;
			_bufferedShowTime = showTime;
		}
		else //Выводим новый текст
		{
			_showTime = showTime;
			_text.text = inputText;
			_alphaValue = 1;
			_color.a = _alphaValue;
			_text.color = _color;
		}
	}
	
}
