/*
 * Keeps the first instance as a singleton, destroying later copies, and on start switches
 * background music to the game clip.
 */
using UnityEngine;

public class GameParticles : MonoBehaviour
{
	public static GameParticles Instance = null;
	
	public GameObject goExplosion;
	
	void Awake()
	{
		if (Instance == null)
		{
			Instance = this;
		}
		else
		{
			Destroy(this.gameObject);
		}
	}
	
	void Start()
	{
		if (BackgroundMusics.Instance != null)
		{
			BackgroundMusics.Instance.SwitchMusic(BackgroundMusics.Type.Game);
		}
	}
}
