/*
 * Keeps one instance of Prefab as the child of this object and replaces all existing children. It
 * runs on Awake when AutoUpdate is set, or when called through the button attribute on UpdateNow.
 */
using UnityEngine;

public class PrefabContainer : MonoBehaviour
{
    [InspectorButton("UpdateChild")]
    [SerializeField]
    private bool UpdateNow;
    [SerializeField]
    private GameObject Prefab;
    [SerializeField]
    private bool AutoUpdate;

    private void Awake()
    {
        if (AutoUpdate)
            UpdateChild();
    }

    public void UpdateChild()
    {
        for (int i = transform.childCount - 1; i >= 0; --i)
            Destroy(transform.GetChild(i).gameObject);

        var go = Instantiate(Prefab);
        // Passing false keeps the prefab's own local transform relative to this parent.
        go.transform.SetParent(transform, false);
    }
}
