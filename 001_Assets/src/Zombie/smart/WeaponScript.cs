using UnityEngine;
using System.Collections;

/// <summary>
/// 플레이어 총기 : 조준한 곳으로 발사하고, 탄약을 쓰고, 재장전한다.
/// 수치는 WeaponTable 의 총기 레벨과 PlayerAbility 에서 가져온다. (WeaponManager.CalcAbility)
/// </summary>
public class WeaponScript : MonoBehaviour
{
    public enum WeaponType { None, Pistol, Rifle, MachineGun, ShotGun, RPG, Sniper, Saw, SkillSpear, SkillShock, Barrel }
    public enum gunType { MACHINE_GUN, SHOTGUN, GRENADE_LAUNCHER, SAW }
    public enum sightType { NORMAL_CROSSHAIR, CIRCLE_CROSSHAIR, BOX_CROSSHAIR, AUTO_TARGET_CROSSHAIR }

    [System.Serializable]
    public class MachineGun
    {
        public Renderer muzzleFlash;
        public int bulletsPerClip = 30;
        public int clips = 10;
        [HideInInspector] public int bulletsLeft;
    }

    [System.Serializable]
    public class ShotGunClass
    {
        public int fractions = 8;
        public int bulletsPerClip = 8;
        public int clips = 10;
        [HideInInspector] public int bulletsLeft;
    }

    [System.Serializable]
    public class GrenadeLauncher
    {
        public float radius = 5.0f;
        public int ammoCount = 10;
    }

    public gunType GunType = gunType.MACHINE_GUN;
    public WeaponType WeaponKind = WeaponType.Pistol;
    public sightType sight = sightType.NORMAL_CROSSHAIR;
    public bool useAim = false;

    public MachineGun machineGun = new MachineGun();
    public ShotGunClass ShotGun = new ShotGunClass();
    public GrenadeLauncher grenadeLauncher = new GrenadeLauncher();

    public float range = 100.0f;
    public float sawRange = 2.5f;
    public float autoTargetSize = 80.0f;

    public Vector3 offsetLobby;
    public Vector3 offsetRotation;

    public Vector3 m_kPosCrossHairLU;
    public Vector3 m_kPosCrossHairRD;

    [HideInInspector] public int gunIndex;

    public bool aimed { get; private set; }

    // 연사로 벌어진 조준선 (0~1)
    public float CrossHairAngle { get; private set; }

    // 총기 정확도 오차 (도)
    public float ErrorAngle { get { return aimed ? m_fAimErrorAngle : m_fErrorAngle; } }

    private int m_iDamage = 1;
    private float m_fRateCritical;
    private float m_fFireRate = 0.2f;
    private float m_fReloadTime = 1.0f;
    private float m_fRecoil = 0.05f;
    private float m_fErrorAngle;
    private float m_fAimErrorAngle;

    private bool m_bFire;
    private bool m_bReloading;
    private bool m_bFilled;
    private float m_fNextFireTime;

    static float AbilityValue(Ability.Kind kind)
    {
        Ability kAbility = PlayerAbility.Instance != null ? PlayerAbility.Instance.listAbility.Find(data => data.kind == kind) : null;
        return kAbility != null ? kAbility.Resultf : 0f;
    }

    // 총기 레벨의 테이블 값 + 소켓 + 플레이어 능력치
    public void CalcAbility()
    {
        WeaponTable.WeaponInfo kInfo = MonoSingletone<TableIndex>.Instance.tableWeapon[gunIndex];
        if (kInfo == null || kInfo.abilitys.Count == 0)
            return;

        int level = Mathf.Clamp(MonoSingletone<PlayInformation>.Instance.GetGunLevel(gunIndex, GunAbilityKind.Damage), 0, kInfo.abilitys.Count - 1);
        GunTableAbility kAbility = kInfo.abilitys[level] ?? kInfo.abilitys[0];
        if (kAbility == null)
            return;

        float fDamage = kAbility.damage + MonoSingletone<PlayInformation>.Instance.GetSocketDamage(kAbility.damage, gunIndex);
        m_iDamage = Mathf.Max(1, (int)(fDamage * (1f + AbilityValue(Ability.Kind.Damage))));
        m_fRateCritical = kAbility.rateCritical + AbilityValue(Ability.Kind.Critical);
        m_fFireRate = kAbility.rateFire;
        m_fReloadTime = kAbility.timeReload * Mathf.Clamp(1f - AbilityValue(Ability.Kind.Reload), 0.1f, 1f);
        m_fRecoil = kAbility.recoilPower * 0.05f;

        float fAccuracy = Mathf.Clamp01(1f - AbilityValue(Ability.Kind.Accuracy) * 0.01f);
        m_fErrorAngle = kAbility.angleError * fAccuracy + AbilityValue(Ability.Kind.FixAccuracy);
        m_fAimErrorAngle = kAbility.angleAimError * fAccuracy + AbilityValue(Ability.Kind.FixAccuracy);

        int iClip = Mathf.Max(1, (int)(kAbility.clipBullet * (1f + AbilityValue(Ability.Kind.FixClip) + AbilityValue(Ability.Kind.ClipAmount))));
        machineGun.bulletsPerClip = iClip;
        ShotGun.bulletsPerClip = iClip;

        // 처음 한번은 탄창을 채운다
        if (!m_bFilled)
        {
            m_bFilled = true;
            machineGun.bulletsLeft = iClip;
            ShotGun.bulletsLeft = iClip;
        }
    }

