/*
 * Fills one ability row of the gun page and animates its bar. Set takes a raw stat for the row's
 * kind and writes a display number to the parameter label, plus an upgrade difference or an
 * owned-gun bonus where that kind has one. It then tweens the slider to a width proportional to
 * that number within the startRate to endRate range. Bonuses are read from the PlayInformation
 * entry for the gun PageGun currently shows, and the Damage row also sends its total back to
 * PageGun. The four coroutines flash random digits in a label for about 0.35 seconds before
 * writing a final value, each with its own suffix and bonus format.
 */
using UnityEngine;
using System.Collections;

public class GunAblilitySlotUi : MonoBehaviour 
{
	[SerializeField]
	public GunAbilityKind kind;
	[SerializeField]
	public string Name;
	[SerializeField]
	UISprite background;
	[SerializeField]
	UISprite slider;
	[SerializeField]
	UILabel lavelName;
	[SerializeField]
	UILabel lavelParam;
	[SerializeField]
	UILabel lavelUpgrade;

	/// <summary>
	/// The bar width is value / (endRate - startRate) of the background width, so startRate matters
	/// only through that difference. The Damage case overwrites endRate on every call, and the new
	/// value stays in the field.
	/// </summary>
	public float startRate;
	public float endRate;

	/// <summary>
	/// Cached tween on the slider object, created on first use and reused so that repeated Set
	/// calls animate from wherever the bar currently is.
	/// </summary>
	TweenWidth kTweenWidth;

