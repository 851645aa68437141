/*
 * Snapshots a ZombieScript's base stats, then applies timed percentage changes to that script and
 * restores the snapshot when each stat's own Invoke timer fires. Init must run before any buff
 * call.
 */
using UnityEngine;

public class ZombieBuff : MonoBehaviour {

	public float Speed ;
	public float StruckedTime ;
	public float Defense ;
	public float AttakAfterDelay;
	public int Damage ;
    ZombieScript player;
	/// <summary>
	/// Buffs always compute from these copied base values, so repeated buffs replace rather than
	/// compound.
	/// </summary>
	public void Init(ZombieScript data){
		Speed = data.Speed;
		StruckedTime = data.StruckedTime;
		Defense = data.Defense;
		Damage = data.Damage;
		AttakAfterDelay = data.AttakAfterDelay;
		player = data;
	}	


	/// <summary>
	/// Speed 10 with ratio 0.3 gives 7; cancelling first means a repeat call restarts the timer.
	/// </summary>
	public void SpeedBuff(float ratio , float time){
		player.Speed = Speed - Speed * ratio;
        player.ApplySpeed = player.Speed;
		CancelInvoke ("SpeedBuffEnd");
		Invoke( "SpeedBuffEnd", time);
	}
	
	void SpeedBuffEnd(){
		player.Speed = Speed ;
        player.ApplySpeed = Speed;
	}

	public void StruckedTimeBuff(float ratio , float time){
		// Here ratio adds: 0.5 lengthens StruckedTime by half.
		player.StruckedTime = StruckedTime + StruckedTime * ratio  ;
		CancelInvoke ("StruckedTimeBuffEnd");
		Invoke( "StruckedTimeBuffEnd", time);
	}
	
	void StruckedTimeBuffEnd(){
		player.StruckedTime = StruckedTime ;
	}



	public void DamageBuff(float ratio , float time){
		// The int cast truncates: Damage 5, ratio 0.5 gives 7.
		player.Damage = (int)(Damage + Damage * ratio)  ;
		CancelInvoke ("DamageBuffEnd");
		Invoke( "DamageBuffEnd", time);
	}
	
	public void DamageBuffEnd(){
		player.Damage = Damage  ;
	}


	public void AttakAfterDelayBuff(float ratio , float time){
		player.AttakAfterDelay = AttakAfterDelay + AttakAfterDelay * ratio  ;
		CancelInvoke ("AttakAfterDelayBuffEnd");
		Invoke( "AttakAfterDelayBuffEnd", time);
	}
	
	public void AttakAfterDelayBuffEnd(){
		player.AttakAfterDelay = AttakAfterDelay  ;
	}
}
