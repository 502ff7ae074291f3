/*
 * Base of the GUI show/hide animations that menus and the HUD start on their elements.
 */
using UnityEngine;

namespace fenladex.gui
{
    public abstract class Anim : MonoBehaviour
    {
        /// <summary>
        /// IN and OUT are other spellings of In and Out.
        /// </summary>
        public enum InOut
        {
            In,
            Out,
            IN = In,
            OUT = Out
        }

        /// <summary>
        /// Plays the animation in the given direction; immediate jumps straight to its end.
        /// </summary>
        public abstract void StartAnim(InOut inOut, bool immediate = false);
    }
}
