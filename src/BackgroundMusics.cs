/*
 * Keeps one persistent music player across scene loads and swaps between a menu clip and a game
 * clip on request, restarting playback only when the requested kind changes.
 */
using System;
using UnityEngine;

public class BackgroundMusics : MonoBehaviour {
  public static BackgroundMusics Instance = null;

  public AudioSource audSource;
  public AudioClip audioMenu;
  public AudioClip audioGame;

  private Type currentType = Type.None;

  public enum Type {
    None,
    Menu,
    Game
  }

  void Awake() {
    if (Instance != null) {
      Destroy(gameObject);
      return;
    }

    Instance = this;
    DontDestroyOnLoad(gameObject);
  }

  void Start() {
    currentType = Type.None;
  }

  public void SwitchMusic(Type musicType) {
    if (musicType == currentType) {
      return;
    }

    currentType = musicType;

    if (audSource.isPlaying) {
      audSource.Stop();
    }
    // Any type other than Menu, None included, selects the game clip.
    if (currentType == Type.Menu) {
      audSource.clip = audioMenu;
    } else {
      audSource.clip = audioGame;
    }
    audSource.Play();
  }
}
