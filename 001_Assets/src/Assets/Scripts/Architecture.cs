/*
 * Stores one eArchitectureKind per object, NightClub by default, editable in the inspector through
 * AdvancedInspector's attributes.
 */
using UnityEngine;
using AdvancedInspector;

[AdvancedInspector]
public class Architecture : MonoBehaviour
{
	public enum eArchitectureKind
	{
		NightClub,
		HealthClub,
		MartialArtsGym,
		Station,
		Car,
	}

	[Inspect]
	public eArchitectureKind Kind = eArchitectureKind.NightClub;
}
