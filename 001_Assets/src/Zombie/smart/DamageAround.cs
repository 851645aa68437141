using UnityEngine;
using System.Collections;

/// <summary>
/// 범위 스킬 : intervalTime 마다 damageCount 번, 반경 안의 적에게 데미지.
/// </summary>
public class DamageAround : MonoBehaviour
{
    public float exploRadius = 5.0f;
    public int exploDamage;
    public int damageCount = 1;
    public float intervalTime = 0.5f;
    public WeaponScript.WeaponType WeaponType = WeaponScript.WeaponType.SkillShock;

    void Start()
    {
        StartCoroutine(CoDamage());
    }

    IEnumerator CoDamage()
    {
        for (int i = 0; i < damageCount; ++i)
        {
            ExplosionAround.DamageZombies(transform.position, exploRadius, exploDamage, (int)Team.eEnemey, WeaponType);
            yield return new WaitForSeconds(intervalTime);
        }
    }
}

/// <summary>
/// 폭발 : 생기면 한번, 반경 안의 몬스터와 플레이어에게 데미지. (team 이 -1 이면 모두)
/// </summary>
public class ExplosionAround : MonoBehaviour
{
    public float exploRadius = 5.0f;
    public int exploDamage;
    public int team = -1;
    public float lifeTime = 2.0f;
    public WeaponScript.WeaponType WeaponType = WeaponScript.WeaponType.Barrel;

    void Start()
    {
        DamageZombies(transform.position, exploRadius, exploDamage, team, WeaponType);

        PlayerDamageSingle kPlayer = MonoSingletone<PlayerDamageSingle>.Instance;
        if (kPlayer != null && exploDamage > 0 && (kPlayer.transform.position - transform.position).magnitude < exploRadius)
        {
            kPlayer.SendMessage("ApplyDamage", new DamageInfo() { Damage = exploDamage, Team = team, IsShotgun = true, WeaponType = WeaponType, HitPoint = kPlayer.transform.position }, SendMessageOptions.DontRequireReceiver);
        }

        Destroy(gameObject, lifeTime);
    }

    public static void DamageZombies(Vector3 vtCenter, float fRadius, int iDamage, int iTeam, WeaponScript.WeaponType kType)
    {
        ZombieSpawnManager kManager = MonoSingletone<ZombieSpawnManager>.Instance;
        if (kManager == null || iDamage <= 0)
            return;

        foreach (ZombieBase kZombie in kManager.GetZombiles(vtCenter, fRadius))
        {
            if (kZombie == null || kZombie.IsDieState)
                continue;

            kZombie.GetDamage(HitPoint.eHitPoint.UpperBody, new DamageInfo()
            {
                Damage = iDamage,
                Team = iTeam,
                IsShotgun = true,
                DistanceNuck = 0.4f,
                NuckDirection = (vtCenter - kZombie.transform.position).normalized,
                WeaponType = kType,
                HitPoint = kZombie.transform.position,
            });
        }
    }
}
