// Stand-in for LitJson's NonSerializedPropertyAttribute (global namespace): JsonMapper skips the marked property.
using System;

[AttributeUsage(AttributeTargets.Property)]
public class NonSerializedPropertyAttribute : Attribute
{
}
