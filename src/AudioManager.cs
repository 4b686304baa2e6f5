using UnityEngine;

/// <summary>
/// Persistent sound player shared across scenes, for clicks and one-shot effects. The first instance
/// is kept and all later copies are destroyed.
/// </summary>
public class AudioManager : MonoBehaviour {
  public static AudioManager Instance = null;

  public AudioSource audSource;
  public AudioClip audioButtonClick;
  public AudioClip audioUserBought;

  void Awake() {
    if (Instance != null) {
      Destroy(gameObject);
      return;
    }

    Instance = this;
    DontDestroyOnLoad(gameObject);
  }

  public void PlayButtonClick() {
    PlayClip(audioButtonClick);
  }

  public void PlayBackUserBought() {
    PlayClip(audioUserBought);
  }

  public void PlayClip(AudioClip clip) {
    audSource.PlayOneShot(clip);
  }
}
