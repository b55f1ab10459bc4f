/*
 * Consumable potion whose behaviour comes from its PotionDesign. param1 becomes number, which is
 * saved with the item, and use switches on the design's effect string. Depending on that string it
 * heals or damages, applies timed buffs, shifts infection or converts a mob's camp, or changes a
 * hero stat point. It then plays the design sound and passes on to Item.use. A thrown potion is
 * removed from the world and runs the same use path on whatever it hits.
 */
using UnityEngine;

public class Potion : Item, IStackable, ICanUseFromBag
{
    public float number;

    public override bool initDesign(ActorDesign design)
    {
        base.initDesign(design);
        PotionDesign d = design as PotionDesign;
        number = d.param1;
        return true;
    }

    protected override void onThrowComplete(Actor who, bool interact)
    {
        base.onThrowComplete(who, interact);
    }

    public override void onThrowTo(Actor src, Actor target)
    {
        base.onThrowTo(src, target);
        // Removed before applying, so the thrown potion does not remain as a world item after it
        // takes effect.
        world.removeItem(this);
        use(src, target);
    }

    public override void stepOnByChar(Character ch)
    {
        base.stepOnByChar(ch);
    }

    public override bool use(Actor src, Actor target)
    {
        PotionDesign d = design as PotionDesign;
        if (target != null)
        {
            // The drink effect plays on any non-null target, whatever the effect type and even if
            // the switch below does nothing.
            world.effects.drinkItemEffect(target.transform);
        }

        switch (d.effect)
        {
            case "hp":
            case "hp%":
                if (target != null && target is Character)
                {
                    float hp = 0.0f;
                    // "hp" treats number as flat HP, while "hp%" treats it as a fraction of MaxHP:
                    // 0.25 with MaxHP 80 gives 20.
                    if (d.effect == "hp")
                    {
                        hp = number;
                    }
                    else if (d.effect == "hp%")
                    {
                        hp = (target as Character).MaxHP*number;
                    }
                    // A positive param2 spreads the change over an HP buff lasting param2
                    // (rounded). Otherwise the amount is added at once, rounded to an int.
                    if (d.param2 > 0)
                    {
                        BuffHP b = (target as Character).addBuff(Buff.BuffType.HP) as BuffHP;
                        b.deltaHP = hp;
                        b.duration = Mathf.RoundToInt(d.param2);
                        b.apply();
                    }
                    else
                    {
                        (target as Character).addHP(Mathf.RoundToInt(hp));
                    }
                }
                break;
            case "randomHP%":
                if (target != null && target is Character)
                {
                    float hpRange = (target as Character).MaxHP*number;
                    // The roll spans from minus half the range up to the full range: MaxHP 100 and
                    // number 0.4 give -20 to 40. Either outcome is at least 2 points, as healing
                    // or as bleeding damage.
                    float rolledHP = RandomExt.Float(-hpRange/2.0f, hpRange);
                    if (rolledHP >= 0.0f)
                    {
                        (target as Character).addHP(Mathf.Max(2.0f, rolledHP));
                    }
                    else
                    {
                        (target as Character).damage(new Damage(Mathf.Max(2.0f, -rolledHP), false, Damage.DamageType.Bleeding), this);
                        AudioManager.Instance.PlaySE("human_unhealth", false);
                    }
                }
                break;
            case "infection":
                if (target != null)
                {
                    if (target is Hero)
                    {
                        // An eat-brain HP message exists only for positive infection, and it is
                        // spoken only when changeInfection returns false.
                        string hpReason = null;
                        if (number > 0.0f)
                        {
                            hpReason = (target as Hero).addHPByEatBrain();
                        }
                        if (!(target as Hero).changeInfection(number))
                        {
                            if (hpReason != null)
                            {
                                world.effects.speak(this.transform, hpReason, true, 2.0f);
                            }
                        }
                    }
                    else if (target is MobBoss)
                    {
                        (target as Mob).speakBubble(SpeakContent.TurnForm);
                    }
                    else if (target is Mob)
                    {
                        // Negative infection converts zombies and positive converts humans. A
                        // converted mob may also receive a random quest, which it announces.
                        if ((number < 0.0f && (target as Mob).Camp == Camp.Zombie) || (number > 0.0f && (target as Mob).Camp == Camp.Human))
                        {
                            Mob m = (target as Mob).turnForm(true);
                            if (m && world.tryAssignRandomQuest(m))
                            {
                                m.speakBubble(SpeakContent.TurnFormAndHasQuest);
                            }
                        }
                        else if (number > 0.0f && (target as Mob).Camp == Camp.Zombie)
                        {
                            (target as Mob).addHPByEatBrain();
                        }
                    }
                }

                break;
            case "attack":
                if (target != null && target is Character)
                {
                    // number is the attack-rate change and param2 the rounded duration; the speed
                    // and AC cases follow the same pattern.
                    BuffAttack b = (target as Character).addBuff(Buff.BuffType.Attack) as BuffAttack;
                    b.deltaAttackRate = number;
                    b.duration = Mathf.RoundToInt(d.param2);
                    b.apply();
                }
                break;
            case "speed":
                if (target != null && target is Character)
                {
                    BuffSpeed b = (target as Character).addBuff(Buff.BuffType.Speed) as BuffSpeed;
                    b.deltaSpeedRate = number;
                    b.duration = Mathf.RoundToInt(d.param2);
                    b.apply();
                }
                break;
            case "ac":
                if (target != null && target is Character)
                {
                    BuffAC b = (target as Character).addBuff(Buff.BuffType.AC) as BuffAC;
                    // AC is an integer stat, so number is rounded here.
                    b.deltaAC = Mathf.RoundToInt(number);
                    b.duration = Mathf.RoundToInt(d.param2);
                    b.apply();

                }
                break;
            case "stats":
                if (target != null && target is Hero)
                {
                    // The stat index is drawn from six weights and compared against
                    // ItemPowerType's numeric values, so the weights' positions must follow that
                    // enum's order. There is a 70% chance that the change is an increase.
                    int stat = RandomExt.chances(new float[] { 20, 10, 10, 10, 3, 1 });
                    bool better = RandomExt.Float() < 0.7f;
                    float value = 0;
                    if (stat == (int)ItemPowerDesign.ItemPowerType.HP)
                    {
                        if (better)
                        {
                            // A better HP roll starts at 5 and a worse one at 2; either way the
                            // result is negated below when not better.
                            value = 5 + RandomExt.IntRange(0, 15);
                        }
                        else
                        {
                            value = 2 + RandomExt.IntRange(0, 8);
                        }
                    }
                    else if (stat <= (int)ItemPowerDesign.ItemPowerType.Dex)
                    {
                        // Stats up to Dex change by 1 plus a weighted index, so small changes are
                        // far more likely.
                        value = 1 + RandomExt.chances(new float[] { 60, 30, 10, 1 });
                    }
                    else if (stat == (int)ItemPowerDesign.ItemPowerType.CriRate)
                    {
                        // Critical rate moves in steps of 0.04.
                        value = 0.04f*(1 + RandomExt.chances(new float[] { 20, 30, 40, 30, 10 }));
                    }
                    else if (stat == (int)ItemPowerDesign.ItemPowerType.Infection)
                    {
                        value = 1;
                    }
                    (target as Hero).itemChangeStatPoint(stat, better ? value : -value);
                }
                break;
        }

        // Plays for every effect, including strings that no case matches.
        AudioManager.Instance.PlaySE(d.sound, false);
        return base.use(src, target);
    }

    #region save and load

    /// <summary>
    /// Written after the base data, and load reads it back in the same position.
    /// </summary>
    public override void save(ES2Writer writer)
    {
        base.save(writer);
        writer.Write(number);
    }

    public override void load(ES2Reader reader)
    {
        base.load(reader);
        number = reader.Read<float>();
    }

    #endregion
}
