/*
 * Throwable, stackable item that arms when thrown and explodes according to the design's trigger
 * string. "timing" registers the bomb with the turn manager and counts down from the plant time,
 * "drop" explodes at once, "hit" explodes only if a different Character stands on the landing
 * cell, and "trample" only starts the planted animation. stepOnByChar sets off any planted bomb
 * when a non-Hero Character steps on it. Exploding applies area damage through the world, plays
 * the design sound, removes the item and destroys its GameObject. initDesign has to run before the
 * methods that read bombDesign.
 */
using DG.Tweening;
using UnityEngine;

public class Bomb : Item, IStackable {

    public enum EffectType
    {
        None,
        Explosion,
        Liquid,
        Hit,
        Bloodlust,
        Fire,
    }
    public enum BombState
    {
        Idle,
        Planted,
        Exploded,
    }
    public enum ExplodeShape
    {
        Square,
        Cross
    }

    protected DamageFormular damageFormular;
    /// <summary>
    /// Countdown length in world-time units after planting, copied from the design.
    /// </summary>
    protected int time;
    /// <summary>
    /// World time at which the bomb was planted; the timing trigger fires once myTime reaches
    /// plantTime + time.
    /// </summary>
    protected int plantTime;
    protected BombDesign bombDesign;
    /// <summary>
    /// Effect passed to the explosion; stays None unless the design's effect string matches one of
    /// the cases in initDesign.
    /// </summary>
    EffectType effectType;

    BombState state = BombState.Idle;
	AudioSource beepSoundSource;
	/// <summary>
	/// Looping fade tween created by playPlantedAnim; it is killed before the bomb explodes.
	/// </summary>
	Sequence flickSeq;
	public override bool initDesign(ActorDesign design)
    {
        base.initDesign(design);
        
        bombDesign = design as BombDesign;

        damageFormular = new DamageFormular(bombDesign.damage);
        time = bombDesign.time;

        // There is no default case, so any other effect string leaves effectType unchanged.
        switch (bombDesign.effect)
        {
            case "explosion":
                effectType = EffectType.Explosion;
                break;
            case "liquid":
                effectType = EffectType.Liquid;
                break;
            case "hit":
                effectType = EffectType.Hit;
                break;
            case "fire":
                effectType = EffectType.Fire;
                break;
        }
        return true;
    }

    protected ExplodeShape getShape()
    {
        // Any shape string other than "cross", including an unknown one, falls back to Square.
        switch (bombDesign.shape)
        {
            case "square":
                return ExplodeShape.Square;
            case "cross":
                return ExplodeShape.Cross;
            default:
                return ExplodeShape.Square;
        }
    }

    public override string getFullDesc()
    {
        return GLog.format("DAMAGE: " + damageFormular.getDesc(), GLog.TextStyle.Important) + "\n" + base.getFullDesc();
    }

    public override bool doTurn()
    {
        // The base turn logic decides whether the bomb acts this turn; if it does not, no time is
        // spent.
        bool hasTurn = base.doTurn();
        if (!hasTurn)
            return false;

        // Each turn spends one time unit, so with plantTime 1000 and time 3000 the bomb explodes
        // on the first turn where myTime reaches 4000.
        spendTime(R.TIME_UNIT);

        // explode cause by time
        if (bombDesign.trigger == "timing" && myTime >= plantTime + time)
        {
            // Stops the flicker loop before explode destroys the GameObject.
            flickSeq.Kill();
            explode();
            endMyTurn();
            return true;// on turn was stole
        }
        else
        {
            endMyTurn();
        }

        return hasTurn;
    }

