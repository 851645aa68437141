using UnityEngine;

/// <summary>
/// 스킬 투사체 (창) : 받은 속도로 날아가 처음 맞은 것에 ApplyDamage 를 보낸다.
/// isRemote 이면 보이기만 하고 데미지는 주지 않는다.
/// </summary>
public class Projectile : MonoBehaviour
{
    public bool isRemote = false;
    public float damage;
    public WeaponScript.WeaponType WeaponType = WeaponScript.WeaponType.SkillSpear;
    public float lifeTime = 3.0f;

    private Vector3 m_vtVelocity;

    void Start()
    {
        // 물리 대신 직접 이동하며 충돌을 검사한다
        Rigidbody kRigidbody = GetComponent<Rigidbody>();
        if (kRigidbody != null)
        {
            m_vtVelocity = kRigidbody.velocity;
            kRigidbody.isKinematic = true;
        }
        Destroy(gameObject, lifeTime);
    }

    void Update()
    {
        Vector3 vtStep = m_vtVelocity * Time.deltaTime;
        RaycastHit kHit;
        if (vtStep != Vector3.zero && Physics.Raycast(transform.position, vtStep.normalized, out kHit, vtStep.magnitude))
        {
            if (!isRemote)
            {
                kHit.collider.SendMessage("ApplyDamage", new DamageInfo()
                {
                    Damage = (int)damage,
                    Team = (int)Team.eEnemey,
                    NuckDirection = -vtStep.normalized,
                    WeaponType = WeaponType,
                    HitPoint = kHit.point,
                }, SendMessageOptions.DontRequireReceiver);
            }
            Destroy(gameObject);
            return;
        }

        transform.position += vtStep;
    }
}
