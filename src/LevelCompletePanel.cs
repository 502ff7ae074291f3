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
