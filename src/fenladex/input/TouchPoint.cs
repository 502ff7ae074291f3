/*
 * One touch as TouchInputV2 reports it: the engine touch's data plus where it started, whether it
 * is over or started on the GUI, whether it is held as a long tap, and the count of quick taps on
 * the same spot when it ends there.
 */
using UnityEngine;

namespace fenladex.input {
    public struct TouchPoint {
        public Vector2 Position;
        public TouchPhase Phase;
        public int FingerId;
        public int TapCount;
        public float DeltaTime;
        public bool IsOverGui;
        public Vector2 StartedPos;
        public bool StartedOnGui;
        public bool IsLongTap;
        public int StationaryTapCount;
    }
}
