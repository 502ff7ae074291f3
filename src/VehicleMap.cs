/*
 * Maps VehicleType keys to GameObjects through the generic ObjectMap base, adding nothing of its
 * own.
 */
using UnityEngine;

#pragma warning disable 0168
#pragma warning disable 0219
public class VehicleMap : fenladex.ObjectMap<VehicleType, GameObject>
{
    
}
#pragma warning restore 0168
#pragma warning restore 0219