    protected override  void onThrowComplete(Actor who, bool interact)
    {
        base.onThrowComplete(who, interact);

        if (interact)
        {
            // When interact is false the bomb stays Idle and no trigger is armed.
            state = BombState.Planted;

            if (bombDesign.trigger == "timing")
            {
                // Registered as a turn unit so that doTurn runs each turn; plantTime anchors the
                // countdown.
                world.turnManager.addUnit(this, true);
                plantTime = world.turnManager.getWorldTime();


				playPlantedAnim();
            }
            else if (bombDesign.trigger == "drop")
            {
                explode();
            }
            else if (bombDesign.trigger == "trample")
            {
				playPlantedAnim();
            }
            else if (bombDesign.trigger == "hit")
            {
                // The thrower standing on the cell does not set the bomb off.
                Actor target = world.findActor(pos);
                if (target != null && target is Character && target != who)
                {
                    explode();
                }
            }
        }
    }

    protected virtual void doExplosion(EffectType effectType)
    {
        // Damage is rolled once here and handed to the world for the whole area; subclasses
        // override this to resolve targets themselves.
        world.onExplosion(this, pos, (design as BombDesign).range, getShape(), damageFormular.rollDamage(), effectType);
    }

    protected virtual void explode()
    {
        doExplosion(effectType);
        
        // Only timing bombs are added to the turn manager, so only they are removed.
        if (bombDesign.trigger == "timing")
        {
            world.turnManager.removeUnit(this);
        }

        SingletonMonoBehaviour<AudioManager>.Instance.PlaySE((design as BombDesign).sound);
        state = BombState.Exploded;
        world.removeItem(this);

        DestroyGO();
    }
    
    protected void playPlantedAnim()
    {
		// Infinite loop (-1) of a fade to half alpha and back, 0.1 each; the beep AudioSource is
		// kept so that pickup or stepping can stop it.
		flickSeq = DOTween.Sequence();
		flickSeq.Append(spriteRenderer.DOFade(0.5f, 0.1f));
		flickSeq.Append(spriteRenderer.DOFade(1f, 0.1f));
		
		flickSeq.SetLoops(-1);
		beepSoundSource = SingletonMonoBehaviour<AudioManager>.Instance.PlaySEonObject(this.gameObject,"Beep_GrenadeBombTimer1" );
    }

    public override void onPickup(Character owner)
    {
        base.onPickup(owner);
		// Unity's implicit bool on the AudioSource is false when no beep was started or the source
		// was destroyed.
		if (beepSoundSource)
		{
			beepSoundSource.Stop();
		}
    }

    public override void stepOnByChar(Character ch)
    {
        base.stepOnByChar(ch);
		if (beepSoundSource)
		{
			beepSoundSource.Stop();
		}
		// A Hero never sets off a planted bomb by stepping; any other Character does, whatever the
		// trigger.
		if (state == BombState.Planted && !(ch is Hero))
        {
            flickSeq.Kill();
            explode();

            // The extra debuff depends on the GameObject name: "Trap" stuns, while "Glue" applies
            // a -0.5 speed rate for a duration of 8000.
            if (name == "Trap")
            {
                Buff buff = ch.addBuff(Buff.BuffType.Stun);
                buff.apply();
            }
            else if (name == "Glue")
            {
                BuffSpeed buff = ch.addBuff(Buff.BuffType.Speed) as BuffSpeed;
                buff.deltaSpeedRate = -.5f;
                buff.duration = 8000;

                buff.apply();
            }
        }
    }

    public override void save(ES2Writer writer)
    {
        base.save(writer);
        // Write order has to match load: time, plantTime, state, effectType.
        writer.Write(time);
        writer.Write(plantTime);
        writer.Write(state);
        writer.Write(effectType);
    }

    public override void load(ES2Reader reader)
    {
        base.load(reader);
        time = reader.Read<int>();
        plantTime = reader.Read<int>();
        state = reader.Read<BombState>();
        effectType = reader.Read<EffectType>();
        // A planted timing bomb is re-registered with the turn manager on load, which reads
        // bombDesign, so initDesign must have run first.
        if (state == BombState.Planted && bombDesign.trigger == "timing")
            world.turnManager.addUnit(this, false);
    }
}
