/*
 * Holds the shared scrolling speed read by the flying object subclasses.
 */
using UnityEngine;

public class FlyingObjectBase : MonoBehaviour {
	public float _speed;
}
