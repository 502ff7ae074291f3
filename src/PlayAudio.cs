/*
 * On Start, when PlayOnStart is set, waits Delay seconds if positive, then plays Id once through
 * the shared AudioPlayer.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class PlayAudio : MonoBehaviour
{
    public AudioPlayer.ID Id;
    public float Delay = 0;
    public bool PlayOnStart = true;

    private IEnumerator Start()
    {
        if (PlayOnStart)
        {
            if (Delay > 0)
            {
                yield return new WaitForSeconds(Delay);
            }

            Dependencies.Get<AudioPlayer>().Play(Id, -1f);
        }
    }
}
