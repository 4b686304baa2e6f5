/*
 * Destroys its own GameObject as soon as Start runs.
 */
using UnityEngine;

public class ResetButton : MonoBehaviour
{
	void Start ()
    {
        Destroy(gameObject);
	}
}
