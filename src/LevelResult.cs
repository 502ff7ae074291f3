/*
 * Holds a level's best time and turns it into zero to three stars using per-level time limits from
 * a static table. Time starts at float.MaxValue, so a result that was never set earns no stars.
 * Clone gives the copy Persistent keeps as the prior result before the saved one is overwritten.
 */
using LitJson;
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class LevelResult
{
    public string Id;
    public float Time = float.MaxValue;

    /// <summary>
    /// Keyed by level Id; each array lists the highest time for three, two and one stars, in that
    /// order.
    /// </summary>
    static Dictionary<string, float[]> starReqs = new Dictionary<string, float[]>();

    static LevelResult()
    {
        starReqs["Level_tutorial"] = new float[] { 25, 30, 45 };
        starReqs["Level_0_first"] = new float[] { 25, 35, 65 };
        starReqs["Level_easy"] = new float[] { 45, 55, 90 };
        starReqs["Level_generic"] = new float[] { 72, 90, 140 };
        starReqs["Level_3_bases"] = new float[] { 70, 90, 140 };
        starReqs["Level_the_base"] = new float[] { 80, 100, 140 };
        starReqs["Level_y_cross"] = new float[] { 95, 120, 160 };
        starReqs["Level_jumping"] = new float[] { 75, 90, 130 };
        starReqs["Level_labyrinth"] = new float[] { 60, 80, 130 };
        starReqs["Level_jumpit"] = new float[] { 85, 100, 140 };
        starReqs["Level_obstacles"] = new float[] { 95, 115, 150 };
        starReqs["Level_simple_t_base"] = new float[] { 45, 60, 80 };
        starReqs["Level_colony"] = new float[] { 35, 45, 55 };
        starReqs["Level_2sides"] = new float[] { 65, 80, 100 };
        starReqs["Level_scary_worm"] = new float[] { 60, 90, 120 };
        starReqs["Level_solar_farm"] = new float[] { 50, 75, 90 };
        starReqs["Level_two_towers"] = new float[] { 55, 75, 90 };
        starReqs["Level_crater_fest"] = new float[] { 85, 95, 120 };
        starReqs["Level_wall_hole"] = new float[] { 90, 120, 150 };
        starReqs["Level_massive_crater"] = new float[] { 75, 95, 120 };
    }

    [NonSerializedProperty]
    public int StarCount
    {
        get
        {
            float[] reqs;
            // For limits 25, 35, 65, a time of 40 passes neither of the first two checks but is at
            // most 65, so it earns one star.
            if (starReqs.TryGetValue(Id, out reqs))
            {
                if (Time <= reqs[0])
                {
                    return 3;
                }
                else if (Time <= reqs[1])
                {
                    return 2;
                }
                else if (Time <= reqs[2])
                {
                    return 1;
                }
                else
                {
                    return 0;
                }
            }

            // Reached only for an Id absent from the table.
            Debug.LogWarning("Level star count not found! id: " + Id + ", time: " + Time);

            return 0;
        }
    }

    public LevelResult Clone()
    {
        return new LevelResult
        {
            Id = Id,
            Time = Time
        };
    }
}
