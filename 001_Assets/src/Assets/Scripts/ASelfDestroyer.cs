using UnityEngine;

/// <summary>
/// Removes its GameObject fDurationTime seconds after Start.
/// </summary>
public class ASelfDestroyer : MonoBehaviour
{
	public float fDurationTime = 10.0f;

	// Use this for initialization
	void Start ()
	{
		Destroy (gameObject, fDurationTime);
	}
}
