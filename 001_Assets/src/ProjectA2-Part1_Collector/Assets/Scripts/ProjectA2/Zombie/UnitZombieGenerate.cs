/*
 * Zombie generator whose overrides spawn nothing: GenerateObject only waits half a second, and
 * Preparing and CheckRemoveObject do nothing.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
[AdvancedInspector.ExpandableAttribute(true)]
public class UnitZombieGenerate : BaseZombieGenerate {

	public UnitZombieGenerate()
	{

	}

	public override IEnumerator GenerateObject (ZombieSpawnManager manager)
	{
		yield return new WaitForSeconds(0.5f);
	}

	public override void Preparing ()
	{
	}

	public override string ToString ()
	{
		// Returns a fixed label rather than any state of the instance.
		return "시간차좀비생성 ";
	}

	public override void CheckRemoveObject (Transform objTarget)
	{
	}



}