    // 누르는 순간 한 발, 누르고 있는 동안 연사
    public void Fire(bool bPress)
    {
        m_bFire = bPress;
        if (bPress)
            Shoot();
    }

    public void DoAim()
    {
        if (!useAim || m_bReloading)
            return;

        aimed = !aimed;
    }

    public void ResetAutoTargetCrossHair()
    {
        float fSize = autoTargetSize + ErrorAngle * 10f;
        m_kPosCrossHairLU = new Vector3(-fSize, fSize, 0f);
        m_kPosCrossHairRD = new Vector3(fSize, -fSize, 0f);
    }

    public void Reload()
    {
        if (m_bReloading || !gameObject.activeInHierarchy)
            return;

        if (GunType == gunType.MACHINE_GUN && (machineGun.clips <= 0 || machineGun.bulletsLeft >= machineGun.bulletsPerClip))
            return;
        if (GunType == gunType.SHOTGUN && (ShotGun.clips <= 0 || ShotGun.bulletsLeft >= ShotGun.bulletsPerClip))
            return;
        if (GunType == gunType.SAW)
            return;

        StartCoroutine(CoReload());
    }

    IEnumerator CoReload()
    {
        m_bReloading = true;
        aimed = false;

        FpsUiProcess kUi = MonoSingletone<FpsUiProcess>.Instance;
        if (kUi != null)
        {
            kUi.fReloadTime = m_fReloadTime;
            kUi.StartReloadTime();
        }

        yield return new WaitForSeconds(m_fReloadTime);

        if (GunType == gunType.MACHINE_GUN)
        {
            machineGun.clips--;
            machineGun.bulletsLeft = machineGun.bulletsPerClip;
        }
        else if (GunType == gunType.SHOTGUN)
        {
            ShotGun.clips--;
            ShotGun.bulletsLeft = ShotGun.bulletsPerClip;
        }
        m_bReloading = false;

        // 튜토리얼 2-4 : 재장전이 끝나면 2-5
        if (TutorialManager.instance != null && TutorialManager.instance.m_iStep == 204)
            TutorialManager.instance.Step_2_5();
    }

    void OnDisable()
    {
        m_bFire = false;
        m_bReloading = false;
        aimed = false;
    }

    void Update()
    {
        CrossHairAngle = Mathf.Max(0f, CrossHairAngle - Time.deltaTime);

        if (m_bFire)
            Shoot();
    }

    void Shoot()
    {
        if (m_bReloading || Time.time < m_fNextFireTime || !gameObject.activeInHierarchy)
            return;

        WeaponManager kManager = MonoSingletone<WeaponManager>.Instance;
        if (kManager == null || !kManager.IsFireEnable || !kManager.isSwitchEnable)
            return;

        m_fNextFireTime = Time.time + m_fFireRate;

        switch (GunType)
        {
            case gunType.MACHINE_GUN:
                if (machineGun.bulletsLeft <= 0)
                {
                    Reload();
                    return;
                }
                machineGun.bulletsLeft--;
                FireRay(1, false, range);
                if (machineGun.bulletsLeft <= 0)
                    ClipEmpty();
                break;

            case gunType.SHOTGUN:
                if (ShotGun.bulletsLeft <= 0)
                {
                    Reload();
                    return;
                }
                ShotGun.bulletsLeft--;
                FireRay(ShotGun.fractions, true, range);
                if (ShotGun.bulletsLeft <= 0)
                    ClipEmpty();
                break;

            case gunType.GRENADE_LAUNCHER:
                if (grenadeLauncher.ammoCount <= 0)
                    return;
                grenadeLauncher.ammoCount--;
                FireGrenade();
                StartCoroutine(CoReload());
                break;

            case gunType.SAW:
                FireRay(1, false, sawRange);
                break;
        }
    }

    // 탄창이 비면 재장전 : 튜토리얼 2-2 중이면 재장전 설명 (2-3) 을 먼저 보이고, 재장전 버튼으로 한다
    void ClipEmpty()
    {
        if (TutorialManager.instance != null && TutorialManager.instance.m_iStep == 202)
            TutorialManager.instance.Step_2_3();
        else
            Reload();
    }

