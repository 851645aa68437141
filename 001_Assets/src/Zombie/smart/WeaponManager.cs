using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// 플레이어가 든 총기들 : PlayInformation 의 장착 총기 (무한 모드는 가진 총 전부) 를 만들고 교체한다.
/// </summary>
public class WeaponManager : MonoSingletone<WeaponManager>
{
    public float switchTime = 0.5f;

    public List<WeaponScript> allWeapons = new List<WeaponScript>();
    public List<int> allWeaponIndexs = new List<int>();

    public int index { get; private set; }
    public WeaponScript SelectedWeapon { get; private set; }
    public bool IsFireEnable { get; set; }

    private bool m_bSwitching;
    public bool isSwitchEnable { get { return !m_bSwitching; } }

    void Start()
    {
        PlayInformation kInfo = MonoSingletone<PlayInformation>.GInstance;
        WeaponTable kTable = MonoSingletone<TableIndex>.Instance.tableWeapon;

        List<int> listGun = new List<int>();
        listGun.Add(kInfo.mainWeapon);
        if (kInfo.GetPlayMode() == PlayInformation.eGamePlayMode.eINFINITE_RUSH)
        {
            listGun.AddRange(kTable.TotalWeapons().FindAll(gun => gun != kInfo.mainWeapon && kInfo.HaveGun(gun)));
        }
        else if (kInfo.subWeapon > 0 && kInfo.subWeapon != kInfo.mainWeapon)
        {
            listGun.Add(kInfo.subWeapon);
        }

        foreach (int gun in listGun)
        {
            CreateWeapon(kTable[gun]);
        }

        if (allWeapons.Count > 0)
        {
            Select(0);
        }
    }

    void CreateWeapon(WeaponTable.WeaponInfo kInfo)
    {
        if (kInfo == null)
            return;

        GameObject goPrefab = Resources.Load("Guns/" + kInfo.namePrefab) as GameObject;
        GameObject goWeapon = goPrefab != null ? Instantiate(goPrefab) as GameObject : new GameObject(kInfo.namePrefab);
        goWeapon.transform.parent = transform;
        goWeapon.transform.localPosition = Vector3.zero;
        goWeapon.transform.localRotation = Quaternion.identity;

        WeaponScript kWeapon = goWeapon.GetComponent<WeaponScript>();
        if (kWeapon == null)
        {
            kWeapon = goWeapon.AddComponent<WeaponScript>();
            kWeapon.WeaponKind = kInfo.kindWeapon;
            switch (kInfo.kindWeapon)
            {
                case WeaponScript.WeaponType.ShotGun: kWeapon.GunType = WeaponScript.gunType.SHOTGUN; break;
                case WeaponScript.WeaponType.RPG: kWeapon.GunType = WeaponScript.gunType.GRENADE_LAUNCHER; break;
                case WeaponScript.WeaponType.Saw: kWeapon.GunType = WeaponScript.gunType.SAW; break;
            }
        }
        kWeapon.gunIndex = kInfo.indexId;
        kWeapon.CalcAbility();
        goWeapon.SetActive(false);

        allWeapons.Add(kWeapon);
        allWeaponIndexs.Add(kInfo.indexId);
    }

    void Select(int iIndex)
    {
        if (SelectedWeapon != null)
        {
            SelectedWeapon.gameObject.SetActive(false);
        }

        index = iIndex;
        SelectedWeapon = allWeapons[iIndex];
        SelectedWeapon.gameObject.SetActive(true);

        // 총기 소켓 능력치 적용
        if (PlayerAbility.Instance != null)
        {
            List<GunAbilityElement.GunAbilitySkill> listSocket = MonoSingletone<PlayInformation>.Instance[SelectedWeapon.gunIndex].m_kSocketSlot;
            PlayerAbility.Instance.GunSkillAbility(listSocket.FindAll(data => data.abilityKind != Ability.Kind.None));
            PlayerAbility.Instance.CalcAbility();
        }
        CalcAbility();

        if (UISingletone<MapMenu>.Instance != null)
        {
            UISingletone<MapMenu>.Instance.RefreshSwitchBtn();
        }
    }

    public void CalcAbility()
    {
        foreach (WeaponScript kWeapon in allWeapons)
        {
            kWeapon.CalcAbility();
        }
    }

    public void SwitchWeaponIndex(int iIndex)
    {
        if (iIndex < 0 || iIndex >= allWeapons.Count || iIndex == index || m_bSwitching)
            return;

        StartCoroutine(CoSwitch(iIndex));
    }

    public void SwitchWeaponNum(int iGunIndex)
    {
        SwitchWeaponIndex(allWeaponIndexs.IndexOf(iGunIndex));
    }

    IEnumerator CoSwitch(int iIndex)
    {
        m_bSwitching = true;
        SelectedWeapon.Fire(false);
        Select(iIndex);

        Ability kAbility = PlayerAbility.Instance != null ? PlayerAbility.Instance.listAbility.Find(data => data.kind == Ability.Kind.SwitchTime) : null;
        float fTime = switchTime * Mathf.Clamp01(1f - (kAbility != null ? kAbility.Resultf : 0f));
        yield return new WaitForSeconds(fTime);
        m_bSwitching = false;
    }

    // 교체 버튼이 바꿔줄 다음 총기
    public WeaponScript GetNextWeapon()
    {
        if (allWeapons.Count == 0)
            return null;

        return allWeapons[(index + 1) % allWeapons.Count];
    }
}
