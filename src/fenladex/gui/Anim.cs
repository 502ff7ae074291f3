/*
 * Base of the GUI show/hide animations that menus and the HUD start on their elements.
 */
using UnityEngine;

namespace fenladex.gui
{
    public abstract class Anim : MonoBehaviour
    {
        /// <summary>
        /// In shows, Out hides. The upper-case spellings are reversed: IN hides (Out) and OUT shows (In).
        /// </summary>
        public enum InOut
        {
            In,
            Out,
            IN = Out,
            OUT = In
        }

        /// <summary>
        /// Plays the animation in the given direction; immediate jumps straight to its end.
        /// </summary>
        public abstract void StartAnim(InOut inOut, bool immediate = false);
    }
}
