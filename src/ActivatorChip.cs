using UnityEngine;

// Marks a chip item (an Armor) that can activate a robot (MobRobot.Activate).
public class ActivatorChip : MonoBehaviour
{
}
