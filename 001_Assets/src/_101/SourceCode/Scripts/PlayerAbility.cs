/*
 * Holds the player's ability values and learned skills in a singleton kept across scene loads.
 * InitGame resets each Ability listed in listAbility and caches the skill table row for every
 * skill the save data gives a positive level. StartGame then adds modifiers from passive skills,
 * armor and buffs, and recalculates the results. Gun skills, debuffs and active skills add further
 * modifiers later. The timed ones carry a Cooltime, and each frame Ability.UpdateTime drops
 * expired modifiers and recalculates. Every modifier has a group index, and adding one with an
 * index already in use overwrites it instead of stacking.
 */
using UnityEngine;
using System.Collections.Generic;
using AdvancedInspector;

[AdvancedInspector]
public class PlayerAbility : MonoSingletone<PlayerAbility>
{
    /// <summary>
    /// Skill kind to the table row for the player's saved level of that skill; only InitGame fills
    /// it.
    /// </summary>
    [InspectAttribute]
    private Dictionary<SkillKind, SkillTable.SkillDataElement> playerSkill  = new Dictionary<SkillKind, SkillTable.SkillDataElement>();

    /// <summary>
    /// Built from listAbility in InitGame; the indexers below throw KeyNotFoundException for a kind
    /// that listAbility does not contain.
    /// </summary>
    [InspectAttribute]
    private Dictionary<Ability.Kind, Ability> playerAbility = new Dictionary<Ability.Kind, Ability>();

    [InspectAttribute]
    public List<Ability> listAbility = new List<Ability>();

    [InspectAttribute]
    public List<PlayerSkill> listPlayerSkill = new List<PlayerSkill>();

    /// <summary>
    /// Cache of Resources loads keyed by path, emptied by InitGame.
    /// </summary>
    private Dictionary<string, GameObject> m_kDicPrefabObject = new Dictionary<string, GameObject>();

    [System.Serializable]
    [Expandable]
    public class PlayerSkill
    {
        [Inspect]
        public SkillKind kind;

        [Inspect]
        public int level;

        public override string ToString()
        {
            return string.Format("{0}:{1}", kind, level);
        }
    }

    public Ability this[Ability.Kind kind]
    {
        get
        {
            return playerAbility[kind];
        }
    }

    public SkillTable.SkillDataElement this[SkillKind kind]
    {
        get
        {
            return playerSkill[kind];
        }
    }

    public List<PlayerSkill> PlayerSkillList
    {
        get
        {
            return listPlayerSkill;
        }
    }

    /// <summary>
    /// Example: damage 100, critical, CriticalDamage result 0.5 gives 100*2*1.5 = 300; a hit at
    /// position 0 with ratio 1.0 plus HeadshotDamage 0.5 gives 1.5; defense 0.2 gives 1.5*300*0.8 =
    /// 360, and the int cast truncates.
    /// </summary>
    public int GetResultDamage(DamageInfo kDamage, ZombieBase.eleHitRatio kHitPoint, float fDefense)
    {
        float fDamageWithCritical   = kDamage.IsCritical ? kDamage.Damage*2*(1f+ playerAbility[Ability.Kind.CriticalDamage].Resultf) : kDamage.Damage;
        float fHitRatio             = (int)kHitPoint.positionHit == 0 ? kHitPoint.damageRatio + MonoSingletone<PlayerAbility>.Instance[Ability.Kind.HeadshotDamage].Resultf : kHitPoint.damageRatio;
        
        return (int)(fHitRatio * fDamageWithCritical * (1f - fDefense));
    }

    /// <summary>
    /// Starts PlayInformation loading only when no instance exists yet, then builds the
    /// dictionaries; modifiers are applied only when StartGame is called.
    /// </summary>
    private void Init()
    {
        DontDestroyOnLoad(gameObject);
        if (null == PlayInformation.Instance)
        {
            PlayInformation.GInstance.StartLoad();
        }
        InitGame();
    }

