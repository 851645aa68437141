using UnityEngine;

/// <summary>
/// 저격총 조준경 : 조준하면 스코프 화면을 띄우고 카메라를 당긴다.
/// </summary>
public class SniperScope : MonoBehaviour
{
    public string scopeName = "Sniper";
    public float zoomFieldOfView = 15.0f;

    private WeaponScript m_kWeapon;
    private bool m_bScoped;
    private float m_fFieldOfView = 60.0f;

    void Awake()
    {
        m_kWeapon = GetComponent<WeaponScript>();
    }

    void Update()
    {
        if (m_kWeapon != null && m_kWeapon.aimed != m_bScoped)
        {
            Scope(m_kWeapon.aimed);
        }
    }

    void OnDisable()
    {
        if (m_bScoped)
        {
            Scope(false);
        }
    }

    void Scope(bool bScope)
    {
        m_bScoped = bScope;

        if (UISingletone<SniperAimUi>.Instance != null)
        {
            UISingletone<SniperAimUi>.Instance.ShowOnlyOne(bScope ? scopeName : string.Empty);
        }

        Camera kCamera = Camera.main;
        if (kCamera == null)
            return;

        if (bScope)
        {
            m_fFieldOfView = kCamera.fieldOfView;
            kCamera.fieldOfView = zoomFieldOfView;
        }
        else
        {
            kCamera.fieldOfView = m_fFieldOfView;
        }
    }
}
