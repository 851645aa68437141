/// <summary>
/// P members take 0–6 and A members take 100–106, in declaration order.
/// </summary>
public enum SkillKind
{
    P0,
    P3,
    P1,
    P4,
    P5,
    P2,
    PM,
    A3 = 100,
    A2,
    A5,
    A4,
    A1,
    A0,
    AM,
}
