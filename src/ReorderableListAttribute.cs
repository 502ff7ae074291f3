/*
 * An empty property attribute that marks serialized fields and carries no settings.
 */
using UnityEngine;

public class ReorderableListAttribute : PropertyAttribute
{
}
