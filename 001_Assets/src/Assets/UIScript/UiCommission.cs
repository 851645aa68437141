/*
 * Registers UI elements by key in a static dictionary so code can find and fill them. Collect
 * empties the registry, gathers every UiCommission under a root, including inactive ones, keys
 * each by KeyName or else by object name, and calls any ExternalAwake method on their components
 * by reflection. Set writes to a UILabel if there is one, otherwise a sprite name to a UISprite.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Reflection ;

public class UiCommission : MonoBehaviour {
	public string	KeyName;
	public static Dictionary<string, UiCommission> commisions = new Dictionary<string, UiCommission>();
	
	UILabel		cachedLabel = null;
	UILabel		Label
	{
		get
		{
			if( cachedLabel == null)
				cachedLabel = GetComponent<UILabel>();
			return cachedLabel ;
		}
	}
	
	UISprite	cachedSprite = null;
	UISprite	Sprite
	{
		get
		{
			if( cachedSprite == null)
				cachedSprite = GetComponent<UISprite>();
			return cachedSprite ;
		}
	}
	
	public static void Collect(GameObject obj)
	{
		commisions.Clear();
		UiCommission[] commisions_ = obj.GetComponentsInChildren<UiCommission>(true);
		foreach(UiCommission c in commisions_)
		{
			if(  !string.IsNullOrEmpty(c.KeyName) )
			{
				// Dictionary.Add throws on a duplicate key, so two elements sharing a key or name
				// under one root stop Collect.
				commisions.Add(c.KeyName, c);
			}
			else
			{
				commisions.Add(c.name, c);
			}
			
			MonoBehaviour[] components = c.GetComponents<MonoBehaviour>();
			foreach(MonoBehaviour mono in components)
			{
				System.Type activeType = mono.GetType();
				// Found at any visibility, static or instance, and invoked with no arguments, so
				// an ExternalAwake that takes parameters throws.
				MethodInfo awake = activeType.GetMethod( "ExternalAwake", BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public );
				if ( awake != null )
				{
					awake.Invoke(mono, null);
				}				
			}
		}
	}
	public static UiCommission Find(string name)
	{
		// An unknown name returns null rather than throwing.
		if ( !commisions.ContainsKey( name ) ) return null;
		return commisions[ name ];
	}
	public bool IsShow { 
		get { return gameObject.activeInHierarchy ; }
		set { gameObject.SetActive( value ) ; }
	}
	
	public void Show()
	{
		IsShow = true ;
	}
	public void Hide()
	{
		IsShow = false ;
	}

	public void Set(string strText)
	{
		if( Label != null ) Label.text = strText ;
		else if( Sprite != null ) Sprite.spriteName = strText ;
	}

	public void Set(int data)
	{
		if( Label != null ) Label.text = data.ToString() ;
	}

	public void Set(int data, int maxdata)
	{
		if( Label != null ) Label.text = string.Format("{0}/{1}", data, maxdata) ;
	}
	/// <summary>
	/// Only a sprite's fill amount is set; a label-only element ignores the call.
	/// </summary>
	public void Ratio(float data)
	{
		if( Sprite != null ) Sprite.fillAmount = data ;
	}
}
