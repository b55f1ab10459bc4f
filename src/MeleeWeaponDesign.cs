/*
 * Serializable weapon design for melee weapons, adding no fields.
 */
using UnityEngine;
using ES2Types;
using System;


[System.Serializable]
public class MeleeWeaponDesign : WeaponDesign {
}
