/*
 * Instantiates each listed prefab once at start and destroys all the copies one frame later, so
 * each prefab has been created and active for a frame.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class PreloaderInstantiator : MonoBehaviour
{
    public List<GameObject> Prefabs;

    private IEnumerator Start()
    {
        List<GameObject> gos = new List<GameObject>(Prefabs.Count);
        foreach (var prefab in Prefabs)
        {
            var go = Instantiate(prefab);
            gos.Add(go);
        }
        // Waiting one frame lets each copy's Start run and its first frame pass before removal.
        yield return null;
        foreach (var go in gos)
            Destroy(go);
    }
}
