/*
 * Maps each AudioPlayer.ID to the clip played for it.
 */
using UnityEngine;
using fenladex;

public class AudioMap : ObjectMap<AudioPlayer.ID, AudioClip>
{
}
