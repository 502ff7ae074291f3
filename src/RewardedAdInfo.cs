/*
 * Play button on the level-failed screen that shows a rewarded ad. If the ad is watched to the
 * end, it revives the player; otherwise it reports the failure and reloads the scene.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using UnityEngine.Advertisements;

public class RewardedAdInfo : MonoBehaviour 
{
	public Button PlayBtn;
    public Image Background;

    void Start()
    {
        PlayBtn.onClick.AddListener(() => 
        {
		    Dependencies.Get<TrackingWrapper>().LogEvent("ad", "rewarded", "btn_clicked");

            var promise = Dependencies.Get<InterstitialHelper>().ShowRewarded();
		    // Revive preparation runs right away, before the ad result is known.
		    Dependencies.Get<MonsterManager>().PlayerRevivePre();

            promise.Done((res) => 
            {
                // Only a finished view counts; any other result takes the else branch.
                if (res == ShowResult.Finished)
                {
			        Player player = Dependencies.Get<Player>();
			        player.gameObject.SetActive(true);
			        player.Revive();

			        LevelFailedPanel lf = FindObjectOfType<LevelFailedPanel>();
			        Destroy (lf.gameObject);

			        Time.timeScale = 1;

			        Dependencies.Get<SceneLoader>().HideLoadingScreen();

			        Dependencies.Get<MonsterManager>().PlayerRevivePost();
                }
                else
                {
		            // The scene reloads only after the message's promise is done.
		            Dependencies.Get<GenericDialogManager>().AddMessage("failed to show ad").Done(() => 
			        {
				        Dependencies.Get<SceneLoader>().ReloadScene();    
			        });            
                }
            });
	    });
	}
}
