using UnityEngine;
using fenladex;

// Namebase for all extra inputs made, such as button inputs to use skills.
public class CustomInput : MonoBehaviour {
    
}