    public GameObject GetPrefabObject(string stPrefabName)
    {
        GameObject goInstanceObject = null;

        // A failed load is also stored, as null, so that path keeps returning null until InitGame
        // clears the cache.
        if (m_kDicPrefabObject.ContainsKey(stPrefabName))
        {
            goInstanceObject = m_kDicPrefabObject[stPrefabName];
        }
        else
        {
            goInstanceObject = Resources.Load(stPrefabName) as GameObject;
            m_kDicPrefabObject[stPrefabName] = goInstanceObject;
        }

        return goInstanceObject;
    }

    public void InitGame() // 플레이어 스킬 캐싱.
    {
        m_kDicPrefabObject.Clear();

        SkillTable          kSkillTable   = TableIndex.GInstance.tableSkill;
        PlayInformation kPlayInformation  = PlayInformation.GInstance;

        playerSkill.Clear();
        playerAbility.Clear();

        listPlayerSkill.Clear();

        // Reset Value;
        foreach (Ability ability in listAbility)
        {
            ability.Reset();
            playerAbility.Add(ability.kind, ability);
        }

        foreach (SkillKind element in System.Enum.GetValues(typeof(SkillKind)))
        {
            // A skill is kept only if the table has it and its saved level is above zero; that
            // level is then used to index the table row.
            if (kSkillTable[element] != null && kPlayInformation[element] > 0)
            {
                listPlayerSkill.Add(new PlayerSkill { kind = element, level = kPlayInformation[element] });
                playerSkill.Add(element, kSkillTable[element][kPlayInformation[element]]);
            }
        }
    }

    public void StartGame() // 스킬에 의한 조정값 대입.
    {
        // The apply steps only add modifiers; results stay stale until CalcAbility recomputes them
        // at the end.
        ApplySkillToAbility();
        ApplyArmorToAbility();
        ApplyBuffToAbility();

        CalcAbility();
    }

    public void CalcAbility()
    {
        foreach (KeyValuePair<Ability.Kind, Ability> item in playerAbility)
        {
            item.Value.Calc();
        }
    }
    
    private void Update()
    {
        // Each frame every ability drops modifiers whose Cooltime has been disabled.
        foreach (KeyValuePair<Ability.Kind, Ability> item in playerAbility)
        {
            item.Value.UpdateTime();
        }
    }

    public void ApplyBuffToAbility()
    {
        // Group index ranges used here: 1000-1003 gun skills, 2000+ buffs, 3000/3001 debuffs,
        // 1000000+armor kind; passive and active skills use their table instanceId.
        int index = 2000;

        List<GunAbilityElement.GunAbilitySkill> kListBuff = MonoSingletone<PlayInformation>.GInstance.BuffList;
        for (int i = 0; i < kListBuff.Count; i++)
        {
            playerAbility[kListBuff[i].abilityKind].AddAbilityElement(Ability.AbilityElement.Operate.add, kListBuff[i].abilityValue, index + i);
        }
    }

    public void ApplySkillToAbility()
    {
        foreach (var skill in playerSkill)
        {
            Ability.Kind kind = Ability.Kind.HealthPoint;
            // Only skill kinds whose underlying value is 6 or less are treated as passive; the
            // others are skipped.
            if((int)skill.Key > 6)
            {
                continue;
            }

            switch (skill.Key)
            {
                case SkillKind.P0:
                    kind = Ability.Kind.HealthPoint;
                    break;
                case SkillKind.P1:
                    kind = Ability.Kind.Accuracy;
                    break;
                case SkillKind.P2:
                    kind = Ability.Kind.Recovery;
                    break;
                case SkillKind.P3:
                    kind = Ability.Kind.Damage;
                    break;
                case SkillKind.P4:
                    kind = Ability.Kind.CriticalDamage;
                    break;
                case SkillKind.P5:
                    kind = Ability.Kind.CoolTime;
                    break;
                default:
                    break;
            }

            // The skill row's value goes in as an add modifier under the row's instanceId.
            playerAbility[kind].AddAbilityElement(Ability.AbilityElement.Operate.add, skill.Value.value, skill.Value.instanceId);
        }
    }

