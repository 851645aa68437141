/// <summary>
/// Declares enumerations for armor kinds, three groups of game data entries, gun ability kinds, a
/// string data field, language types and record entries.
/// </summary>
public enum ArmorKind
{
    I0,
    I1,
    I2,
    I3,
    I4,
    I5,
}

public enum prefGamedata
{
    LUP,
    CUM ,
    CUME,
    GM  ,
    VS  ,
    VB  ,
    MSST,
    SD  ,
}

public enum globalGamedata
{
    ap,
    MW,
    SW,
    DM1,
    DM2,
    DM3,
    LDT1,
    LDT2,
    Ver,
    AR,
    TT,
    DC,
    RSS,
    LBH,
    LBK,
    LES,
    LGG,

    EP0,
    EP1,
    EP2,
    EP3,
    EP4,
    SFF,
    CSM,
    WP,
}

public enum inGamedata
{
    RDS,
    NCM,
    CM,
    gold,
    xp,
    cash,

    kill,
    EST,
    HS,
    UBS,
    LBS,
    ZK,
    IK,
    DK,
    SK,
    TK,

    TBK,
    FK,
    OK,
    MK,
    CK,
    GPK,
    GRK,
    GMK,
    GSGK,
    GRPGK,
    GSNK,
    GSK,
    BK,
    SSPK,
    SSOK,
    RDE,
    level,

    FUPG,
    FUPS,
    RS,
}

public enum GunAbilityKind
{
    Damage,
    Critical,
    FireRate,
    Reload,
    Bullet,
    Recoil,
    Accuracy,
    Index,
    /// <summary>
    /// MAX has the value 8, which equals the number of members declared before it.
    /// </summary>
    MAX,
}

public enum gamestringdata
{
    name,
}

public enum eLanguageType
{
    Korea,
    English,
    Spanish,
    German,
    Russia,
    Indonesia,
    /// <summary>
    /// None has the value 6 and comes after every real language.
    /// </summary>
    None,
}

public enum eHellLiftRecord
{
    HL0,
    HL1,
    HL2,
    HL3,
    HL4,
    HL5,
    AM0,
    AM1,
    AM2,
    AM3,
    AM4,
    AM5,
    /// <summary>
    /// HL6 is declared after the AM entries, so its value is 12 rather than 6.
    /// </summary>
    HL6,
    LP,
    IM,
    PGM,
    /// <summary>
    /// eMAX has the value 16, the count of the entries before it.
    /// </summary>
    eMAX,
}
