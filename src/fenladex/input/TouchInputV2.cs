/*
 * Converts device touches, or the left mouse button when touch is not supported, into an array of
 * TouchPoint values each frame. It adds per-finger data Unity does not give directly: where the
 * touch began, whether it began over UI, how long it has stayed still, and how many quick taps
 * landed on the same spot. Awake converts the inch thresholds to pixels and registers the instance
 * with Dependencies, and other code reads TouchCount, Touch or GetTouch after Update has run.
 * Holding Left Alt with the mouse adds a second point mirrored through the screen centre, so
 * two-finger gestures can be tried with a mouse.
 */
using System;
using System.Collections.Generic;
using fenladex.input;
using UnityEngine.EventSystems;

namespace fenladex.input
{
    public class TouchInputV2 : UnityEngine.MonoBehaviour
    {
        private struct Tap
        {
            public UnityEngine.Vector2 Pos;
            public float Time;
            public Tap( float time, UnityEngine.Vector2 pos ) {
                Time = time;
                Pos = pos;
            }
        }

        /// <summary>
        /// LongTapLimit is how many seconds a finger must stay still to count as a long tap.
        /// StationaryTapTime is the longest gap between taps that still counts as a repeat.
        /// </summary>
        [UnityEngine.SerializeField]
        float LongTapLimit = 1.2f;
        [UnityEngine.SerializeField]
        float StationaryTapTime = 0.5f;
        [UnityEngine.SerializeField]
        float MovedLimitInches = 0.1f;
        [UnityEngine.SerializeField]
        float TapLimitInches = 0.2f;

        UnityEngine.Vector2 lastMousePos;

        /// <summary>
        /// Per-finger state keyed by finger id, kept from the frame a touch begins until it ends.
        /// </summary>
        Dictionary<int, UnityEngine.Vector2> downAt = new Dictionary<int, UnityEngine.Vector2> ();
        Dictionary<int, bool> startedOnGui = new Dictionary<int, bool> ();

        Dictionary<int, float> stationaryTime = new Dictionary<int, float> ();

        /// <summary>
        /// Recent taps used for repeat counting. Entries older than two seconds are pruned during
        /// later lookups.
        /// </summary>
        List<Tap> lastTaps = new List<Tap>();

        float movedLimit;
        float tapLimit;

        void Awake() {
            // At 160 dpi the defaults give a move limit of 16 pixels and a tap limit of 32.
            // Screen.dpi is 0 when unknown, which makes both limits zero.
            movedLimit = UnityEngine.Screen.dpi * MovedLimitInches;
            tapLimit = UnityEngine.Screen.dpi * TapLimitInches;
            Dependencies.Set(this);
        }

        /// <summary>
        /// Disabling stops Update and sets TouchCount to 0, so GetTouch throws until input is read
        /// again.
        /// </summary>
        public void Enable(bool enable) {
            enabled = enable;
            if ( enabled == false ) {
                TouchCount = 0;
            }
        }

        /// <summary>
        /// Holds up to ten points. Slots are reused across frames, so entries past TouchCount keep
        /// old data.
        /// </summary>
        TouchPoint[] touches = new TouchPoint[10];

        /// Primary Tap
        public TouchPoint Touch {
            // Returns slot 0 whatever TouchCount is, so it may hold an earlier frame's point.
            get {
                return touches[0];
            }
        }

        public bool HasTouch {
            get {
                return UnityEngine.Input.touchSupported;
            }
        }

        /// <summary>
        /// Walks the history newest first, chaining every tap that lies within tapLimit of this
        /// position and within StationaryTapTime of the previously chained tap, then records this
        /// tap. With a 0.5 s limit, taps at 1.0 s and 1.3 s on the same spot followed by a new tap
        /// at 1.6 s give a count of 3. Walking backward lets RemoveAt drop stale entries without
        /// skipping any.
        /// </summary>
        int GetStationaryTapCount(UnityEngine.Vector2 tapPos) {
            int count = 1;
            var prevTapTime = UnityEngine.Time.time;
            var now = prevTapTime;

            for ( int i = lastTaps.Count - 1; i >= 0; i-- ) {
                var lt = lastTaps[i];
                if ( ( lt.Pos - tapPos ).sqrMagnitude < tapLimit * tapLimit && prevTapTime - lt.Time < StationaryTapTime ) {
                    count++;
                    prevTapTime = lt.Time;
                } else if ( now - lt.Time > 2 ) {
                    lastTaps.RemoveAt(i);
                }
            }
            lastTaps.Add(new Tap( UnityEngine.Time.time, tapPos ) );
            return count;
        }