    // 조준 기준 : 메인 카메라, 없으면 플레이어
    Transform AimTransform()
    {
        if (Camera.main != null)
            return Camera.main.transform;
        if (FPScontroller.GInstance != null)
            return FPScontroller.GInstance.transform;
        return transform;
    }

    Vector3 AimDirection(Transform kAim)
    {
        Vector3 vtTarget;
        if (sight == sightType.AUTO_TARGET_CROSSHAIR && FindAutoTarget(out vtTarget))
        {
            return (vtTarget - kAim.position).normalized;
        }

        float fSpread = (ErrorAngle + CrossHairAngle * 10f) * 0.5f;
        Quaternion kError = Quaternion.Euler(Random.Range(-fSpread, fSpread), Random.Range(-fSpread, fSpread), 0f);
        return kAim.rotation * (kError * Vector3.forward);
    }

    void FireRay(int iCount, bool bShotgun, float fRange)
    {
        Transform kAim = AimTransform();
        for (int i = 0; i < iCount; ++i)
        {
            Vector3 vtDirection = AimDirection(kAim);
            RaycastHit kHit;
            if (Physics.Raycast(kAim.position, vtDirection, out kHit, fRange))
            {
                kHit.collider.SendMessage("ApplyDamage", MakeDamage(kHit.point, vtDirection, bShotgun), SendMessageOptions.DontRequireReceiver);
            }
        }
        CrossHairAngle = Mathf.Min(1f, CrossHairAngle + m_fRecoil);
    }

    void FireGrenade()
    {
        Transform kAim = AimTransform();
        Vector3 vtDirection = AimDirection(kAim);
        RaycastHit kHit;
        Vector3 vtPoint = Physics.Raycast(kAim.position, vtDirection, out kHit, range) ? kHit.point : kAim.position + vtDirection * range;

        ExplosionAround kExplosion = new GameObject("Explosion").AddComponent<ExplosionAround>();
        kExplosion.transform.position = vtPoint;
        kExplosion.exploDamage = m_iDamage;
        kExplosion.exploRadius = grenadeLauncher.radius;
        kExplosion.WeaponType = WeaponKind;
        kExplosion.team = (int)Team.eEnemey;
        CrossHairAngle = Mathf.Min(1f, CrossHairAngle + m_fRecoil);
    }

    DamageInfo MakeDamage(Vector3 vtPoint, Vector3 vtDirection, bool bShotgun)
    {
        return new DamageInfo()
        {
            Damage = m_iDamage,
            Team = (int)Team.eEnemey,
            IsCritical = Random.value < m_fRateCritical,
            IsShotgun = bShotgun,
            DistanceNuck = WeaponKind == WeaponType.Sniper ? 0.3f : 0f,
            NuckDirection = -vtDirection,
            WeaponType = WeaponKind,
            HitPoint = vtPoint,
            Slow = AbilityValue(Ability.Kind.SlowBullet),
            Obstruct = AbilityValue(Ability.Kind.ObstructBullet),
        };
    }

    // 오토 조준 박스 안의 가장 가까운 적 부위
    bool FindAutoTarget(out Vector3 vtTarget)
    {
        vtTarget = Vector3.zero;
        Camera kCamera = Camera.main;
        ZombieSpawnManager kManager = MonoSingletone<ZombieSpawnManager>.Instance;
        if (kCamera == null || kManager == null)
            return false;

        Vector3 vtCenter = new Vector3(Screen.width * 0.5f, Screen.height * 0.5f, 0f);
        float fBest = float.MaxValue;
        foreach (ZombieBase kZombie in kManager.GetZombieList())
        {
            if (kZombie == null || kZombie.IsDieState || kZombie.Team != (int)Team.eEnemey)
                continue;

            foreach (HitPoint kPoint in kZombie.GetComponentsInChildren<HitPoint>())
            {
                Vector3 vtScreen = kCamera.WorldToScreenPoint(kPoint.transform.position) - vtCenter;
                if (vtScreen.z <= 0f || vtScreen.x < m_kPosCrossHairLU.x || vtScreen.x > m_kPosCrossHairRD.x
                    || vtScreen.y > m_kPosCrossHairLU.y || vtScreen.y < m_kPosCrossHairRD.y)
                    continue;

                float fLength = vtScreen.x * vtScreen.x + vtScreen.y * vtScreen.y;
                if (fLength < fBest)
                {
                    fBest = fLength;
                    vtTarget = kPoint.transform.position;
                }
            }
        }

        if (fBest == float.MaxValue)
            return false;

        UiCrosshair kCrosshair = UiCrosshair.GInstance;
        if (kCrosshair != null)
            kCrosshair.ShotCrosshair(vtTarget);
        return true;
    }
}
