/*
 * Shows one named sniper aim overlay and hides the others by toggling each pair's texture and
 * sprites.
 */
using UnityEngine;
using System.Collections.Generic;

public class SniperAimUi : UISingletone<SniperAimUi> {

	[System.Serializable]
	public class AimSpritePair
	{
		public string name;
		public UITexture sprite;
		public List<UISprite> sprites = new List<UISprite>();		
	}
	public List<AimSpritePair> AimSprites = new List<AimSpritePair>();

	void Start () 
	{
		ShowOnlyOne(string.Empty);
	}

	/// <summary>
	/// A pair is shown only when its name equals the argument, so the string.Empty passed by Start
	/// leaves every pair with a non-empty name hidden.
	/// </summary>
	public void ShowOnlyOne( string name = null)
	{
		foreach (AimSpritePair pair in AimSprites)
		{
			if (pair.name == name)
			{
				pair.sprite.enabled = true;
				foreach(UISprite sprite in pair.sprites)
					sprite.enabled = true;
			}
			else
			{
				pair.sprite.enabled = false;
				foreach(UISprite sprite in pair.sprites)
					sprite.enabled = false;
			}
		}
	}

}
