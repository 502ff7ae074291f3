/*
 * Level-complete screen: fills in the new time, the previous best time and the star count from the
 * LevelComplete Mevent that Hud assigns before Start runs. It shows a new-vehicle button when a
 * first clear reaches a vehicle's level requirement. Next, retry and menu go through
 * InterstitialHelper, so an ad may play first; after the last level, Next loads the outro scene
 * instead.
 */
using System;
using fenladex;
using UnityEngine;
using UnityEngine.UI;

public class LevelCompletePanel : MonoBehaviour
{
    public Button NextLevelBtn;
    public Button RetryBtn;
    public Button MenuBtn;
    public Text Result;
    public Text PreviousBest;
    public GameObject NewCarGfx;
    public GameObject[] Stars;

    bool wasLastLevel;

    public Mevent LevelCompleteMevent {get;set;}

    void Start()
    {
        var saved = Dependencies.Get<Persistent>();
        var levelMap = Dependencies.Get<LevelMap>();
        var newResult = LevelCompleteMevent.NewLevelResult;
        var priorResult = LevelCompleteMevent.PriorLevelResult;

        // e.g. with 10 levels, index 9 is the last one.
        wasLastLevel = levelMap.CurrentLevelIndex == levelMap.LevelCount - 1;

        Result.text = NumberFormatter.FormatTime((int)newResult.Time);
        PreviousBest.gameObject.SetActive(priorResult != null);
        if (priorResult != null)
        {
            PreviousBest.text = NumberFormatter.FormatTime((int)priorResult.Time);
        }

        for (int i = 0; i < Stars.Length; i++)
        {
            // Star i is active when i < StarCount, so 2 stars activate indices 0 and 1.
            Stars[i].SetActive(i <= newResult.StarCount - 1);
        }

        var unlockedVehicle = VehicleType.None;
        // Only a first clear (no prior result) can unlock anything. A vehicle qualifies when its
        // required level count equals the current completed count; if several match, the last enum
        // value wins.
        if (priorResult == null)
        {
            foreach (VehicleType type in Enum.GetValues(typeof(VehicleType)))
            {
                if (saved.LevelsRequiredForVehicle(type) == saved.LevelCompleteCount)
                {
                    unlockedVehicle = type;
                }
            }
        }
        NewCarGfx.SetActive(unlockedVehicle != VehicleType.None);
        if (unlockedVehicle != VehicleType.None)
        {
            NewCarGfx.GetComponentInChildren<NewCarButton>().UnlockedVeh = unlockedVehicle;
        }

        NextLevelBtn.onClick.AddListener(Next);
        RetryBtn.onClick.AddListener(() => Dependencies.Get<InterstitialHelper>().RestartLevel());
        MenuBtn.onClick.AddListener(() => Dependencies.Get<InterstitialHelper>().LoadMenu());
    }

    void Next()
    {
        if(!wasLastLevel)
        {
            Dependencies.Get<InterstitialHelper>().NextLevel();
        }
        else
        {
            Dependencies.Get<SceneLoader>().LoadScene(SceneLoader.SceneName.Outro);
        }
    }
    
    void Update () 
    {
        if(Input.GetKeyDown(KeyCode.Space))
        {
            Next();
        }
    }
}
