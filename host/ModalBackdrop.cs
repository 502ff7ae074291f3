// The example host's marker of a modal dialog's full-screen backdrop: in the engine it takes every touch, so while one
// is open `click` reaches only the buttons inside the topmost one.
using UnityEngine;

class ModalBackdrop : MonoBehaviour
{
}
