/*
 * Holds three UI Text references, for rank, user and value, which are public so the inspector and
 * other code can set them.
 */
using UnityEngine;
using UnityEngine.UI;

//=====================================================================================
// ScorePanelItem
//=====================================================================================
public class ScorePanelItem : MonoBehaviour {
	public UnityEngine.UI.Text txtRank;
	public UnityEngine.UI.Text txtUser;
	public UnityEngine.UI.Text txtValue;
}
