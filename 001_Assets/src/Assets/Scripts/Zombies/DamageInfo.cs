using UnityEngine;

// 팀 구분 (ZombieBase.Team, DamageInfo.Team 의 값)
public enum Team
{
    eYourTeam = 0,
    eEnemey = 1,
}

/// <summary>
/// ApplyDamage 메시지로 전달되는 데미지 정보
/// Team 이 -1 이면 모두에게, 아니면 그 팀에게만 적용된다.
/// </summary>
public class DamageInfo
{
    public int Damage;
    public int Team;
    public bool IsCritical;
    public bool IsShotgun;
    public float DistanceNuck;
    public Vector3 NuckDirection;
    public WeaponScript.WeaponType WeaponType;
    public Vector3 HitPoint;

    public float Slow;
    public float Obstruct;

    public Ability.Kind DebuffKind;
    public float DebuffValue;
    public float DebuffTime;
}
