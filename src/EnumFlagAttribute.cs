/*
 * Marks an enum field that holds a set of flags rather than one value.
 */
using UnityEngine;

public class EnumFlagAttribute : PropertyAttribute
{
}
