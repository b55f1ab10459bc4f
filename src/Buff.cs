/// <summary>
/// Base class for timed status effects on a Character. createBuff maps a BuffType to its subclass,
/// setupFromBuffDesc copies the duration and type from a designer BuffDesc, and apply stamps the
/// start time on the owner's clock. check then reports expiry once duration has elapsed on that
/// clock. Subclasses extend these hooks for HUD icons, visual effects and per-tick effect(), and
/// append their own fields after the base save data.
/// </summary>
public class Buff
{
	public	int		duration;
	protected string 	desc;
	public	int		startTime;
	public Character owner;
	protected BuffType buffType;

	public enum BuffType{
		Stun,
		Freeze,
		AC,
		Speed,
		Attack,
		HP,
		Infect,
		CanInfect,
		FireDebuff,
		PoisonDebuff,
		CorrosionDebuff
	}

	public Buff(Character _owner)
	{
		owner = _owner;
	}

	//factory method
	public static Buff createBuff(Character _owner, Buff.BuffType t)
	{
		// An unmapped type is logged and returns null, so callers must null-check the result.
		switch(t)
		{
		case BuffType.Stun:
			return new BuffStun (_owner);
		case BuffType.Freeze:
			return new BuffFreeze (_owner);
		case BuffType.AC:
			return new BuffAC (_owner);
		case BuffType.Speed:
			return new BuffSpeed (_owner);
		case BuffType.Attack:
			return new BuffAttack (_owner);
		case BuffType.HP:
			return new BuffHP (_owner);
		case BuffType.Infect:
			return new BuffInfected (_owner);
		case BuffType.CanInfect:
			return new BuffCanInfect (_owner);
		case BuffType.FireDebuff:
			return new DebuffFire(_owner);
		case BuffType.PoisonDebuff:
			return new DebuffPoison(_owner);
		case BuffType.CorrosionDebuff:
			return new DebuffCorrosion(_owner);
		default:
			UnityEngine.Debug.LogError("can't create Buff of type: " + t);
			return null;
		}
	}

	public Buff.BuffType getBuffType()
	{
		return this.buffType;
	}
	
	public virtual void setupFromBuffDesc(BuffDesc desc)
	{
		this.duration = desc.duration;
		this.buffType = desc.buffType;
	}
	
	public virtual void apply()
	{
		// Starting one TIME_UNIT in the past means the first check already counts one unit as
		// elapsed.
		startTime = owner.getMyTime() - R.TIME_UNIT;
		
		UnityEngine.Debug.Log("apply buff -->" + this.startTime);
	}

	public virtual void onDestroy()
	{
		
	}

	public virtual bool check()
	{
		UnityEngine.Debug.Log("buff check-->" + owner.getMyTime() + " - " + startTime + " = " + (owner.getMyTime() - startTime) +  " | " + duration);
		// With startTime 1000 and duration 5000, the buff expires once the owner's time reaches
		// 6000.
		if(owner.getMyTime() - startTime >= duration)
		{
			return true;
		}
		return false;
	}

	public virtual void effect()
	{
		
	}

	/// <summary>
	/// Duration is written before startTime; load reads them in this order, and subclass fields
	/// follow both.
	/// </summary>
	public virtual void save(ES2Writer writer)
	{
		writer.Write(duration);
		writer.Write(startTime);
	}

	public virtual void load(ES2Reader reader)
	{
		duration = reader.Read<int>();
		startTime = reader.Read<int>();
	}

};
