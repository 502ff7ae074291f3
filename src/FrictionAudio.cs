/*
 * Plays a slip sound whose volume follows the summed forward and sideways slip of wheels on soft
 * ground, easing toward that target each frame and stopping while sound effects are off.
 */
using UnityEngine;

public class FrictionAudio : MonoBehaviour
{
    // Dependencies
    public AudioSource FrictionSource;

    // References
    public fenladex.CarController Vehicle;

    // Settings
    public float LerpSpeed = 4.0f;

    [Header("Volume")]
    public float MaxVolume = 0.8f;
    public float FrictionVolumeMul = 0.1f;
    public float FrictionVolumeAdd = -0.3f;

    // Dependencies
    Persistent pers;
    WheelEffects[] wheels;

    // Internal
    [Space]
    [SerializeField]
    [fenladex.ReadOnly]
    float FrictionVolume;

    void Start()
    {
        pers = Dependencies.Get<Persistent>();

        wheels = Vehicle.GetComponentsInChildren<WheelEffects>();
    }

    void Update()
    {
        if (!pers.SavedData.SfxEnabled)
        {
            FrictionSource.Stop();
            return;
        }

        // The source is restarted once the eased volume climbs past 0.001 and stopped when it
        // falls below.
        if (!FrictionSource.isPlaying && FrictionSource.volume > 0.001f)
        {
            FrictionSource.volume = 0;
            FrictionSource.Play();
        }
        else if (FrictionSource.volume < 0.001f)
        {
            FrictionSource.Stop();
        }

        float totalSlip = 0;
        for (int i = 0; i < wheels.Length; i++)
        {
            if(wheels[i].IsSoftGround)
                totalSlip += wheels[i].ForwardSlip + wheels[i].SidewaysSlip;
        }

        // With defaults, a total slip of 5 gives 0.5 - 0.3 = 0.2; below 3 the clamp gives silence.
        FrictionVolume = totalSlip * FrictionVolumeMul + FrictionVolumeAdd;

        float volume = Mathf.Clamp(FrictionVolume, 0.0f, MaxVolume);
        volume *= Time.timeScale;

        // Apply
        FrictionSource.volume = Mathf.Lerp(FrictionSource.volume, volume, Time.unscaledDeltaTime * LerpSpeed);
    }
}
