/*
 * Base armor effect condition: it is always met, has an empty description and saves no state.
 * Subclasses override these members and use the shared comparison and wording helpers.
 */
using UnityEngine;

public class EquipEffectCondition : MonoBehaviour, IComponentSaver
{
		public virtual bool MeetCondition()
		{
				return true;
		}

		public virtual string GetFullDesc()
		{
				return string.Empty;
		}

		public static bool MeetEquality(float value1, float value2, ConditionEquality equality)
		{
				switch (equality)
				{
				case ConditionEquality.LessThan:
						return value1 < value2;
				case ConditionEquality.LessAndEqualThan:
						return value1 <= value2;
				case ConditionEquality.GreaterThan:
						return value1 > value2;
				case ConditionEquality.GreaterAndEualThan:
						return value1 >= value2;
				case ConditionEquality.Equal:
						return value1 == value2;
				}
				// Any enum value not listed above compares as false.
				return false;
		}

		public static string GetEqualityDesc(ConditionEquality equality)
		{
				switch (equality)
				{
				case ConditionEquality.LessThan:
				// Strict and inclusive variants share one wording, so LessAndEqualThan also reads
				// less than.
				case ConditionEquality.LessAndEqualThan:
						return "less than";
				case ConditionEquality.GreaterThan:
				case ConditionEquality.GreaterAndEualThan:
						return "greater than";
				case ConditionEquality.Equal:
						return "equals";
				}
				return string.Empty;
		}

		#region IComponentSaver implementation

		/// <summary>
		/// Writes nothing; subclasses call it before writing their own fields.
		/// </summary>
		public virtual void save(ES2Writer writer)
		{
		}

		public virtual void load(ES2Reader reader)
		{
		}
		#endregion
}