        void Update() {
            if ( HasTouch ) {
                TouchCount = UnityEngine.Input.touchCount;
                for ( int i = 0; i < UnityEngine.Input.touchCount; ++i ) {
                    var t = UnityEngine.Input.GetTouch(i);

                    var tp = new TouchPoint();
                    tp.Position = t.position;
                    tp.Phase = t.phase;
                    tp.FingerId = t.fingerId;
                    tp.TapCount = t.tapCount;
                    tp.DeltaTime = t.deltaTime;
                    // Needs an EventSystem in the scene.
                    tp.IsOverGui = EventSystem.current.IsPointerOverGameObject(tp.FingerId);


                    // A finger not seen before, for example after re-enabling, is treated as
                    // starting here.
                    if ( tp.Phase == UnityEngine.TouchPhase.Began || !downAt.ContainsKey(tp.FingerId) ) {
                        downAt[tp.FingerId] = tp.Position;
                        startedOnGui[tp.FingerId] = tp.IsOverGui;
                    }

                    // Stillness time resets on Began or Moved and grows only while the finger is
                    // within movedLimit of its start. Drifting farther pauses it without resetting
                    // it.
                    if ( tp.Phase == UnityEngine.TouchPhase.Began || tp.Phase == UnityEngine.TouchPhase.Moved || !stationaryTime.ContainsKey(tp.FingerId) ) {
                        stationaryTime[tp.FingerId] = 0;
                    } else if ( UnityEngine.Vector2.Distance(downAt[tp.FingerId], tp.Position) < movedLimit ) {
                        stationaryTime[tp.FingerId] += UnityEngine.Time.unscaledDeltaTime;
                    }

                    tp.StartedPos = downAt[tp.FingerId];
                    tp.StartedOnGui = startedOnGui[tp.FingerId];
                    tp.IsLongTap = stationaryTime[tp.FingerId] > LongTapLimit;

                    // A release within tapLimit of the start counts as a tap. All per-finger state
                    // is then dropped, so the id can start fresh.
                    if ( tp.Phase == UnityEngine.TouchPhase.Ended ) {
                        if ( UnityEngine.Vector2.Distance(downAt[tp.FingerId], tp.Position) < tapLimit ) {
                            tp.StationaryTapCount = GetStationaryTapCount(tp.Position);
                        }

                        downAt.Remove(tp.FingerId);
                        startedOnGui.Remove(tp.FingerId);
                        stationaryTime.Remove(tp.FingerId);
                    }

                    touches[i] = tp;
                }
            } else if ( UnityEngine.Input.GetMouseButton(0) || UnityEngine.Input.GetMouseButtonUp(0) ) {
                var tp = new TouchPoint();
                tp.Position = UnityEngine.Input.mousePosition;
                tp.FingerId = 0;
                tp.DeltaTime = UnityEngine.Time.deltaTime;
                tp.IsOverGui = EventSystem.current.IsPointerOverGameObject();

                // The phase comes from movement since the last frame, then is overridden to Began
                // on the press frame or Ended on the release frame.
                if ( UnityEngine.Vector2.Distance(lastMousePos, tp.Position) > movedLimit ) {
                    tp.Phase = UnityEngine.TouchPhase.Moved;
                } else {
                    tp.Phase = UnityEngine.TouchPhase.Stationary;
                }

                if ( !downAt.ContainsKey(tp.FingerId) ) {
                    downAt[tp.FingerId] = tp.Position;
                    startedOnGui[tp.FingerId] = tp.IsOverGui;
                }

                if ( UnityEngine.Input.GetMouseButtonDown(0) ) {
                    tp.Phase = UnityEngine.TouchPhase.Began;
                    downAt[tp.FingerId] = tp.Position;
                    startedOnGui[tp.FingerId] = tp.IsOverGui;
                } else if ( UnityEngine.Input.GetMouseButtonUp(0) ) {
                    tp.Phase = UnityEngine.TouchPhase.Ended;

                    if ( UnityEngine.Vector2.Distance(downAt[tp.FingerId], tp.Position) < tapLimit ) {
                        tp.StationaryTapCount = GetStationaryTapCount(tp.Position);
                    }
                }

                tp.StartedPos = downAt[tp.FingerId];

                if ( tp.Phase == UnityEngine.TouchPhase.Began || tp.Phase == UnityEngine.TouchPhase.Moved || !stationaryTime.ContainsKey(tp.FingerId) ) {
                    stationaryTime[tp.FingerId] = 0;
                } else if ( UnityEngine.Vector2.Distance(downAt[tp.FingerId], tp.Position) < movedLimit ) {
                    stationaryTime[tp.FingerId] += UnityEngine.Time.unscaledDeltaTime;
                }

                tp.StartedOnGui = startedOnGui[tp.FingerId];
                tp.IsLongTap = stationaryTime[tp.FingerId] > LongTapLimit;

                bool rotating = UnityEngine.Input.GetKey(UnityEngine.KeyCode.LeftAlt);
                
                TouchCount = rotating ? 2 : 1;

                // Stored after the phase is decided, so the next frame compares against this
                // position.
                lastMousePos = tp.Position;
                if ( rotating ) {
                    var mirroredTp = new TouchPoint();
                    UnityEngine.Vector2 center = new UnityEngine.Vector2(UnityEngine.Screen.width/2f, UnityEngine.Screen.height/2f);
                    // Reflects the point through the screen centre: on a 1920×1080 screen, a mouse
                    // at (1000,600) mirrors to (920,480).
                    mirroredTp.Position = -(tp.Position - center) + center;
                    mirroredTp.FingerId = tp.FingerId+1;
                    mirroredTp.Phase = tp.Phase;
                    mirroredTp.IsOverGui = tp.IsOverGui;
                    touches[1] = mirroredTp;
                }
                touches[0] = tp;
            } else {
                // With no button and no touch, the count drops to 0 and the start data is cleared,
                // so the next press starts fresh.
                TouchCount = 0;
                downAt.Clear();
                startedOnGui.Clear();
            }
        }

        /// <summary>
        /// Touch by index
        /// </summary>
        public TouchPoint GetTouch(int index) {
            // Any index at or above TouchCount throws, which includes every index while disabled.
            if ( index >= TouchCount ) {
                throw new Exception("Index out of bounds " + index);
            }
            return touches[index];
        }

        public int TouchCount {
            get; private set;
        }
    }
}
