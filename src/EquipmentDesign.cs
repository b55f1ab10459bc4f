/*
 * Serializable design fields shared by all wearable gear: worn sprite, body part name and full
 * durability.
 */
using UnityEngine;

[System.Serializable]
public class EquipmentDesign : ItemDesign {
  public string equippedSprite;
	public string bodyPart;
	public int durability;
}