    public void ApplyArmorToAbility()
    {
        foreach (ArmorKind element in System.Enum.GetValues(typeof(ArmorKind)))
        {
            int armorLevel = MonoSingletone<PlayInformation>.Instance.GetArmorLevel(element);
            // Armor that has not been bought, with a level of 0 or less, adds nothing; otherwise
            // the row at that level is used.
            if (armorLevel <= 0)
                continue;

            Ability.Kind kind = Ability.Kind.HealthPoint;
            ArmorTable.ArmorDataGroup group = MonoSingletone<TableIndex>.Instance.tableArmor[element];
            ArmorTable.ArmorElement armor = group.listArmor[armorLevel];

            switch (element)
            {
                case ArmorKind.I0: kind = Ability.Kind.Defense; break;
                // I1 adds increaseValue to HealthPoint unscaled; I3 adds nothing.
                case ArmorKind.I1:
                    kind = Ability.Kind.HealthPoint;
                    playerAbility[kind].AddAbilityElement(Ability.AbilityElement.Operate.add, armor.increaseValue, 1000000 + (int)element);
                    continue;
                case ArmorKind.I2: kind = Ability.Kind.Reload; break;
                case ArmorKind.I3:
                    continue;
                case ArmorKind.I4: kind = Ability.Kind.CriticalDamage; break;
                case ArmorKind.I5: kind = Ability.Kind.Critical; break;
            }

            // Other armor values are scaled down by 10000: an increaseValue of 500 adds 0.05.
            playerAbility[kind].AddAbilityElement(Ability.AbilityElement.Operate.add, armor.increaseValue / 10000.0f, 1000000 + (int)element);
        }
    }

    public void GunSkillAbility(List<GunAbilityElement.GunAbilitySkill> gunSkills)
    {
        int index = 1000;

        // Clears the previous gun modifiers at indices 1000-1003 before adding the new list at
        // 1000+i.
        for(int i = 0; i < 4; i++)
        {
            RemoveGroupId(index + i);
        }

        for (int i = 0; i < gunSkills.Count; i++)
        {
            playerAbility[gunSkills[i].abilityKind].AddAbilityElement(Ability.AbilityElement.Operate.add, gunSkills[i].abilityValue, index + i);
        }
    }

    public void RemoveGroupId(int index)
    {
        // Removes that group index from every ability.
        foreach (KeyValuePair<Ability.Kind, Ability> item in playerAbility)
        {
            item.Value.RemoveGroupId(index);
        }
    }

    public void Debuff(Ability.Kind kind, float time, float value)
    {
        // The modifier lasts for time seconds. Once the validity time passes, the Cooltime is
        // disabled and Ability.UpdateTime removes the modifier and recalculates.
        Cooltime duration = Cooltime.Create(time, time + 0.1f);
        // Index 3000 is shared by Debuff and DebuffAccuracy: a second debuff on the same ability
        // replaces the first, together with its timer.
        playerAbility[kind].AddAbilityElement(Ability.AbilityElement.Operate.add, value, 3000, duration);
        playerAbility[kind].Calc();
        
        // 장비상태창 갱신하기
        MonoSingletone<WeaponManager>.Instance.CalcAbility();
    }

    public void DebuffAccuracy(float time, float value)
    {
        // Same pattern as Debuff, fixed to FixAccuracy under index 3000.
        Cooltime duration = Cooltime.Create(time, time + 0.1f);
        playerAbility[Ability.Kind.FixAccuracy].AddAbilityElement(Ability.AbilityElement.Operate.add, value, 3000, duration);
        playerAbility[Ability.Kind.FixAccuracy].Calc();
        MonoSingletone<WeaponManager>.Instance.CalcAbility();
    }

    public void DebuffDamage(float time, float value)
    {
        Cooltime duration = Cooltime.Create(time, time + 0.1f);
        // Damage debuffs use index 3001, so they never overwrite other debuffs, which use 3000.
        playerAbility[Ability.Kind.Damage].AddAbilityElement(Ability.AbilityElement.Operate.add, value, 3001, duration);
        playerAbility[Ability.Kind.Damage].Calc();
        MonoSingletone<WeaponManager>.Instance.CalcAbility();
    }

