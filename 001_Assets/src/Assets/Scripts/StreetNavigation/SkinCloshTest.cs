/*
 * Declares an empty MonoBehaviour that holds no fields and does nothing when attached.
 */
using UnityEngine;

public class SkinCloshTest : MonoBehaviour 
{


}
