using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// 몬스터가 떨군 아이템 : 쏘아 맞히면 효과가 나고 사라진다. (value : 회복량, 폭탄 데미지, 빙결 시간, 점수, 골드, 캐시, 경험치)
/// </summary>
public class DropItem : MonoBehaviour
{
    public MapTable.DropItemType type = MapTable.DropItemType.HpPosition;
    public int value;
    public float radius = 6.0f;
    public float lifeTime = 10.0f;

    private bool m_bUsed;

    void Start()
    {
        Invoke("Remove", lifeTime);
    }

    void ApplyDamage(DamageInfo info)
    {
        if (m_bUsed || info.Team == -1)
            return;

        m_bUsed = true;
        switch (type)
        {
            case MapTable.DropItemType.HpPosition:
                if (MonoSingletone<PlayerDamageSingle>.Instance != null)
                    MonoSingletone<PlayerDamageSingle>.Instance.AddHealth(value);
                break;

            case MapTable.DropItemType.Bomb:
                ExplosionAround.DamageZombies(transform.position, radius, value, (int)Team.eEnemey, WeaponScript.WeaponType.Barrel);
                break;

            case MapTable.DropItemType.IceBomb:
                List<ZombieBase> listZombie = MonoSingletone<ZombieSpawnManager>.Instance.FindTeam((int)Team.eEnemey, transform.position, radius);
                if (listZombie != null)
                {
                    foreach (ZombieBase kZombie in listZombie)
                        kZombie.IcedState(value);
                }
                break;

            case MapTable.DropItemType.Score:
            case MapTable.DropItemType.Gold:
            case MapTable.DropItemType.Cash:
            case MapTable.DropItemType.Xp:
                MonoSingletone<PlayInformation>.Instance.GetDropItem(type, value);
                break;
        }
        Remove();
    }

    void Remove()
    {
        CancelInvoke("Remove");
        if (MonoSingletone<ZombieSpawnManager>.Instance != null)
            MonoSingletone<ZombieSpawnManager>.Instance.RemoveDropItem(this);
        Destroy(transform.root.gameObject);
    }
}
