using UnityEngine;

/// <summary>
/// 날아가는 총알 : 매 프레임 이동 구간을 레이캐스트 하고, 맞은 것에 ApplyDamage 를 보낸다.
/// </summary>
public class Bullet : MonoBehaviour
{
    public float speed = 80.0f;
    public float lifeDistance = 50.0f;
    public bool doDamage = false;
    public int damage;
    public float ratCritical;
    public WeaponScript.WeaponType WeaponType = WeaponScript.WeaponType.Rifle;

    private float m_fDistance;

    void Update()
    {
        float fStep = speed * Time.deltaTime;
        RaycastHit kHit;
        if (Physics.Raycast(transform.position, transform.forward, out kHit, fStep))
        {
            if (doDamage)
            {
                kHit.collider.SendMessage("ApplyDamage", new DamageInfo()
                {
                    Damage = damage,
                    Team = -1,
                    IsCritical = Random.value < ratCritical,
                    NuckDirection = -transform.forward,
                    WeaponType = WeaponType,
                    HitPoint = kHit.point,
                }, SendMessageOptions.DontRequireReceiver);
            }
            Destroy(gameObject);
            return;
        }

        transform.position += transform.forward * fStep;
        m_fDistance += fStep;
        if (m_fDistance >= lifeDistance)
        {
            Destroy(gameObject);
        }
    }
}
