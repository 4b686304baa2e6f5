using UnityEngine;

namespace CustomGUI
{
    /// <summary>
    /// Base of the game's dialogs: Show opens the panel and Hide closes it.
    /// </summary>
    public class SC_GUIPanel : MonoBehaviour
    {
        public void Show()
        {
            gameObject.SetActive(true);
        }

        public void Hide()
        {
            gameObject.SetActive(false);
        }
    }
}
