/*
 * Plays lobby feedback effects: a level-up panel with sound and reward values, and effects placed
 * on a target for weapon upgrade and weapon equip. The level-up rewards scale with
 * PlayInformation.isLevelUp, which LevelupEffec reads, then resets to zero and saves.
 */
using UnityEngine;

public class PageEffect : UISingletone<PageEffect>
{
    [SerializeField]
    public Transform rootLevelup;

    [SerializeField]
    private AudioSource rootLevelupSound;

    [SerializeField]
    private Transform rootLevelupReward;

    [SerializeField]
    private Transform rootUpgradeWeapon;

    [SerializeField]
    private Transform rootEquipWeapon;

    [SerializeField]
    private UIPlayTween playTweenLevelup;

    [SerializeField]
    private UIPlayTween playTweenUpgradeEffect;

    [SerializeField]
    private UIPlayTween playEquipEffect;

    [SerializeField]
    private UIButton btnLevelupDisplay;

    [SerializeField]
    private UILabel labelLevel;

    [SerializeField]
    private UILabel labelLevelMsg;

    [SerializeField]
    private UILabel labelRewardCash;

    [SerializeField]
    private UILabel labelRewardEnergy;

    [SerializeField]
    private UILabel labelCurHP;

    public Transform WeaponUpgradePoint { get { return effectPointWeaponUpgrade; } }

    public Transform SlotUpgradePoint { get { return effectPointSlotUpgrade; } }

    [SerializeField]
    private Transform effectPointWeaponUpgrade;

    [SerializeField]
    private Transform effectPointSlotUpgrade;

    void Init()
    {
        // NGUI binds the button by method name, so the level-up panel closes through
        // LevelDisplayMethod.
        EventDelegate _OKDelegate = new EventDelegate(this, "LevelDisplayMethod");
        EventDelegate.Add(btnLevelupDisplay.onClick, _OKDelegate);

        rootLevelup.gameObject.SetActive(false);
        rootUpgradeWeapon.gameObject.SetActive(false);
    }

    public void LevelDisplayMethod()
    {
        rootLevelup.gameObject.SetActive(false);
    }

    public void WeaponUpgradeEffect(Transform target)
    {
        // Turning the root off and then on restarts the effect on a repeated call. It is then
        // moved to the target's world position before the tween plays.
        rootUpgradeWeapon.gameObject.SetActive(false);
        rootUpgradeWeapon.gameObject.SetActive(true);
        rootUpgradeWeapon.position = target.position;
        playTweenUpgradeEffect.Play(true);
    }
    
    public void WeaponEquipEffect(Transform target)
    {
        rootEquipWeapon.gameObject.SetActive(false);
        rootEquipWeapon.gameObject.SetActive(true);
        rootEquipWeapon.position = target.position;
        playEquipEffect.Play(true);
    }

    public void LevelupEffec(int level)
    {
        labelLevel.text = level.ToString();
        rootLevelup.transform.gameObject.SetActive(true);
        MonoSingletone<AudioPlayer>.Instance.PlayOneShot(rootLevelupSound.clip, 1.0f);
        playTweenLevelup.Play(true);


        LevelTable.LevelAbility info = MonoSingletone<TableIndex>.Instance.tableLevel[level];

        // isLevelUp is used as the number of levels gained. Example: level 5 with isLevelUp 2
        // shows level 5's RewardCash times 2, and the HP bonus of level 5 minus that of level 3.
        labelRewardCash.text = (info.RewardCash * MonoSingletone<PlayInformation>.Instance.isLevelUp).ToString();
        labelRewardEnergy.text = info.RewardEnergy.ToString();

        int iPrevHP = MonoSingletone<PlayInformation>.Instance.GetLevelBonusHP(level - MonoSingletone<PlayInformation>.Instance.isLevelUp);
        int iCurHP = MonoSingletone<PlayInformation>.Instance.GetLevelBonusHP(level);

        labelCurHP.text = "+" + (iCurHP - iPrevHP).ToString();

        // Reset only after both values above have been read, since they depend on it.
        MonoSingletone<PlayInformation>.Instance.isLevelUp = 0;
        MonoSingletone<PlayInformation>.Instance.Save();
    }
}
