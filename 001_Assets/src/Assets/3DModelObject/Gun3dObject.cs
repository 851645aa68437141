using UnityEngine;

/// <summary>
/// Holds no state; its Start and Update bodies are empty.
/// </summary>
public class Gun3dObject : MonoBehaviour {

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
