/*
 * Level-failed screen with retry and menu buttons and, under some conditions, a rewarded-ad button
 * that opens a popup prefab inside this panel.
 */
using UnityEngine;
using UnityEngine.UI;

public class LevelFailedPanel : MonoBehaviour
{
    public Button RetryBtn;
    public Button MenuBtn;
    public Button RewardedAdBtn;
    public GameObject RewardedAdPopupPrefab;

    void Start()
    {
        var saved = Dependencies.Get<Persistent>();
        
        // DeathsThisLevel == 1 limits the offer to the first death in this level, and the ad must
        // also be ready.
        bool showRewarded = saved.LevelCompleteCount > 1 && //only if played over one level in the session, otherwise the ad does not yet load
                Dependencies.Get<Game>().DeathsThisLevel == 1 &&
                Dependencies.Get<InterstitialHelper>().IsReady;
        
        RewardedAdBtn.gameObject.SetActive(showRewarded);

        if (showRewarded)
        {
            RewardedAdBtn.onClick.AddListener(() =>
                {
                    var go = Instantiate(RewardedAdPopupPrefab);
                    go.transform.SetParent(transform, false);
                });
        }

        RetryBtn.onClick.AddListener(() => 
        {
            // With the rewarded option offered, retry reloads directly without a normal ad;
            // otherwise it goes through RestartLevel, which may show one.
            if(showRewarded)
            {
                Dependencies.Get<SceneLoader>().ReloadScene();
            }
            else
            {
                Dependencies.Get<InterstitialHelper>().RestartLevel();
            }
        });
        MenuBtn.onClick.AddListener(() => Dependencies.Get<InterstitialHelper>().LoadMenu());

    }

    void Update ()
    {
        // Space always uses RestartLevel, even while the rewarded button is shown.
        if(Input.GetKeyDown(KeyCode.Space))
        {
            Dependencies.Get<InterstitialHelper>().RestartLevel();
        }
    }
}
