// Comparison of an equipment effect condition (EquipEffectCondition.MeetEquality).
public enum ConditionEquality
{
    LessThan,
    LessAndEqualThan,
    GreaterThan,
    GreaterAndEualThan,
    Equal
}
