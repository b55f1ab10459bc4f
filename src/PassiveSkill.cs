/// <summary>
/// A Skill with empty damage hooks that passive skills override to react when their owner deals or
/// takes damage.
/// </summary>
public class PassiveSkill : Skill
{
    public virtual void onApplyDamageTo(Character target, int points)
    {

    }

    public virtual void onTakeDamageFrom(Character attacker, int points)
    {

    }
}
