/*
 * Armor effect condition that compares the owning hero's infection fraction with a threshold from
 * 0 to 1, using the chosen equality. It needs the Armor on the same object and counts as met when
 * there is no Hero owner.
 */
using UnityEngine;

public class EquipEffCondInfection : EquipEffectCondition
{
		[Range(0f, 1f), SerializeField]
		float infection;
		[SerializeField]
		ConditionEquality equality;

		Armor armor;

		protected virtual void Awake()
		{
				armor = GetComponent<Armor>();
		}

		public override bool MeetCondition()
		{
				if (base.MeetCondition())
				{
						if (armor.Owner != null && armor.Owner is Hero)
						{
								return MeetEquality((armor.Owner as Hero).InfectionPercentage(), infection, equality);
						}
				}
				return true;
		}

		public override string GetFullDesc()
		{
				// P0 prints the threshold as a whole percentage, so 0.25 reads as 25 percent.
				return "If infection " + GetEqualityDesc(equality) + " " + infection.ToString("P0") + ", " + base.GetFullDesc();
		}

		#region IComponentSaver implementation

		public override void save(ES2Writer writer)
		{
				base.save(writer);
		}

		public override void load(ES2Reader reader)
		{
				base.load(reader);
		}
		#endregion
}