	/// <summary>
	/// have gates the owned-gun bonus lookups. bUpgrade together with iUpgradeParam fills the
	/// upgrade label with the gap between param and the value it is compared against. The gun index
	/// for the lookups comes from PageGun's current gun info.
	/// </summary>
	public void Set(bool have, int level, float param, bool bUpgrade, WeaponTable.WeaponInfo currentGunInfo, float iUpgradeParam = 0)
	{
		// Does nothing unless the lobby is showing the gun page, so a call made while another page
		// is open leaves the labels as they were.
		if(MonoSingletone<LobbyMain>.Instance.curPage != UISingletone<PageGun>.Instance)
			return;
        if (lavelName != null)
        {
            // Name is used as a string table key for the label text.
            lavelName.text = StringTable.Instance[Name].Convert();
        }

		int MaxUpgradeLevel = UISingletone<PageGun>.Instance.currentGunInfo.MaxUpgradeLevel;
			
		if(slider != null)
		{
			slider.gameObject.SetActive (true);
		}
		int gunEnumValue = UISingletone<PageGun>.Instance.currentGunInfo.indexId;
		if(slider != null)
		{
			// Reuses an existing TweenWidth or adds one; from is set to the current width so the
			// bar slides from its old length.
			kTweenWidth = slider.gameObject.GetComponent<TweenWidth>();
			if(kTweenWidth == null)
			{
				kTweenWidth = slider.gameObject.AddComponent<TweenWidth>();
			}
			kTweenWidth.from = slider.width;
		}
		switch(kind)
		{
		case GunAbilityKind.Recoil:
			// Example: param 0.5 shows 10, and the bar target becomes width * 10 / (endRate -
			// startRate).
			float recoilStep = param * 20.0f;

			lavelParam.text	= string.Format("{0}", recoilStep);
			if(slider != null)
			{
				kTweenWidth.to = (int)(background.width * recoilStep / (endRate - startRate));
			}
			break;
		case GunAbilityKind.Accuracy:
			// A smaller param gives a higher step: param 9.2 gives (10 - 9.2) * 10 = 8, and the
			// int cast drops any fraction.
			int accuracyStep = (int)((10.0f - param) * 10.0f) ;

			lavelParam.text	= string.Format("{0}", accuracyStep);
			if(slider != null)
			{
				kTweenWidth.to = (int)(background.width * accuracyStep / (endRate - startRate));
			}
			break;
		case GunAbilityKind.FireRate:

			// Shows the reciprocal of param rounded to one decimal, so param 0.125 shows 8.0. With
			// iUpgradeParam 0.25 (reciprocal 4.0) the upgrade label reads +4.0; a zero or negative
			// difference clears the label.
			double fFireStep =  System.Math.Round(1.0f/param , 1);
			if(lavelUpgrade != null)
			{
				if(bUpgrade)
				{
					double fUpgradeStep = System.Math.Round(1.0f/iUpgradeParam , 1);
					double fReUpgradeStep = fFireStep - fUpgradeStep;
					if(fReUpgradeStep > 0)
					{
						lavelUpgrade.text = string.Format("+{0:f1}", fReUpgradeStep);
					}
					else
					{
						lavelUpgrade.text = string.Empty;
					}
				}
				else
				{
					lavelUpgrade.text = string.Empty;
				}
			}
			
			lavelParam.text	= string.Format("{0:f1}", fFireStep);
			
			if(slider != null)
			{
				// Unlike the other kinds, the shown value is divided by 100 before scaling, so 8.0
				// with a range of 1 fills 8 percent of the background.
				kTweenWidth.to = (int)(background.width * (fFireStep / 100d) / (endRate - startRate));
			}
			break;
		case GunAbilityKind.Critical:
			// param is a fraction, so 0.15 shows 15%. For an owned gun the augment value is scaled
			// the same way, and 0.05 is appended as (+5%) inside an NGUI color tag.
			int criticalStep = (int)(param * 100) ;
			int augmentCriticalStep = 0 ;
			if(have)
			{
				float fAugmentCritical = MonoSingletone<PlayInformation>.Instance[gunEnumValue].FindAbilityValue(Ability.Kind.Critical) * 100;
				augmentCriticalStep = (int)fAugmentCritical;
				if(augmentCriticalStep > 0)
				{
					lavelParam.text	= string.Format("{0}%[1EFF00](+{1}%)", criticalStep,augmentCriticalStep);
				}
				else
				{
					lavelParam.text	= string.Format("{0}%", criticalStep);
				}
				
				if(lavelUpgrade != null)
				{
					if(bUpgrade)
					{
						int iUpCritical = (int)(iUpgradeParam*100);
						int iRe = criticalStep - iUpCritical;
						if(iRe > 0)
						{
							lavelUpgrade.text = string.Format("+{0}%", iRe);
						}
						else
						{
							lavelUpgrade.text = string.Empty;
						}
					}
					else
					{
						lavelUpgrade.text = string.Empty;
					}
				}
			}
			else
			{
				lavelParam.text	= string.Format("{0}%", criticalStep);
			}

			if(slider != null)
			{
				// The bar uses base plus augment and is clamped to the full background width once
				// the sum exceeds the range.
				if(criticalStep + augmentCriticalStep> (endRate - startRate))
				{
					kTweenWidth.to = background.width;
				}
				else
				{
					kTweenWidth.to = (int)(background.width * (criticalStep + augmentCriticalStep) / (endRate - startRate));
				}
			}

			break;
		case GunAbilityKind.Damage:
			// The range grows with the player level and is capped at 3000. Level 10 gives 12 * 25
			// * 1.8 = 540; level 33 gives 35 * 48 * 1.8 = 3024, which is clamped.
			endRate = (float)(MonoSingletone<PlayInformation>.Instance.level + 2) * (float)(MonoSingletone<PlayInformation>.Instance.level + 15) * 1.8f;
			if(endRate > 3000)
			{
				endRate =3000;
			}
			float socketDamage = 0;
			if(have)
			{
				// Socket bonus for the base damage on this gun; when positive it is appended as
				// (+n), and the bar length includes it either way.
				socketDamage = MonoSingletone<PlayInformation>.Instance.GetSocketDamage((int)param,gunEnumValue); 
				
				if(socketDamage > 0)
				{
					lavelParam.text	= string.Format("{0}[1EFF00](+{1})", (int)param, (int)socketDamage);
				}
				else
				{
					lavelParam.text	= string.Format("{0}", (int)param);
				}
				if(lavelUpgrade != null)
				{
					if(bUpgrade)
					{
						if(iUpgradeParam > 0)
						{
							// The difference is written with the default float format, not the
							// one-decimal format the fire-rate row uses.
							lavelUpgrade.text = string.Format("+{0}", (param - iUpgradeParam));
						}
						else
						{
							lavelUpgrade.text = string.Empty;
						}
					}
					else
					{
						lavelUpgrade.text = string.Empty;
					}
				}
				// Only for an owned gun, PageGun receives base plus socket damage, each truncated
				// to an int before adding.
				UISingletone<PageGun>.Instance.ItemInfoRefresh((int)param + (int)socketDamage);
			}
			else
			{
				lavelParam.text	= string.Format("{0}", (int)param);	
			}
			if(slider != null)
			{
				if(param + socketDamage > (endRate - startRate))
				{
					kTweenWidth.to = background.width;
				}
				else
				{
					kTweenWidth.to = (int)(background.width * (param + socketDamage) / (endRate - startRate));
				}
			}
			break;
		case GunAbilityKind.Bullet:

			// The bullet count uses the default float format, so 30 prints as 30.
			lavelParam.text	= param.ToString();

			if(slider != null)
			{
				kTweenWidth.to = (int)(background.width * param / (endRate - startRate));
			}
			break;
		case GunAbilityKind.Reload:

			float augmentReloadStep = 0;
			if(have)
			{
				// The reload augment is a proportion of param: param 2.0 with an ability value of
				// 0.1 gives 0.2, shown as 2.0s(-0.2s).
				float fAugmentCritical = param * MonoSingletone<PlayInformation>.Instance[gunEnumValue].FindAbilityValue(Ability.Kind.Reload);
				augmentReloadStep = fAugmentCritical;
				if(augmentReloadStep > 0)
				{
					lavelParam.text	= string.Format("{0:f1}s[1EFF00](-{1:f1}s)", param,augmentReloadStep);
				}
				else
				{
					lavelParam.text	= string.Format("{0:f1}s", param);
				}
			}
			else
			{
				lavelParam.text	= string.Format("{0:f1}s", param);
			}

			if(slider != null)
			{
				kTweenWidth.to = (int)(background.width * (param + augmentReloadStep) / (endRate - startRate));
			}
			break;
		}
		if(slider != null)
		{
			// Rewinds the tween to its from width and plays it to the chosen target over 0.3
			// seconds.
			kTweenWidth.duration = 0.3f;
			kTweenWidth.ResetToBeginning();
			kTweenWidth.PlayForward();
		}
	}
	/// <summary>
	/// The number of random placeholder digits follows the size of the final value: 250 takes the
	/// hundreds branch and shows three digits, and anything from 1000 up shows four. Each tick adds
	/// 0.035 and the loop runs while fTime &lt;= 0.35, so the spin lasts about ten ticks before the
	/// real value is written. A positive fOption is then appended with two decimals.
	/// </summary>
	private IEnumerator GunStateNumber(float fNextState, UILabel kLabel, float fOption = 0)
	{
		float fTime = 0;
		string szText = string.Empty;
		if(fNextState/1000 >= 1)
		{
			while(fTime <= 0.35f)
			{
				szText = string.Format("{0}{1}{2}{3}",Random.Range(0,9),Random.Range(0,9),Random.Range(0,9),Random.Range(0,9));
				kLabel.text = string.Format("{0}", szText);
				fTime += 0.035f;
				yield return new WaitForSeconds(0.035f);
			}
			kLabel.text = string.Format("{0}", fNextState);
		}
		else if(fNextState/100 >= 1)
		{
			while(fTime <= 0.35f)
			{
				szText = string.Format("{0}{1}{2}",Random.Range(0,9),Random.Range(0,9),Random.Range(0,9));
				kLabel.text = string.Format("{0}", szText);
				fTime += 0.035f;
				yield return new WaitForSeconds(0.035f);
			}
			kLabel.text = string.Format("{0}", fNextState);
		}
		else if(fNextState/10 >= 1)
		{
			while(fTime <= 0.35f)
			{
				szText = string.Format("{0}{1}",Random.Range(0,9),Random.Range(0,9));
				kLabel.text = string.Format("{0}", szText);
				fTime += 0.035f;
				yield return new WaitForSeconds(0.035f);
			}
			kLabel.text = string.Format("{0}", fNextState);
		}
		else 
		{
			while(fTime <= 0.35f)
			{
				szText = string.Format("{0}",Random.Range(0,9));
				kLabel.text = string.Format("{0}", szText);
				fTime += 0.035f;
				yield return new WaitForSeconds(0.035f);
			}
			kLabel.text = string.Format("{0}", fNextState);
		}
		if(fOption > 0)
		{
			kLabel.text += string.Format("[1EFF00](+{0:F2})", fOption);
		}
	}
	
