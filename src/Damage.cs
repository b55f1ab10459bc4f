/// <summary>
/// Holds one hit's point value, critical flag and kind; the three-argument constructor defaults the
/// kind to Attack.
/// </summary>
public class Damage
{
    ObjRef srcChar;
    public float points;
    public bool critical;
    public DamageType type;

    public Damage() { }
    public Damage(float _points, bool isCritical, DamageType t = DamageType.Attack)
    {
        points = _points;
        critical = isCritical;
        type = t;
    }

    public enum DamageType
    {
        Attack,
        Infection,
        Bleeding,
        Eat,
    }
}
