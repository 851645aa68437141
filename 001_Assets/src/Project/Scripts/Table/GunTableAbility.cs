/*
 * Holds one gun's stats and upgrade prices for one level, with XML element names for loading and
 * inspector attributes for editing. A static buffer shared by every instance acts as a clipboard.
 * Copy fills it with this row's stats, and Paste writes them into another row. Paste gives the
 * values last copied from any instance, or a fresh object's defaults if nothing has been copied
 * yet.
 */
using AdvancedInspector;
using System.Xml.Serialization;

[System.Serializable]
[Expandable]
public class GunTableAbility
{
	[Inspect, XmlElement("GunIndex")]
	public int indexGun = 0;
	[Inspect, XmlElement("LevelAbility")]
	public int levelAbility = 0;
	[Inspect, XmlElement("AimAngleError")]
	public float angleAimError;
	[Inspect, XmlElement("AngleError")]
	public float angleError;
	[Inspect, XmlElement("Damage")]
	public int damage;
	[Inspect, XmlElement("RateCritical")]
	public float rateCritical;
	[Inspect, XmlElement("RateFire")]
	public float rateFire;
	[Inspect, XmlElement("Reload")]
	public float timeReload;
	[Inspect, XmlElement("RecoilShake")]
	public float recoilShake;
	[Inspect, XmlElement("RecoilPower")]
	public float recoilPower;
	[Inspect, XmlElement("Bullet")]
	public int clipBullet;

	[Inspect, XmlElement("AngleErrorPrice")]
	public int priceAngleError;
	[Inspect, XmlElement("DamagePrice")]
	public int priceDamage;
	[Inspect, XmlElement("RateCriticalPrice")]
	public int priceRateCritical;
	[Inspect, XmlElement("RateFirePrice")]
	public int priceRateFire;
	[Inspect, XmlElement("ReloadPrice")]
	public int priceReload;
	[Inspect, XmlElement("RecoilShakePrice")]
	public int priceRecoilShake;
	[Inspect, XmlElement("RecoilPowerPrice")]
	public int priceRecoilPower;
	[Inspect, XmlElement("BulletPrice")]
	public int priceBullet;

	public GunTableAbility()
	{
	}
	/// <summary>
	/// Shared across all instances. Copy fills it and Paste reads it, so one row's stats can move
	/// to another.
	/// </summary>
	static GunTableAbility copyData = new GunTableAbility();

	public void Copy()
	{
		Copy(this, copyData);
	}
	public void Paste()
	{
		Copy(copyData, this);
	}

	/// <summary>
	/// Copies only the nine stat fields. The target's indexGun, levelAbility and all eight price
	/// fields stay as they were.
	/// </summary>
	public static void Copy(GunTableAbility from, GunTableAbility to)
	{
		to.angleAimError = from.angleAimError;
		to.angleError = from.angleError;
		to.damage = from.damage;
		to.rateCritical = from.rateCritical;
		to.rateFire = from.rateFire;
		to.timeReload = from.timeReload;
		to.recoilShake = from.recoilShake;
		to.recoilPower = from.recoilPower;
		to.clipBullet = from.clipBullet;
	}
}
