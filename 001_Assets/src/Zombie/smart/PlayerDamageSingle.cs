using UnityEngine;

/// <summary>
/// 플레이어 체력 : 적에게 맞으면 (ApplyDamage) 체력이 줄고 0 이 되면 죽는다.
/// 최대 체력 = Config.BaseHitPoint + 레벨 보너스 + 스킬/방어구 (PlayerAbility)
/// </summary>
public class PlayerDamageSingle : MonoSingletone<PlayerDamageSingle>
{
    public AudioClip audioStruck;
    public AudioClip audioDie;

    private int m_iHealth;
    private int m_iMaxHealth;
    private float m_fRecovery;

    public float HealthRatio
    {
        get { return m_iMaxHealth > 0 ? (float)m_iHealth / (float)m_iMaxHealth : 0f; }
    }

    static float AbilityValue(Ability.Kind kind)
    {
        Ability kAbility = PlayerAbility.Instance != null ? PlayerAbility.Instance.listAbility.Find(data => data.kind == kind) : null;
        return kAbility != null ? kAbility.Resultf : 0f;
    }

    void Start()
    {
        PlayInformation kInfo = MonoSingletone<PlayInformation>.GInstance;
        float fHealth = MonoSingletone<TableIndex>.Instance.Config.BaseHitPoint + kInfo.GetLevelBonusHP(kInfo.level) + AbilityValue(Ability.Kind.HealthPoint);
        ResetHp((int)(fHealth * (1f + AbilityValue(Ability.Kind.HealthPointRate))));
    }

    public void ResetHp(int iHealth)
    {
        m_iMaxHealth = Mathf.Max(1, iHealth);
        m_iHealth = m_iMaxHealth;

        if (UISingletone<GameHealth>.Instance != null)
        {
            UISingletone<GameHealth>.Instance.MaxHealth = m_iMaxHealth;
        }
    }

    // 무한 모드 부활
    public void Revival()
    {
        m_iHealth = m_iMaxHealth;
        RefreshGauge();
        if (MonoSingletone<WeaponManager>.Instance != null)
            MonoSingletone<WeaponManager>.Instance.IsFireEnable = true;

        FpsUiProcess kUi = MonoSingletone<FpsUiProcess>.Instance;
        if (kUi != null)
        {
            kUi.Revive();
        }
    }

    public void AddHealth(int iValue)
    {
        if (m_iHealth <= 0)
            return;

        m_iHealth = Mathf.Clamp(m_iHealth + iValue, 0, m_iMaxHealth);
        RefreshGauge();
    }

    public void PerforceKilled()
    {
        if (m_iHealth <= 0)
            return;

        m_iHealth = 0;
        Died();
    }

    void ApplyDamage(DamageInfo info)
    {
        if (m_iHealth <= 0)
            return;

        if (info.Team != -1 && info.Team != (int)Team.eYourTeam)
            return;

        float fDefense = Mathf.Clamp(AbilityValue(Ability.Kind.Defense), 0f, 0.9f);
        m_iHealth = Mathf.Max(0, m_iHealth - (int)(info.Damage * (1f - fDefense)));

        if (info.DebuffKind != Ability.Kind.None && info.DebuffTime > 0f && PlayerAbility.Instance != null)
        {
            PlayerAbility.Instance.Debuff(info.DebuffKind, info.DebuffTime, info.DebuffValue);
            if (UISingletone<FadeUi>.Instance != null)
                UISingletone<FadeUi>.Instance.Debuff(info.DebuffTime);
        }

        if (m_iHealth <= 0)
        {
            Died();
            return;
        }

        RefreshGauge();
        if (UISingletone<GameHealth>.Instance != null)
            UISingletone<GameHealth>.Instance.Struck();
        if (UISingletone<FadeUi>.Instance != null)
            UISingletone<FadeUi>.Instance.Damage();
        if (audioStruck != null && AudioPlayer.Instance != null)
            AudioPlayer.Instance.PlayOneShot(audioStruck, 1.0f);
    }

    // 죽음 : FpsUiProcess 가 HealthRatio 0 을 보고 결과창을 띄운다.
    void Died()
    {
        RefreshGauge();
        if (audioDie != null && AudioPlayer.Instance != null)
            AudioPlayer.Instance.PlayOneShot(audioDie, 1.0f);
        if (MonoSingletone<WeaponManager>.Instance != null)
            MonoSingletone<WeaponManager>.Instance.IsFireEnable = false;
    }

    void RefreshGauge()
    {
        if (UISingletone<GameHealth>.Instance != null)
            UISingletone<GameHealth>.Instance.CurrentHealth = m_iHealth;
    }

    // 초당 회복 (Recovery)
    void Update()
    {
        if (m_iHealth <= 0 || m_iHealth >= m_iMaxHealth)
            return;

        m_fRecovery += AbilityValue(Ability.Kind.Recovery) * Time.deltaTime;
        if (m_fRecovery >= 1f)
        {
            int iValue = (int)m_fRecovery;
            m_fRecovery -= iValue;
            AddHealth(iValue);
        }
    }
}
