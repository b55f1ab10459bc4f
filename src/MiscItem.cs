/*
 * Item type that marks stackable miscellaneous items through IStackable.
 */
using UnityEngine;

public class MiscItem : Item, IStackable {

}
