/*
 * Turns the object once at start to face the main camera, if one exists.
 */
using UnityEngine;

public class DropItemBilboard : MonoBehaviour 
{
    void Start() 
    {    
        if(Camera.main == null)        
            return;

        gameObject.transform.LookAt(Camera.main.transform);
    }
}
