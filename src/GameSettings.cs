/*
 * Serializable player settings; power save lowers the target frame rate from 60 to 30.
 */
using System;
using UnityEngine;

[Serializable]
public class GameSettings
{
    // Visuals
    public bool PowerSave = false;
    public int TargetFrameRate { get { return PowerSave ? 30 : 60; } }

    // Gameplay
    public float Difficulty = 0.9f;
    public int SteeringSmooth = 1;
    public bool EnableGhosts = true;
}