    public Cooltime UseActiveSkill(SkillKind activeSkill, int skillindex = 0)
    {
        // Throws KeyNotFoundException for a skill the player has not learned.
        SkillTable.SkillDataElement element = playerSkill[activeSkill];
        switch (activeSkill)
        {
            case SkillKind.A0:
                // The helper NPC spawns 1.5 units in front of the player position from
                // GetOurSpawnPosition and 1.5 units to the player's left.
                Vector3 posNPC              = ZombieSpawnManager.Instance.GetOurSpawnPosition();
                posNPC                     += ZombieSpawnManager.Instance.Player.forward * 1.5f;
                posNPC                     += ZombieSpawnManager.Instance.Player.right * -1.5f;

                ZombieBase goInstance       = ZombieScript.CreateFromResource("Playernpc_gunattck", 0, posNPC);
                goInstance.Team             = 0;
                // A table value below 1 falls back to 100 health; for a gun attacker, secondValue
                // below 1 falls back to 10 damage.
                goInstance.Health           = element.value < 1 ? 100 : (int)element.value;
                goInstance.LifeTime         = element.timeDuration;

                ZombieGunAttacker gunAttacker = goInstance as ZombieGunAttacker;
                if (gunAttacker != null)
                {
                    gunAttacker.Damage = element.secondValue < 1 ? 10 : (int)element.secondValue;
                }

                ZombieSpawnManager.Instance.Add(goInstance);
                // Validity 0 is disabled on the first UpdateTime tick with a positive delta, while
                // the life time carries the cooldown.
                return Cooltime.Create(0, element.timeCool);

            case SkillKind.A1:
                Vector3 posArmy             = ZombieSpawnManager.Instance.GetOurSpawnPosition();
                posArmy                    += ZombieSpawnManager.Instance.Player.forward * 1.5f;
                // The defense object spawns to the player's right, opposite the A0 NPC.
                posArmy                    += ZombieSpawnManager.Instance.Player.right * 1.5f;

                ZombieBase instanceScript   = ZombieScript.CreateFromResource("Skill_defense", 0, posArmy);
                instanceScript.Team         = 0;
                instanceScript.Health       = (int)element.value;
                instanceScript.LifeTime     = element.timeDuration;

                ZombieSpawnManager.Instance.Add(instanceScript);
                return Cooltime.Create(0, element.timeCool);
        		
            case SkillKind.A2:
                GameObject goPrefabSpear    = GetPrefabObject("SkillEffect/Spear");

                List<ZombieBase> listSpearTarget = ZombieSpawnManager.Instance.GetZombiles(ZombieSpawnManager.Instance.Player.position, 25.0f);

                int         spearIndex      = 0;
                foreach (var zombiebase in listSpearTarget)
                {
                    // Each spear starts 4.5 units above and 1 unit to the side of its target. Its
                    // velocity is 1.5 times the offset back to the target, so it reaches the
                    // target in about 0.67 s if other forces are ignored.
                    var goParticle          = Instantiate(goPrefabSpear.gameObject, zombiebase.transform.position + new Vector3(1f, 4.5f, 0f), Quaternion.identity) as GameObject;
                    Projectile kProjectile  = goParticle.GetComponent<Projectile>();
                    kProjectile.isRemote    = false;
                    kProjectile.damage      = element.value;
                    kProjectile.WeaponType  = WeaponScript.WeaponType.SkillSpear; 
                    goParticle.gameObject.GetComponent<Rigidbody>().velocity = (zombiebase.transform.position - goParticle.transform.position) * 1.5f;

                    // The check runs after spawning and post-increments, so count N spawns up to
                    // N+1 spears: with count 2, indices 0, 1 and 2 spawn before the break.
                    if (spearIndex++ >= element.count)
                        break;
                }
                return Cooltime.Create(element.timeDuration, element.timeDuration + element.timeCool);

            case SkillKind.A3:
                GameObject goPrefab                     = GetPrefabObject("SkillEffect/RingLight");
                Vector3 directionVector                 = ZombieSpawnManager.Instance.Player.forward;

                GameObject skillInstance                = Instantiate(goPrefab.gameObject, ZombieSpawnManager.Instance.Player.position + directionVector * 2.0f + Vector3.up * 0.5f, ZombieSpawnManager.Instance.Player.transform.rotation) as GameObject;
                DamageAround infoDamageAround           = skillInstance.GetComponent<DamageAround>();
				infoDamageAround.exploRadius            = element.secondValue;
				// value is split over three hits 0.4 s apart: 300 gives 100 per hit, and 100 gives
				// 33 after truncation.
				infoDamageAround.exploDamage            = (int)(element.value / 3.0f);
				infoDamageAround.damageCount            = 3;
				infoDamageAround.intervalTime           = 0.4f;
                infoDamageAround.WeaponType             = WeaponScript.WeaponType.SkillShock;

                return Cooltime.Create(element.timeDuration, element.timeDuration + element.timeCool);

            case SkillKind.A5:
                GameObject goPrefab6                    = GetPrefabObject("SkillEffect/Skill6");

                Vector3 vecSkillDirection               = ZombieSpawnManager.Instance.Player.forward;
                Vector3 vecSkillPosition                = ZombieSpawnManager.Instance.Player.position;

                Vector3 vecSkillEulerAngles             = ZombieSpawnManager.Instance.Player.transform.rotation.eulerAngles;
                // The effect is turned 180 degrees about the vertical axis from the player's
                // facing.
                vecSkillEulerAngles.y                  -= 180.0f;
                Quaternion skillQuaternion              = Quaternion.Euler(vecSkillEulerAngles);

                var skillInstance6                      = Instantiate(goPrefab6.gameObject, vecSkillPosition, skillQuaternion) as GameObject;
                DamageAround infoDamageAround6          = skillInstance6.GetComponent<DamageAround>();

                if (null != infoDamageAround6)
                {
                    infoDamageAround6.exploRadius       = element.secondValue;
                    infoDamageAround6.exploDamage       = (int)(element.value / 3.0f);
                    infoDamageAround6.damageCount       = 3;
                    infoDamageAround6.intervalTime      = 0.4f;
                    infoDamageAround6.WeaponType        = WeaponScript.WeaponType.SkillShock;
                }

                // Removed just after the effect's duration ends.
                Destroy(skillInstance6, element.timeDuration + 0.05f);

                // slow 감소 구현
                List<ZombieBase> listSkill6Target       = ZombieSpawnManager.Instance.GetZombiles(ZombieSpawnManager.Instance.Player.position, 25.0f);

                foreach (var zombiebase in listSkill6Target)
                {
                    // value also sets the slow as a fraction: 30 gives 0.3 for timeDuration
                    // seconds.
                    zombiebase.SlowEffect(element.value*0.01f, element.timeDuration);
                }

                return Cooltime.Create(element.timeDuration, element.timeDuration + element.timeCool);

            case SkillKind.A4:
                // Both modifiers share this Cooltime and the instanceId group, so they expire
                // together when the validity time runs out; the caller gets the same object back.
                Cooltime duration = Cooltime.Create(element.timeDuration, element.timeDuration + element.timeCool);

                playerAbility[Ability.Kind.ObstructBullet].AddAbilityElement(Ability.AbilityElement.Operate.add, element.secondValue, element.instanceId, duration);
                playerAbility[Ability.Kind.Damage].AddAbilityElement(Ability.AbilityElement.Operate.add, element.value, element.instanceId, duration);

                playerAbility[Ability.Kind.ObstructBullet].Calc();
                playerAbility[Ability.Kind.Damage].Calc();
                return duration;
            }

        // Skill kinds not handled above do nothing and get the shared zero Cooltime.
        return Cooltime.Null;
    }
}

