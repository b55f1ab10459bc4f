/*
 * Base component for one armor bonus. On Awake it subscribes its OnEquip and OnTakeoff hooks to
 * the sibling Armor's events and gathers the EquipEffectCondition components in its children.
 * Subclasses override the hooks, MeetConditions gates an effect on every condition holding, and
 * GetFullDesc returns the conditions' combined text.
 */
using UnityEngine;

public class ArmorEffect : MonoBehaviour, IComponentSaver
{
    protected EquipEffectCondition[] conditions;

    protected virtual void Awake()
    {
        // Needs an Armor on the same GameObject; without one, subscribing to its events throws.
        Armor armor = GetComponent<Armor>();
        armor.OnEquip += OnEquip;
        armor.OnTakeoff += OnTakeoff;
        conditions = GetComponentsInChildren<EquipEffectCondition>();
    }

    // Use this for initialization
    protected virtual void Start () {
	
	}
	
	// Update is called once per frame
	protected virtual void Update () {
	
	}

    protected virtual bool MeetConditions()
    {
        // An empty array also passes, because the loop then finds no failing condition.
        if (conditions == null)
            return true;

        foreach (EquipEffectCondition c in conditions)
        {
            if (!c.MeetCondition())
                return false;
        }

        return true;
    }

    protected virtual string FormatDescText(string txt)
    {
        // Wraps the text in a rich-text color tag.
        return "<color=#35fd2f>"+txt+"</color>";
    }

    protected virtual bool OnAttack(Character src, Character dest, Damage damage)
    {
        return true;
    }
    protected virtual void OnEquip(Character src)
    {
    }
    protected virtual void OnTakeoff(Character src)
    {
    }

    public virtual void GenerateRandomizeValue(float variationPercentage)
    {
    }

    public virtual string GetFullDesc()
    {
        string info = string.Empty;

        if (conditions != null)
        {
            foreach(EquipEffectCondition c in conditions)
            {
                info += c.GetFullDesc();
            }
        }
        return info;
    }

    public virtual void save(ES2Writer writer)
    {
    }
    public virtual void load(ES2Reader reader)
    {
    }
}
