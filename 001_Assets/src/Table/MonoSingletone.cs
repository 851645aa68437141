/*
 * Generic singleton base class. The first instance to reach Awake claims the static Instance
 * field, and then a method named Init, public or not, is called on it by reflection. GInstance
 * falls back to a scene search while Instance is null, but it never stores the result.
 */
using UnityEngine;

public abstract class MonoSingletone<T> : MonoBehaviour where T : MonoBehaviour {

    public static T Instance = null;
    public static T GInstance
    {
        get
        {
            if (MonoSingletone<T>.Instance == null)
            {
                // Returns the first object of type T found in the scene, or null when there is
                // none.
                T[] data = FindSceneObjectsOfType(typeof(T)) as T[];
                if (data != null && 0 < data.Length)
                {
                    return data[0];
                }
                return null;
            }
            return MonoSingletone<T>.Instance;
        }
    }

   
    void Awake()
    {
        // Later instances of the same T leave Instance as it is and skip Init, but they are not
        // destroyed.
        if (MonoSingletone<T>.Instance == null)
        {
            MonoSingletone<T>.Instance = this as T;
            // The runtime type is used, so an Init declared on the subclass is found.
            var type = MonoSingletone<T>.Instance.GetType();

            var mInfo = type.GetMethod("Init", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic);

            if (mInfo != null)
            {
                mInfo.Invoke(this, new object[0] { });
            }
        }
    }

    public bool IsShow
    {
        set
        {
            gameObject.SetActive(value);
        }
        get
        {
            return gameObject.activeInHierarchy;
        }
    }

    /// <summary>
    /// Runs the claim-and-Init logic on demand, for example before the object's own Awake; once
    /// Instance is set, further calls do nothing.
    /// </summary>
    public void ExternalAwake()
    {
        Awake();
    }

	void OnDestroy()
	{

	}
}
