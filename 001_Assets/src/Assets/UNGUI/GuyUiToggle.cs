/*
 * Holds the count label, name label and toggle for one spawnable guy type.
 */
using UnityEngine;

public class GuyUiToggle : MonoBehaviour {
	
    public UILabel labelCounter;
	public UILabel labelName;
	public UIToggle toggle;
}
