using UnityEngine;

/// <summary>
/// 플레이어 : 드래그 값으로 시선을 돌린다. (좀비들의 목표, ZombieSpawnManager.Player)
/// </summary>
public class FPScontroller : MonoSingletone<FPScontroller>
{
    public float minPitch = -40.0f;
    public float maxPitch = 40.0f;

    private float m_fYaw;
    private float m_fPitch;

    void Start()
    {
        Vector3 vtAngles = transform.localEulerAngles;
        m_fYaw = vtAngles.y;
        m_fPitch = vtAngles.x > 180f ? vtAngles.x - 360f : vtAngles.x;
    }

    void Update()
    {
        FPSMouseInputValue kInput = MonoSingletone<FPSMouseInputValue>.Instance;
        if (kInput == null || !kInput.isDrag || Time.timeScale < 0.01f)
            return;

        m_fYaw += kInput.deltaMouse.x;
        m_fPitch = Mathf.Clamp(m_fPitch - kInput.deltaMouse.y, minPitch, maxPitch);
        transform.localRotation = Quaternion.Euler(m_fPitch, m_fYaw, 0f);
    }
}
