/*
 * Drives a looping engine sound from the vehicle's average wheel RPM and steering angle, easing
 * pitch and volume toward targets each frame.
 */
using UnityEngine;

public class EngineAudio : MonoBehaviour
{
    // Dependencies
    public AudioSource EngineSource;
    // References
    public fenladex.CarController Vehicle;

    // Dependencies
    Persistent pers;

    // Settings
    [Header("Pitch")]
    public float SteerPitchMul = 0.002f * 3f;
    public float MaxPitch = 2.5f;
    public float PitchAdd = 0.2f;
    public float RPMMul = 0.0007f;
    public float LerpSpeed = 4.0f;

    [Header("Volume")]
    public float MaxVolume = 0.8f;
    public float RPMVolumeMul = 0.004f;
    public float VolumeAdd = -0.2f;

    [Space]
    [fenladex.ReadOnly]
    [SerializeField]
    float AvgRPM;
    float time;

    void Start()
    {
        pers = Dependencies.Get<Persistent>();
        time = 0;

        EngineSource.volume = 0;
    }

    void Update()
    {
        time += Time.deltaTime;

        if (!pers.SavedData.SfxEnabled)
        {
            EngineSource.Stop();
            return;
        }

        // Stop keeps the volume, which goes on easing, so the source restarts once the target
        // rises above 0.001, starting at low pitch and zero volume.
        if (!EngineSource.isPlaying && EngineSource.volume > 0.001f)
        {
            EngineSource.pitch = 0.1f;
            EngineSource.volume = 0;
            EngineSource.Play();
        }
        else if (EngineSource.volume < 0.001f)
        {
            EngineSource.Stop();
        }

        AvgRPM = Vehicle.AvgWheelRPM;
        float steerPitchAdd = Mathf.Abs(Vehicle.CurrentSteerAngle) * SteerPitchMul;

        // For example, 1000 RPM with no steering gives 0.7 + 0.2 = 0.9.
        float pitch = Mathf.Clamp
        (
            Mathf.Abs(AvgRPM * RPMMul) + steerPitchAdd + PitchAdd,
            0.15f,
            MaxPitch
        );

        float volume = Mathf.Clamp
        (
            Mathf.Abs(AvgRPM * RPMVolumeMul) + VolumeAdd,
            0.0f,
            MaxVolume
        );
        // The Lerp factor is clamped, so volume is zero for about the first 1.4 seconds and
        // reaches full at about 2.9; a time scale of zero mutes it.
        volume *= Time.timeScale * Mathf.Lerp(0.0f, 1.0f, time * 0.7f - 1.0f);

        pitch *= Time.timeScale;

        // Apply
        EngineSource.pitch = Mathf.Lerp(EngineSource.pitch, pitch, Time.unscaledDeltaTime * LerpSpeed);
        EngineSource.volume = Mathf.Lerp(EngineSource.volume, volume, Time.unscaledDeltaTime * LerpSpeed);
    }
}
