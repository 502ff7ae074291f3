// Stand-in for the Unity engine's particle module (ParticleSystem): no simulation; it counts the particles it is asked to emit.
using UnityEngine;

namespace UnityEngine
{
    public sealed class ParticleSystem : Component
    {
        public struct EmitParams
        {
            public Vector3 rotation3D { get; set; }
        }

        // How many particles have been asked for so far.
        internal int EmittedCount { get; private set; }

        public void Emit(int count)
        {
            EmittedCount += count;
        }

        public void Emit(EmitParams emitParams, int count)
        {
            EmittedCount += count;
        }
    }
}
