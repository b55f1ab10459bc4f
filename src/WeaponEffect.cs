/*
 * Base for weapon effects placed on the same object as a Weapon. On Awake it subscribes to the
 * weapon's OnAttack event. OnAttackApply rolls against chance (0 to 1), and subclasses use that
 * roll as the gate before acting. Only chance is saved here; subclasses write their own fields
 * after it.
 */
using UnityEngine;

public class WeaponEffect : MonoBehaviour, IComponentSaver
{
    [SerializeField]
    [Range(0,1f)]
    protected float chance;

    protected virtual void Awake()
    {
        // Requires a Weapon component on the same GameObject, because the subscription is made
        // through it.
        Weapon w = GetComponent<Weapon>();
        w.OnAttack += OnAttackApply;
    }

    protected virtual void Start()
    {
        
    }

    protected virtual void Update()
    {
        
    }

    protected virtual bool OnAttackApply(Character src, Character dest, Damage damage)
    {
        return RandomExt.Float() < chance;
    }

    //return null or empty indicates nothing to show
    public virtual string getFullDesc()
    {
        return string.Empty;
    }

    protected virtual string FormatDescText(string txt)
    {
        // Wraps the text in a rich-text colour tag.
        return "<color=#35fd2f>" + txt + "</color>";
    }

    #region save and load

    public virtual void save(ES2Writer writer)
    {
        writer.Write(chance);
    }

    public virtual void load(ES2Reader reader)
    {
        chance = reader.Read<float>();
    }

    #endregion
}