	/// <summary>
	/// Spins the same way as GunStateNumber, with a percent sign after each placeholder and after
	/// the final value. A positive fOption is appended as (+n%) in the default number format.
	/// </summary>
	private IEnumerator GunStateNumber_PerSent(float fNextState, UILabel kLabel, float fOption = 0)
	{
		float fTime = 0;
		string szText = string.Empty;
		if(fNextState/1000 >= 1)
		{
			while(fTime <= 0.35f)
			{
				szText = string.Format("{0}{1}{2}{3}%",Random.Range(0,9),Random.Range(0,9),Random.Range(0,9),Random.Range(0,9));
				kLabel.text = string.Format("{0}", szText);
				fTime += 0.035f;
				yield return new WaitForSeconds(0.035f);
			}
			kLabel.text = string.Format("{0}%", fNextState);
		}
		else if(fNextState/100 >= 1)
		{
			while(fTime <= 0.35f)
			{
				szText = string.Format("{0}{1}{2}%",Random.Range(0,9),Random.Range(0,9),Random.Range(0,9));
				kLabel.text = string.Format("{0}", szText);
				fTime += 0.035f;
				yield return new WaitForSeconds(0.035f);
			}
			kLabel.text = string.Format("{0}%", fNextState);
		}
		else if(fNextState/10 >= 1)
		{
			while(fTime <= 0.35f)
			{
				szText = string.Format("{0}{1}%",Random.Range(0,9),Random.Range(0,9));
				kLabel.text = string.Format("{0}", szText);
				fTime += 0.035f;
				yield return new WaitForSeconds(0.035f);
			}
			kLabel.text = string.Format("{0}%", fNextState);
		}
		else 
		{
			while(fTime <= 0.35f)
			{
				szText = string.Format("{0}%",Random.Range(0,9));
				kLabel.text = string.Format("{0}", szText);
				fTime += 0.035f;
				yield return new WaitForSeconds(0.035f);
			}
			kLabel.text = string.Format("{0}%", fNextState);
		}
		if(fOption > 0)
		{
			kLabel.text += string.Format("[1EFF00](+{0}%)", fOption);
		}
	}
	
