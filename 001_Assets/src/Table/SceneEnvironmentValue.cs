/*
 * Stores a snapshot of the scene's ambient light and fog settings in serialized fields and can
 * apply it again. GetColors copies RenderSettings into the fields, and SetToAmbinentColor writes
 * the fields back. Calling SetToAmbinentColor without first calling GetColors applies whatever
 * values were serialized on the component.
 */
using UnityEngine;
using AdvancedInspector;

[AdvancedInspector( true )]
public class SceneEnvironmentValue : MonoBehaviour {

	[SerializeField]
	[Inspect]
	Color SkyColor;
	[SerializeField]
	[Inspect]
	Color EquatorColor;
	[SerializeField]
	[Inspect]
	Color GroundColor;

    [Inspect]
    [SerializeField]
    float AmbinentIntensity;

	[SerializeField]
	[Inspect]
	float fogStart;
	[SerializeField]
	[Inspect]
	float fogEnd;
	[SerializeField]
	[Inspect]
	Color fogColor;

	
	[Inspect]
	public void GetColors()
	{
        SkyColor        = RenderSettings.ambientSkyColor;
        EquatorColor    = RenderSettings.ambientEquatorColor;
        GroundColor     = RenderSettings.ambientGroundColor;
        AmbinentIntensity = RenderSettings.ambientIntensity;

        fogStart        = RenderSettings.fogStartDistance;
        fogEnd          = RenderSettings.fogEndDistance;
        fogColor        = RenderSettings.fogColor;
    }

	[Inspect]
	public void SetToAmbinentColor()
	{
        RenderSettings.ambientSkyColor = SkyColor;
		RenderSettings.ambientEquatorColor = EquatorColor;
		RenderSettings.ambientGroundColor = GroundColor;
        RenderSettings.ambientIntensity = AmbinentIntensity;
		
		// Only the fog start, end and color are written; fog mode and the fog on/off switch are
		// left as they are.
		RenderSettings.fogStartDistance = fogStart;
		RenderSettings.fogEndDistance = fogEnd;
		RenderSettings.fogColor = fogColor;
	}
}