[System.Serializable]
[Expandable]
public class Ability
{
    public enum Kind { None, HealthPoint, Accuracy, Recovery, Damage, Critical, CoolTime, ObstructBullet, SlowBullet, ThroughBullet, CriticalDamage, HeadshotDamage, ClipAmount, Defense, FixDamage, FixClip, Reload, SwitchTime, HealthPointRate, FixAccuracy, RandomSlot, Max };

    [Inspect(0)]
    public Kind kind;

    [Inspect(1)]
    public float data;

    /// <summary>
    /// Set only by Calc; reads 0 until the first Calc.
    /// </summary>
    private float resultdata = 0.0f;

    [Inspect(3)]
    public float ResltData { get { return resultdata; } }

    /// <summary>
    /// Setting the base value does not recalculate the result.
    /// </summary>
    public float Basicf 
    { 
        get { return data; } 
        set { data = value; } 
    }

    public int Basici 
    { 
        get { return (int)data; } 
        set { data = value; } 
    }

    public float Resultf { get { return resultdata; } }
    public int Resulti { get { return (int)resultdata; } }

    /// <summary>
    /// True while any modifier is attached.
    /// </summary>
    public bool IsAbility { get { return Applys.Count > 0; } }

    [System.Serializable]
    [Expandable]
    public class AbilityElement
    {
        public enum Operate { add, multiply, addpercent, addbasicmultiply }
        public int groupIndex               = 0;

