using UnityEngine;

/// <summary>
/// Armor effect with no values of its own; resurrection is allowed exactly when MeetConditions()
/// holds.
/// </summary>
public class ArmorEffectResurrect : ArmorEffect
{




    public bool CanResurrect() => MeetConditions();


    public override string GetFullDesc()
    {
        string text = FormatDescText("Resurrection : Bring you back to life when you die.");
        return base.GetFullDesc() + text;
    }

}
