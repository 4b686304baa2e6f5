/*
 * A generic dialog panel whose close button plays the click sound, then hides it.
 */
using UnityEngine;
using UnityEngine.UI;
using SmartLocalization;
using com.ootii.Messages;
using CustomGUI;
using ProCore.iOS;

public class CommonDialog : SC_GUIPanel {
  public void Button_Close() {
    AudioManager.Instance.PlayButtonClick();

    Hide();
  }
}
