/*
 * A generic singleton base for UI components. The first instance whose Awake runs becomes
 * Instance, and its Init method, public or not, is then invoked by reflection if one exists. Later
 * instances leave Instance unchanged.
 */
using UnityEngine;
using System.Reflection;

public abstract class UISingletone<T> : UISingletoneBase where T : MonoBehaviour {
	
	public static T Instance;

	protected UISingletone() {
        
    }

    public static T GInstance {
        get {
			if(UISingletone<T>.Instance == null) {
                // Until some Awake has run, every call searches the scene again, returns the first
                // T found without storing it, or returns null when there is none.
                var objs = FindObjectsOfType(typeof(T)) as T[];
                if(objs != null && objs.Length>0) {
                    return objs[0];
                }

                return null;
            }
            else {
                return UISingletone<T>.Instance;
            }
        }
    }
	
	public void Awake() {   
		if(UISingletone<T>.Instance == null) {
			UISingletone<T>.Instance = this as T;
            
            System.Type tType = UISingletone<T>.Instance.GetType();
            MethodInfo Func = tType.GetMethod("Init",BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.Public);
            if(Func != null) {     
                Func.Invoke(this, null);
            }
        }
	}

	void OnDestroy() {
    
	}
}
