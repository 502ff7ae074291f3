/*
 * Counts elapsed seconds as the score while enabled. It raises OnScoreUpdate at start and whenever
 * the score has grown more than Tolerance past the last report, about ten times a second with 0.1.
 */
using System;
using UnityEngine;

public class ScoreManager : MonoBehaviour
{
    private float lastScore;

    public float Score { get; private set; }

    public event Action<float> OnScoreUpdate;

    public float Tolerance = 0.1f;
    
    private void Awake()
    {
        Dependencies.Set<ScoreManager>(this);
    }

    private void Start()
    {
        Score = 0;
        
        lastScore = 0;
        if (OnScoreUpdate != null)
            OnScoreUpdate(Score);
    }

    private void Update()
    {
        Score += Time.deltaTime;

        if (Score > lastScore + Tolerance)
        {
            lastScore = Score;
            if (OnScoreUpdate != null)
                OnScoreUpdate(Score);
        }
    }
}
