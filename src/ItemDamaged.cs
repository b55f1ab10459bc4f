/*
 * Miscellaneous stackable item type with no behavior of its own.
 */
using UnityEngine;

public class ItemDamaged : MiscItem {
}
