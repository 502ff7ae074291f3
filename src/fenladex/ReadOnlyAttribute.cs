/*
 * Editor-only marker: shows a serialized field in the inspector without letting it be edited.
 */
using UnityEngine;

namespace fenladex
{
    public class ReadOnlyAttribute : PropertyAttribute
    {
    }
}
