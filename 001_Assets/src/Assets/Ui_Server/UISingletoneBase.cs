/*
 * A non-generic base for UI pages and popups. groupType, set in the inspector, tags the menu kind,
 * and IsShow maps to the GameObject's active state. The virtual ShowAction and HideAction
 * coroutines toggle IsShow and then yield one frame; subclasses may override them.
 */
using UnityEngine;
using System.Collections;
using System.Reflection;

public abstract class UISingletoneBase : MonoBehaviour {
   public enum eMenuType {
       None = 0,
       Page,
       Popup
      }

   [SerializeField]
   eMenuType groupType = eMenuType.None;

    public eMenuType GroupType {
        get {
            return groupType;
        }
    }

    public bool IsShow {
        get {
            // activeInHierarchy reads false while a parent is inactive, even right after IsShow is
            // set to true.
            return this.gameObject.activeInHierarchy;
        }
        set {
            this.gameObject.SetActive(value);
        }
    }

    public virtual IEnumerator ShowAction() {
        IsShow = true;
        yield return null;
    }

     public virtual IEnumerator HideAction() {
        IsShow = false;
        yield return null;
     }

    /// <summary>
    /// Invokes the type's Awake, public or not, by reflection; nothing happens if the type has
    /// none.
    /// </summary>
    public void CallAwake()
    {
        System.Type tType = this.GetType();
        MethodInfo Func = tType.GetMethod("Awake" ,BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.Public);
        if(Func != null) {
            Func.Invoke(this, null);
        }
    }
}
