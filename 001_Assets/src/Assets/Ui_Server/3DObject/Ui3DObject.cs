/*
 * Shows the selected weapon as a rotatable 3D model in the UI. Assigning Weapon destroys the
 * previous model, unloads unused assets and, for a non-null weapon, loads the prefab synchronously
 * through PageGun's cache. _LoadCompleted then instantiates the model under transRoot, moves its
 * mesh renderers to the UI_3DObject layer and applies the prefab's lobby offset and rotation. It
 * also stops the animations, the sniper scope and the WeaponScript, so the copy stays still.
 * Dragging with the mouse spins transRoot about its up axis.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using AdvancedInspector;

[AdvancedInspector]
public class Ui3DObject : MonoSingletone<Ui3DObject> {

    [SerializeField]
    [Inspect]
    Transform transRoot;

    WeaponTable.WeaponInfo weaponInfo;
    public WeaponTable.WeaponInfo Weapon {
        get {
            return weaponInfo;
        }
        set {
            weaponInfo = value;
            // The old model is destroyed even when the new value is null, so assigning null clears
            // the display.
            if(weapon != null) {
                Destroy(weapon.gameObject);
            }

            Resources.UnloadUnusedAssets();
            if(weaponInfo == null) {
                return;
            }

            // Stops any running coroutine on this object before the synchronous load starts.
            StopAllCoroutines();
            
            //!< 현재 메모리 꼬임으로 인하여 동기화로 가자
            SyncLoadObject();
       }
    }

    WeaponScript weapon;

    List<MeshRenderer> meshRenderers;
    bool isPush = false;
    
    [Inspect]
    public Vector3 rotation = new Vector3(-273.6f, 5.8f);
    
    [Inspect]
    public Vector3 Rot {
        get {
            return rotation;
        }
        // Reapplies the rotation to the cached renderers, so a model must be loaded first, because
        // meshRenderers stays null until _LoadCompleted runs.
        set {
            rotation = value;
            RotationSet();
        }
    }

    [Inspect]
    public void RotationSet() {
        foreach(var i in meshRenderers) {
               i.gameObject.layer = LayerMask.NameToLayer("UI_3DObject");

                // Only renderers whose parent and grandparent have no MeshRenderer are recentred,
                // so nested sub-meshes keep their offsets; every renderer still gets the same
                // world rotation.
                if(i.transform.parent.gameObject.GetComponent<MeshRenderer>() == null &&
                   i.transform.parent.parent.gameObject.GetComponent<MeshRenderer>() == null ) {
                   i.transform.localPosition = Vector3.zero;
                }
           
                i.transform.rotation = Quaternion.EulerAngles(rotation);
        }
    }
    Vector3 mousePoint = Vector2.zero;
    void OnMouseDown() {
        isPush = true;
        mousePoint = Input.mousePosition;
    }

    void OnMouseUp() {
        isPush = false;
    }

    /// <summary>
    /// Each drag frame rotates by the horizontal mouse movement since the last frame: 50 pixels to
    /// the right turns the root by -20 degrees about its local up axis.
    /// </summary>
    void OnMouseDrag() {
         if(isPush ) {
            Vector3 vec = Input.mousePosition - mousePoint;
            mousePoint = Input.mousePosition;
            transRoot.rotation = transRoot.rotation * Quaternion.AngleAxis(vec.x*-0.4f, Vector3.up);
        }
    }

    void _LoadCompleted(GameObject kObjPrefab) {
        // The previous model is already gone by this point, so a null prefab leaves nothing on
        // display.
        if(null == kObjPrefab) {
            return;
        }

        var obj = Instantiate(kObjPrefab) as GameObject;
        weapon = obj.GetComponent<WeaponScript>();
        // The prefab must carry a WeaponScript with a machineGun; its muzzle flash is hidden in
        // the preview.
        if(weapon.machineGun.muzzleFlash != null ) {
            weapon.machineGun.muzzleFlash.gameObject.SetActive(false);
        }
        // Resets the drag rotation so each new model starts from the same pose.
        transRoot.rotation = Quaternion.identity;
        obj.transform.parent = transRoot;
        obj.transform.localScale = Vector3.one;
        obj.transform.localRotation = Quaternion.identity;
		obj.transform.localPosition = weapon.offsetLobby;

        // A prefab with a LobbyMeshPoint is posed by rotating that point. Otherwise each top-level
        // mesh is reparented directly under the instance and rotated by RotationSet. Either way,
        // only the first SkinnedMeshRenderer found is hidden.
        var lobbyPoint = obj.GetComponentInChildren<LobbyMeshPoint>();
        if(lobbyPoint != null) {
            var bson = obj.GetComponentInChildren<SkinnedMeshRenderer>();
            if(bson != null) {
              bson.gameObject.SetActive(false);
            }
            rotation = weapon.offsetRotation;
            lobbyPoint.transform.parent = obj.transform;
			lobbyPoint.transform.rotation = Quaternion.EulerAngles(rotation);

            meshRenderers =new List<MeshRenderer>(obj.GetComponentsInChildren<MeshRenderer>() as MeshRenderer[]);

            foreach(var i in meshRenderers) {
               i.gameObject.layer = LayerMask.NameToLayer("UI_3DObject");
            }

        }
        else {
            var bson = obj.GetComponentInChildren<SkinnedMeshRenderer>();
            if(bson != null) {
              bson.gameObject.SetActive(false);
            }
            meshRenderers = new List<MeshRenderer>(obj.GetComponentsInChildren<MeshRenderer>() as MeshRenderer[]);
            foreach(var i in meshRenderers) {

                if(i.transform.parent.gameObject.GetComponent<MeshRenderer>() == null &&
                   i.transform.parent.parent.gameObject.GetComponent<MeshRenderer>() == null ) {
                   i.transform.parent = obj.transform;
                }
            }
		    rotation = weapon.offsetRotation;
            RotationSet();
        }

        // The animations, the scope and the WeaponScript are switched off, so the preview copy
        // doesn't run its own behaviour.
        var animations = obj.GetComponentsInChildren<Animation>();
        foreach(var i in animations) {
            i.Stop();
        }

        var scope = obj.GetComponent<SniperScope>();
        if(scope != null) {
            scope.enabled = false;
        }

        weapon.enabled = false;
    }

	void SyncLoadObject() {
		string stPrefab = "Guns/" + weaponInfo.namePrefab;
        var tObjPrefab = PageGun.Instance.GetPrefabObject(stPrefab ,true);
        // The prefab is fetched before the visibility check; if PageGun is no longer showing,
        // nothing is instantiated.
        if(PageGun.Instance.IsShow == false) {
            return;
        }
        
        if(tObjPrefab != null) {

           _LoadCompleted(tObjPrefab);
        
        }
    }
    IEnumerator AsyncLoadObject() {
        var stPrefab = "Guns/" + weaponInfo.namePrefab;

        var kObjPrefab = PageGun.Instance.GetPrefabObject(stPrefab ,false);
        if(null == kObjPrefab) {
            var reseReq = Resources.LoadAsync<GameObject>(stPrefab);
			while(reseReq.isDone == false) {
                yield return new WaitForSeconds(0.1f);
            }

            kObjPrefab = reseReq.asset as GameObject;
            PageGun.Instance.AddPrefabObject(stPrefab ,kObjPrefab);
        }

        if(PageGun.Instance.IsShow == false) {
            yield break;
        }
        
		if(null == kObjPrefab) {
            yield break;
        }
        _LoadCompleted(kObjPrefab);
    }
}
