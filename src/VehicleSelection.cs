/*
 * Runs the vehicle selection screen. A fixed list of four vehicle types is browsed with next and
 * previous buttons, and each vehicle is shown on a spinning plate. The select button saves the
 * choice to persistent data only when the vehicle is unlocked by the completed level count. Locked
 * vehicles get the replacement material, no shadows and an unlock message, and a locked forklift
 * uses its own prefab. Dragging on the collider spins the vehicle, the spin eases toward an idle
 * speed after release, and closing animates everything out before loading the menu.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine.Events;

using fenladex.input;
using fenladex.gui;

public class VehicleSelection : MonoBehaviour
{
    public Transform VehicleContainer;
    public Transform VehicleSpinPlate;
    public Material ReplacementMaterial;

    // Top 
    public Button CloseBtn;
    public Button SelectBtn;

    // Middle
    public Button NextBtn;
    public Button PrevBtn;
    public Text UnlockedText;

    public GameObject ForkliftReplacementPrefab;

    public float AnimDuration = 0.33f;
    public float VehicleYPos = 1.14f;

    [Header("Rotation")]
    public Collider RotateDragCollider;
    public float AngularVelocityLimits = 5f;
    public float IdleRotationSpeed = 10f;
    public float RotationSpeedMul = 5f;

    private VehicleMap map;
    private Persistent pers;
    private TouchInputV2 touchInput;
    private Camera cam;

    private GameObject selectedVehicle;

    private int selectedIndex;
    private List<VehicleType> vehicleList;

    private bool selectedUnlocked;

    /// <summary>
    /// Angles are RotationSpeedMul times the finger's horizontal screen fraction. Velocity is the
    /// change between frames.
    /// </summary>
    private float lastAngle;
    private float angularVelocity;

    private int ticksWithZeroVel;

    /// <summary>
    /// -1 means no finger is dragging. Otherwise it holds the finger that began on
    /// RotateDragCollider.
    /// </summary>
    private int fingerId = -1;

    /// <summary>
    /// One-shot override: Start consumes it and sets it back to None.
    /// </summary>
    public static VehicleType OverrideDefaultVehicle { get; set; } = VehicleType.None;

    private void Start()
    {
        map = GetComponent<VehicleMap>();
        pers = Dependencies.Get<Persistent>();
        touchInput = Dependencies.Get<TouchInputV2>();
        cam = MainCameraTag.MainCamera;

        vehicleList = new List<VehicleType>
        {
            VehicleType.TharsisCar,
            VehicleType.SpeedCar,
            VehicleType.PickupCar,
            VehicleType.Forklift
        };

        VehicleType selectedVehicleType = Dependencies.Get<Persistent>().SavedData.SelectedVehicle;
        if (OverrideDefaultVehicle != VehicleType.None)
        {
            selectedVehicleType = OverrideDefaultVehicle;
            OverrideDefaultVehicle = VehicleType.None;
        }

        // IndexOf gives -1 when the saved type is not in the list, and ChangeVehicle wraps that to
        // the last entry.
        selectedIndex = vehicleList.IndexOf(selectedVehicleType);
        ChangeVehicle(selectedIndex);

        // The lambdas read selectedIndex at click time. ChangeVehicle wraps any out-of-range
        // index.
        NextBtn.onClick.AddListener(() => ChangeVehicle(selectedIndex + 1));
        PrevBtn.onClick.AddListener(() => ChangeVehicle(selectedIndex - 1));

        CloseBtn.onClick.AddListener(() => StartCoroutine(Close()));

        SelectBtn.onClick.AddListener(() =>
        {
            if (selectedUnlocked)
            {
                VehicleType newSelVehicle = vehicleList[selectedIndex];
                Dependencies.Get<Persistent>().SavedData.SelectedVehicle = newSelVehicle;

                StartCoroutine(Close());
            }
        });

        MoveSpinPlate(true);
    }

    private void Update()
    {
        for (int i = 0; i < touchInput.TouchCount; i++)
        {
            TouchPoint touch = touchInput.GetTouch(i);

            if (touch.Phase == TouchPhase.Began)
            {
                Ray ray = cam.ScreenPointToRay(touch.Position);
                RaycastHit hit;
                if (RotateDragCollider.Raycast(ray, out hit, 100f))
                {
                    fingerId = touch.FingerId;
                }
            }

            // Only the dragging finger drives rotation. The break stops the scan once that finger
            // is found.
            if (touch.FingerId == fingerId)
            {
                // Example: RotationSpeedMul 5 with the finger at half the screen width gives 2.5.
                // Moving to 0.52 of the width next frame gives a velocity of 0.1, clamped to
                // ±AngularVelocityLimits.
                float angle = RotationSpeedMul * (touch.Position.x / Screen.width);

                if (touch.Phase == TouchPhase.Began)
                {
                    ticksWithZeroVel = 0;
                    // Resets the reference so the first frame of a new drag does not jump from the
                    // previous drag's angle.
                    lastAngle = angle;
                }

                if (touch.Phase == TouchPhase.Moved || touch.Phase == TouchPhase.Stationary)
                {
                    angularVelocity = Mathf.Clamp(angle - lastAngle, -AngularVelocityLimits, AngularVelocityLimits);
                }

                lastAngle = angle;

                if (touch.Phase == TouchPhase.Ended)
                {
                    fingerId = -1;
                }

                break;
            }
        }

        if (fingerId == -1)
        {
            // After release the drag momentum decays toward IdleRotationSpeed at a rate of about 2
            // per second.
            angularVelocity = Mathf.Lerp(angularVelocity, IdleRotationSpeed, Time.deltaTime * 2f);
        }

        // Velocity is treated as radians per second and converted to degrees for Rotate.
        VehicleContainer.Rotate(0f, -Mathf.Rad2Deg * angularVelocity * Time.deltaTime, 0f);
    }

    public void DebugNextVehicle()
    {
        ChangeVehicle(selectedIndex + 1);
    }

    private IEnumerator Close()
    {
        NextBtn.GetComponent<Anim>().StartAnim(Anim.InOut.Out);
        PrevBtn.GetComponent<Anim>().StartAnim(Anim.InOut.Out);
        CloseBtn.GetComponent<Anim>().StartAnim(Anim.InOut.Out);
        SelectBtn.GetComponent<Anim>().StartAnim(Anim.InOut.Out);
        UnlockedText.GetComponent<Anim>().StartAnim(Anim.InOut.Out);

        RemoveOldVehicle();
        MoveSpinPlate(false);

        yield return new WaitForSeconds(AnimDuration);

        Dependencies.Get<SceneLoader>().LoadScene(SceneLoader.SceneName.Menu, false);
    }

    private void MoveSpinPlate(bool moveIn)
    {
        // World position the plate slides from when entering and slides to when leaving.
        Vector3 offPos = new Vector3(0f, -15f, -5f);
        Vector3 toPos;
        if (moveIn)
        {
            // Moving in remembers the plate's placed position as the destination, then jumps the
            // plate to offPos before tweening back.
            toPos = VehicleSpinPlate.transform.localPosition;
            VehicleSpinPlate.position = offPos;
        }
        else
        {
            toPos = offPos;
        }

        Tweener tween = VehicleSpinPlate.DOMove(toPos, AnimDuration);
        tween.SetEase(moveIn ? Ease.OutCubic : Ease.InCubic);
    }

    private void RemoveOldVehicle()
    {
        if (selectedVehicle != null)
        {
            // Captured in a local so the completion callback destroys this object even after
            // selectedVehicle has been replaced.
            GameObject oldVeh = selectedVehicle;

            Tweener tween = oldVeh.transform.DOMoveY(15f, AnimDuration);
            tween.SetEase(Ease.OutCubic);
            tween.OnComplete(() =>
            {
                Destroy(oldVeh);
            });
        }
    }

    private void ChangeVehicle(int index)
    {
        RemoveOldVehicle();

        // Example with four entries: -1 becomes 3, and 4 becomes 0 through the modulo.
        if (index < 0)
        {
            index = vehicleList.Count - 1;
        }

        selectedIndex = index % vehicleList.Count;

        VehicleType vType = vehicleList[selectedIndex];
        int vehReqLvlCompletes = pers.LevelsRequiredForVehicle(vType);
        // Unlocked once the completed-level count reaches the count required for this type.
        selectedUnlocked = pers.LevelCompleteCount >= vehReqLvlCompletes;

        if (vType == VehicleType.Forklift && !selectedUnlocked)
        {
            selectedVehicle = Instantiate(ForkliftReplacementPrefab);
        }
        else
        {
            selectedVehicle = Instantiate(map.Get(vType));
        }

        selectedVehicle.transform.SetParent(VehicleContainer, false);
        // The new vehicle starts 15 units up and drops to VehicleYPos while the old one rises to
        // 15.
        selectedVehicle.transform.position = new Vector3(0f, 15f, 0f);
        // Matches the container's current spin so the new vehicle appears at the same angle.
        selectedVehicle.transform.rotation = VehicleContainer.rotation;

        Tweener tween = selectedVehicle.transform.DOMoveY(VehicleYPos, AnimDuration);
        tween.SetEase(Ease.OutCubic);

        SelectBtn.gameObject.SetActive(selectedUnlocked);

        if (!selectedUnlocked)
        {
            UnlockedText.GetComponent<Anim>().StartAnim(Anim.InOut.In);
            UnlockedText.text = Localization.Get("unlock_vehicle", vehReqLvlCompletes);

            MeshRenderer[] meshRenders = selectedVehicle.GetComponentsInChildren<MeshRenderer>();
            for (int i = 0; i < meshRenders.Length; ++i)
            {
                meshRenders[i].material = ReplacementMaterial;
                meshRenders[i].shadowCastingMode = UnityEngine.Rendering.ShadowCastingMode.Off;
            }

            SkinnedMeshRenderer[] skinnedMeshRenders = selectedVehicle.GetComponentsInChildren<SkinnedMeshRenderer>();
            for (int i = 0; i < skinnedMeshRenders.Length; ++i)
            {
                skinnedMeshRenders[i].material = ReplacementMaterial;
                skinnedMeshRenders[i].shadowCastingMode = UnityEngine.Rendering.ShadowCastingMode.Off;
            }
        }
        else
        {
            // Unlocked vehicles show no unlock message.
            UnlockedText.text = string.Empty;
        }
    }
}
