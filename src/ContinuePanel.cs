/*
 * Counts down whole seconds on screen, playing a tick clip at each step, and skips the continue
 * offer at zero unless the continue button was pressed.
 */
using UnityEngine;
using UnityEngine.UI;

public class ContinuePanel : MonoBehaviour
{
	public int countdownTime = 5;
	public Text txtCountdown;
	public AudioClip counterAudio;

	private bool _initialized = false;

	private float m_timer = 0f;
	private int m_currentTime = 0;

	private bool m_continuePressed = false;

	void OnEnable()
	{
		m_continuePressed = false;

		// The first enable runs before Start, so this guard leaves that first setup to Start.
		if (_initialized)
		{
			InitTimer();
		}
	}

	void Start()
	{
		_initialized = true;
		InitTimer();	
	}

	void Update()
	{
		m_timer += Time.deltaTime;
		
		if ( !m_continuePressed && m_timer > 1f)
		{
			// Subtracting keeps the surplus, so ticks don't drift.
			m_timer -= 1f;
			m_currentTime = Mathf.Max(m_currentTime -1, 0);
			
			UpdateTimeText();
			
			if (m_currentTime <= 0)
			{
				InGameMenuHandler.Instance.SkipContinueButton();
			}	
		}
	}
	
	private void InitTimer()
	{
		m_timer = 0;
		m_currentTime = countdownTime;
		UpdateTimeText();
	}
	
	private void UpdateTimeText()
	{
		AudioManager.Instance.PlayClip(counterAudio);
		
		if (txtCountdown != null)
		{
			txtCountdown.text = m_currentTime.ToString();
		}
	}
	
	public void ContinueButtonPressed()
	{
		m_continuePressed = true;
	}
}