	/// <summary>
	/// Works in tenths: fNextState is multiplied by 10 to pick the placeholder width, so 12.5
	/// becomes 125 and shows two digits, a point, one digit and s. The final value has one decimal,
	/// values under 10 share the last branch, and a positive fOption is appended as a reduction (-n
	/// s).
	/// </summary>
	private IEnumerator GunStateNumber_float(float fNextState, UILabel kLabel, float fOption = 0)
	{
		float fTime = 0;
		string szText = string.Empty;
		float value = fNextState * 10;
		if(value/1000 >= 1)
		{
			while(fTime <= 0.35f)
			{
				szText = string.Format("{0}{1}{2}.{3}s",Random.Range(0,9),Random.Range(0,9),Random.Range(0,9),Random.Range(0,9));
				kLabel.text = string.Format("{0}", szText);
				fTime += 0.035f;
				yield return new WaitForSeconds(0.035f);
			}
			kLabel.text = string.Format("{0:f1}s", fNextState);
		}
		else if(value/100 >= 1)
		{
			while(fTime <= 0.35f)
			{
				szText = string.Format("{0}{1}.{2}s",Random.Range(0,9),Random.Range(0,9),Random.Range(0,9));
				kLabel.text = string.Format("{0}", szText);
				fTime += 0.035f;
				yield return new WaitForSeconds(0.035f);
			}
			kLabel.text = string.Format("{0:f1}s", fNextState);
		}
		else 
		{
			while(fTime <= 0.35f)
			{
				szText = string.Format("{0}.{1}s",Random.Range(0,9),Random.Range(0,9));
				kLabel.text = string.Format("{0}", szText);
				fTime += 0.035f;
				yield return new WaitForSeconds(0.035f);
			}
			kLabel.text = string.Format("{0:f1}s", fNextState);
		}
		if(fOption > 0)
		{
			kLabel.text += string.Format("[1EFF00](-{0:f1}s)", fOption );
		}
	}
	
	/// <summary>
	/// Same branching as GunStateNumber_float, without the seconds suffix on the placeholder, the
	/// final value or the bonus.
	/// </summary>
	private IEnumerator GunStateNumber_float2(float fNextState, UILabel kLabel, float fOption = 0)
	{
		float fTime = 0;
		string szText = string.Empty;
		float value = fNextState * 10;
		if(value/1000 >= 1)
		{
			while(fTime <= 0.35f)
			{
				szText = string.Format("{0}{1}{2}.{3}",Random.Range(0,9),Random.Range(0,9),Random.Range(0,9),Random.Range(0,9));
				kLabel.text = string.Format("{0}", szText);
				fTime += 0.035f;
				yield return new WaitForSeconds(0.035f);
			}
			kLabel.text = string.Format("{0:f1}", fNextState);
		}
		else if(value/100 >= 1)
		{
			while(fTime <= 0.35f)
			{
				szText = string.Format("{0}{1}.{2}",Random.Range(0,9),Random.Range(0,9),Random.Range(0,9));
				kLabel.text = string.Format("{0}", szText);
				fTime += 0.035f;
				yield return new WaitForSeconds(0.035f);
			}
			kLabel.text = string.Format("{0:f1}", fNextState);
		}
		else 
		{
			while(fTime <= 0.35f)
			{
				szText = string.Format("{0}.{1}",Random.Range(0,9),Random.Range(0,9));
				kLabel.text = string.Format("{0}", szText);
				fTime += 0.035f;
				yield return new WaitForSeconds(0.035f);
			}
			kLabel.text = string.Format("{0:f1}", fNextState);
		}
		if(fOption > 0)
		{
			kLabel.text += string.Format("[1EFF00](-{0:f1})", fOption );
		}
	}
}
