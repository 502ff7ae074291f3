/*
 * Plays one-shot sound effects on its AudioSource, looking up clips by ID in the AudioMap on the
 * same object, and plays nothing while sound effects are disabled in saved data.
 */
using System;
using UnityEngine;
using FenladexUnity;


[RequireComponent (typeof (AudioSource))]
public class AudioPlayer : MonoBehaviour
{
    public enum ID
    {
        Button,
        AchievementCompleted,
        Explosion,
        BoostStart,
        DecoyStart,
        PickupCollect,
        Hurt,
        LevelComplete,
        Hurt1,
        Hurt2,
        Hurt3,
        /// <summary>
        /// Explicit values keep these at 100 to 103 whatever entries come before them.
        /// </summary>
        DustImpact1 = 100,
        DustImpact2 = 101,
        DustImpact3 = 102,
        DustImpact4 = 103
    }

    private AudioSource source;
    private Persistent pers;

	private AudioMap audioMap;
	
	[Serializable]
    public class SfxData
    {
        public ID Id;
        public AudioClip Clip;
        public float Volume = 1f;
    }
	
	private void Awake()
	{
		Dependencies.Set(this);
		this.source = GetComponent<AudioSource>();
		this.audioMap = GetComponent<AudioMap>();
	}
	
	// Use this for initialization
	private void Start ()
	{
		this.pers = Dependencies.Get<Persistent>();
	}
	
	public void Play(AudioClip audio, float volume)
	{
		if (! pers.SavedData.SfxEnabled)
		{
			return;
		}
		
		if (audio == null)
		{
			Debug.LogWarning("Trying to play null sfx");
			return;
		}

		source.PlayOneShot(audio, volume);
	}

	public void Play(ID id, float volume=-1)
	{
		// Any negative volume, including the default -1, plays at full volume 1.
		this.Play(this.audioMap.Get(id), volume < 0 ? 1f : volume);
	}
}
