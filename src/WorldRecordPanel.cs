/*
 * Holds one UI Text and one UI Image reference, set in the inspector, and has no behavior of its
 * own.
 */
using UnityEngine;
using UnityEngine.UI;

//=====================================================================================
// WorldRecordPanel
//=====================================================================================
public class WorldRecordPanel : MonoBehaviour {
	public UnityEngine.UI.Text txtWorld;
	public UnityEngine.UI.Image imgShip;

}
