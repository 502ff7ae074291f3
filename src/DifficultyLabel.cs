/*
 * Writes the saved difficulty, formatted to two decimals, into the attached Text component at
 * start.
 */
using UnityEngine;
using UnityEngine.UI;

public class DifficultyLabel : MonoBehaviour
{
    void Start()
    {
        var diff = Dependencies.Get<Persistent>().SavedData.Settings.Difficulty;
        GetComponent<Text>().text = "diff: " + diff.ToString("F2");
    }
}
