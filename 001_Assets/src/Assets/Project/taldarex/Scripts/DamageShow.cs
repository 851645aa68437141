/*
 * Shows floating damage numbers and enemy HP bars from pools built once in Init: 20 damage widgets
 * and 3 HP bars, cloned as siblings of this object. Each request takes the first widget whose own
 * IsEnabled is false, and when every widget is busy the request is dropped without effect.
 * PlayHpOne links an HP bar and a zombie to each other, so later hits on that zombie reuse the
 * same bar.
 */
using UnityEngine;
using System.Collections.Generic;

public class DamageShow : UISingletone<DamageShow>
{
	public class PoolElement
	{
		public DamageUi resourceObject;
		public bool IsEnable { get { return resourceObject.IsEnabled; } }
	}

	public class PoolProcessElement
	{
		public HpProcess resourceObject;
		public bool IsEnable { get { return resourceObject.IsEnabled; } }
	}

	public DamageUi DamageObject;
	public HpProcess HpObject;

	private List<PoolElement> pools = new List<PoolElement>();
	private List<PoolProcessElement> poolsHpProcess = new List<PoolProcessElement>();
    private Vector2 msgPoint;

	private void Init()
	{
		for (int i = 0; i < 20; ++i)
		{
			GameObject newObj;

			// Setting transform.parent keeps the world transform, so the scale is reset to one
			// afterwards.
			newObj = Instantiate(DamageObject.gameObject, Vector3.zero, Quaternion.identity) as GameObject;
			newObj.transform.parent = transform.parent;
			newObj.transform.localScale = Vector3.one;

			pools.Add(new PoolElement
			{
				resourceObject = newObj.GetComponent<DamageUi>()
			});
		}
		for (int i = 0; i < 3; ++i)
		{
			GameObject newObj;

			newObj = Instantiate(HpObject.gameObject, Vector3.zero, Quaternion.identity) as GameObject;
			newObj.transform.parent = transform.parent;
			newObj.transform.localScale = Vector3.one;

			poolsHpProcess.Add(new PoolProcessElement
			{
				resourceObject = newObj.GetComponent<HpProcess>()
			});
		}
	}

	/// <summary>
	/// Maps the world position into the UI in two steps: the main camera turns it into a screen
	/// point, then z is zeroed and UICamera.currentCamera turns it back into a world point. A head
	/// hit takes precedence over a critical hit, which takes precedence over normal damage.
	/// </summary>
	public void PlayOne(int damage, Vector3 position, HitPoint.eHitPoint hitPoint, bool isCritical = false)
	{
		PoolElement element = pools.Find(data => !data.IsEnable);

		if (element == null || element.resourceObject == null) return;

		if (Camera.main == null)
			return;
		Vector3 v3 = Camera.main.WorldToScreenPoint(position);
		msgPoint = v3;
		v3.z = 0.0f;
		Vector3 v = UICamera.currentCamera.ScreenToWorldPoint(v3);
		element.resourceObject.transform.position = v;

		element.resourceObject.isEnableNumber = (MonoSingletone<PlayInformation>.GInstance.IsShowDamage == 1);

		if (hitPoint == HitPoint.eHitPoint.Head)
		{
			element.resourceObject.HeadDamage = damage;
		}
		else
		{
			if (isCritical)
			{
				element.resourceObject.CriticalDamage = damage;
			}
			else
			{
				element.resourceObject.Damage = damage;
			}
		}
		element.resourceObject.Play();
	}

	public void PlayHpOne(ZombieBase zombie)
	{
		// A zombie that already has a linked bar only refreshes and replays it; the pool is
		// searched only on its first hit.
		if (zombie.LinkHpProcess != null)
		{
			zombie.LinkHpProcess.Set(zombie.Health, zombie.OriginalHealth);
			zombie.LinkHpProcess.Play();
		}
		else
		{
			PoolProcessElement element = poolsHpProcess.Find(data => !data.IsEnable);

			if (element == null || element.resourceObject == null) return;

			zombie.LinkHpProcess = element.resourceObject;
			element.resourceObject.Set(zombie.Health, zombie.OriginalHealth);

			element.resourceObject.LinkZombie = zombie;

			element.resourceObject.Play();
		}
	}
}
