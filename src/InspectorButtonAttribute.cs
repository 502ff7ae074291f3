/*
 * Editor-only marker: shows a button in the inspector that calls the named method.
 */
using UnityEngine;

public class InspectorButtonAttribute : PropertyAttribute
{
    public readonly string MethodName;

    public InspectorButtonAttribute(string methodName)
    {
        MethodName = methodName;
    }
}
