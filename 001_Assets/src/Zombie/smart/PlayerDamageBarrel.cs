using UnityEngine;

/// <summary>
/// 지켜야 하는 물체 : 적의 공격을 받아 부서지고, 적의 목표였다면 스테이지 실패.
/// </summary>
public class PlayerDamageBarrel : MonoBehaviour
{
    public int health = 500;
    public bool m_bIsEnemyTargeted = false;

    void ApplyDamage(DamageInfo info)
    {
        if (health <= 0 || info.Team != -1)
            return;

        health -= info.Damage;
        if (health > 0)
            return;

        if (MonoSingletone<ZombieSpawnManager>.Instance != null)
            MonoSingletone<ZombieSpawnManager>.Instance.RemoveTarget(gameObject);

        if (m_bIsEnemyTargeted && MonoSingletone<PlayerDamageSingle>.Instance != null)
            MonoSingletone<PlayerDamageSingle>.Instance.PerforceKilled();

        Destroy(gameObject);
    }
}