        [Inspect]
        public Operate operate;
        [Inspect]
        public float value;

        public bool isdestroy;

        /// <summary>
        /// Without a duration a modifier points at the shared zero Cooltime and is never removed by
        /// UpdateTime.
        /// </summary>
        public Cooltime coolTime            = Cooltime.Null;
        public AbilityElement()
        {
            
        }

        /// <summary>
        /// With current 10 and value 0.2: add gives 10.2, multiply gives 2, addpercent gives 12,
        /// and addbasicmultiply with basic 8 gives 11.6.
        /// </summary>
        public float Calc(float basic, float current)
        {
            switch (operate)
            {
                case Operate.add: return current + value;
                case Operate.multiply: return current * value;
                case Operate.addpercent: return current + current * value;
                case Operate.addbasicmultiply: return current + basic * value;
                default: 
                    return current;
            }
        }

        public override string ToString()
        {
            return string.Format("{0}:{1} [{2}]", operate, value, groupIndex);
        }
    }

    [InspectAttribute(2)]
    private List<AbilityElement> Applys = new List<AbilityElement>();

    public void Reset()
    {
        Applys.Clear();
    }

    public void RemoveGroupId(int index)
    {
        // Removes only the first match; AddAbilityElement keeps at most one modifier per index.
        AbilityElement ele = Applys.Find(data => data.groupIndex == index);
        if (ele != null)
        {
            Applys.Remove(ele);
        }
    }

    public void AddAbilityElement(AbilityElement.Operate op, float val, int index, Cooltime dur = null)
    {
        // Adds a modifier, or overwrites the existing one with the same group index, including its
        // duration.
        AbilityElement ele = Applys.Find(data => data.groupIndex == index);

        if (ele == null)
        {
            Applys.Add(new AbilityElement
            {
                operate = op,
                value = val,
                groupIndex = index,
                coolTime = dur == null ? Cooltime.Null : dur
            });
        }
        else
        {
            ele.operate = op;
            ele.value = val;
            ele.coolTime = dur == null ? Cooltime.Null : dur;
        }
    }

    public void UpdateTime()
    {
        if (Applys.Count <= 0)
            return;

        // Recalculates, and refreshes the weapon manager, only when some modifier actually
        // expired.
        int cnt = Applys.RemoveAll(kElement => kElement.coolTime.IsDisable == true);

        if(cnt > 0)
        {
            Calc();
            MonoSingletone<WeaponManager>.Instance.CalcAbility();
        }
    }

    public void Calc()
    {
        // Starts from the base value and applies only add modifiers, in list order: base 100 with
        // adds of 20 and 5 gives 125. Modifiers with other operations are not applied.
        resultdata = data;
        
        foreach (AbilityElement abilityElement in Applys)
        {
            if (abilityElement.operate == AbilityElement.Operate.add)
            {
                resultdata = abilityElement.Calc(data, resultdata);
            }
        }
        // A change to Damage also makes the weapon manager recalculate, when one exists.
        if (kind == Kind.Damage && MonoSingletone<WeaponManager>.Instance != null)
            MonoSingletone<WeaponManager>.Instance.CalcAbility();
    }

    public override string ToString()
    {
        return string.Format("{0}:{1} Count:{2}", kind, data, Applys.Count);
    }
}
