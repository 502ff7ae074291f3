/*
 * Button that makes the unlocked vehicle the default selection, then opens the vehicles scene.
 */
using UnityEngine;
using UnityEngine.UI;

public class NewCarButton : MonoBehaviour {

    public VehicleType UnlockedVeh;

	// Use this for initialization
	void Start () 
    {
        GetComponent<Button>().onClick.AddListener(() => 
        { 
            VehicleSelection.OverrideDefaultVehicle = UnlockedVeh;
            Dependencies.Get<SceneLoader>().LoadScene(SceneLoader.SceneName.Vehicles);
        });
	}
}
