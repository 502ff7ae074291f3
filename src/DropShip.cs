/*
 * Flies the player's vehicle in at level start and out again at pickup, dragging a kinematic cargo
 * Rigidbody along with its own tweened pose. Start waits for the end of the frame, then runs
 * DeliverPlayer. That coroutine snaps and disables the chase camera, eases its field of view and
 * time scale, and on arrival releases the cargo and dispatches PlayerDelivered. PickupPlayer
 * reverses the flight and returns a promise resolved when the exit move ends. Update pins the
 * cargo while carryCargo is set and keeps the dust effect on the ground below the ship.
 */
using System.Collections;
using DG.Tweening;
using UnityEngine;

public class DropShip: MonoBehaviour
{
    public Rigidbody Cargo;

    protected bool carryCargo;

    public ParticleSystem DustParticles;

    public AudioSource Audio;

    public float AnimDurationIn = 2.0f;
    public float AnimDurationOut = 3.0f;

    protected bool ChaseCamEnable { set {
        Camera cam = MainCameraTag.MainCamera;
        ChaseCamera chaseCam = cam.GetComponent<ChaseCamera>();
        chaseCam.enabled = value;
    } }

    private void Awake()
    {
        Dependencies.Set<DropShip>(this);
    }

    private void ResumeAudio() {
        if (Dependencies.Get<Persistent>().SavedData.SfxEnabled) {
            Audio.Play();
        }
        else {
            Audio.Stop();
        }
    }
    
    private IEnumerator Start()
    {
        // Moving the dust to the ship's parent means the ship's pitch and roll no longer turn it;
        // Update repositions it every frame.
        if (DustParticles != null) {
            DustParticles.transform.SetParent(transform.parent, false);
            DustParticles.transform.eulerAngles = new Vector3(-90f, 0);
        }

        ResumeAudio();
        Audio.volume = 0;
        // delay until Cargo sets RB.isKinematic
        yield return new WaitForEndOfFrame();
        
        StartCoroutine(DeliverPlayer());
    }

    /// <summary>
    /// PlayerSpawn sets this to its own transform; DeliverPlayer lands at its position and takes
    /// its forward and yaw.
    /// </summary>
    public Transform SpawnPosRot { get; set; }

    protected virtual IEnumerator DeliverPlayer()
    {
        carryCargo = true;

        gameObject.SetActive(true);
        DustParticles.gameObject.SetActive(true);
        
        Cargo.isKinematic = true;
        ChaseCamEnable = false;
        
        Vector3 targetPos = SpawnPosRot.position;
        Vector3 targetRot = SpawnPosRot.eulerAngles;
        Vector3 fwd = SpawnPosRot.forward;
        
        // Zoom out camera
        Camera cam = MainCameraTag.MainCamera;
        ChaseCamera chase = cam.GetComponent<ChaseCamera>();
        
        // SnapTo gets a point 10 units below the landing spot and the spawn forward; the camera's
        // TimeScale starts at 0 and is tweened up to 1 once the ship starts moving.
        chase.SnapTo(targetPos - Vector3.up*10, SpawnPosRot.forward);
        chase.TimeScale = 0;
        
        
        // The view opens 30 degrees wider than MinFov and eases back over two seconds, so a MinFov
        // of 60 starts at 90.
        float originalFov = chase.MinFov;
        cam.fieldOfView = originalFov + 30;
        Tweener camTween = DOTween.To(()=> cam.fieldOfView, x=> cam.fieldOfView = x, originalFov, 2.0f);
        camTween.SetEase(Ease.InOutQuint);

        // Determine spawn & start positions
        Vector3 approachDir = Quaternion.AngleAxis(25, Vector3.up) * fwd;

        // The approach line is the spawn forward turned 25 degrees about the up axis. With forward
        // (0,0,1) it is about (0.42,0,0.91), so the ship starts near (-31.7,5,-68) from the target
        // and leaves towards (42.3,5,90.6).
        Vector3 spawnPos = targetPos - approachDir * 75;
        Vector3 exitPos = targetPos + approachDir * 100;

        spawnPos += Vector3.up * 5;
        exitPos += Vector3.up * 5;

        transform.position = spawnPos;
        transform.localRotation = Quaternion.Euler(new Vector3(20, targetRot.y - 10, -30));

        // Holds the flight back until Time.timeScale has reached at least 1.
        yield return new WaitWhile(()=>Time.timeScale < 1);
        
        Audio.DOFade(0.8f, AnimDurationIn);
        
        DOTween.To(()=>chase.TimeScale, x=>chase.TimeScale = x, 1.0f, 1.0f).SetEase(Ease.InQuint);
        
        Tweener moveTween = transform.DOMove(targetPos, AnimDurationIn).SetEase(Ease.OutSine);
        Tweener rotTween = transform.DORotate(new Vector3(-10, targetRot.y, 10), AnimDurationIn).SetEase(Ease.InSine);

        // Once carryCargo is false, Update stops pinning the body, and turning isKinematic off
        // lets physics take it over from the ship's landing pose.
        moveTween.OnComplete(() => {

            carryCargo = false;
            chase.enabled = true;
            ChaseCamEnable = true;
            
            Cargo.isKinematic = false;

            Tweener tween = DOTween.To(() => chase.TimeScale, x => chase.TimeScale = x, 1.0f, 1.0f);
            tween.SetEase(Ease.OutCubic);
            
            // PlayerDelivered is the event that starts PathRecorder's sampling.
            MeventDispatcher<Mevent>.Instance.DispatchMevent(new Mevent(Mevent.MeventType.PlayerDelivered));
            
            // Move out
            Tweener exitTween = transform.DOMove(exitPos, AnimDurationOut).SetEase(Ease.InQuad);
            exitTween.SetEase(Ease.InSine);
            
            Tweener exitRotTween = transform.DORotate(new Vector3(30, targetRot.y + 40, -30), AnimDurationOut).SetEase(Ease.InSine);

            exitTween.OnComplete(()=> {
                Audio.Stop();
                gameObject.SetActive(false);
                DustParticles.gameObject.SetActive(false);
            });
        });
    }

    /// <summary>
    /// Flies from 70 units behind the cargo to its position, grabs it and climbs away 70 units
    /// ahead; the promise resolves when that climb ends, which PickupZone waits for.
    /// </summary>
    public virtual Promises.Promise PickupPlayer()
    {
        Promises.Deferred def = new Promises.Deferred();
        
        ChaseCamEnable = false;
        
        gameObject.SetActive(true);
        DustParticles.gameObject.SetActive(true);

        ResumeAudio();
        
        Vector3 targetPos = Cargo.transform.position;
        Vector3 targetRot = Cargo.transform.eulerAngles;
        Vector3 fwd = Cargo.transform.forward;

        // Only the horizontal part of the scaled forward is used, with a fixed height of 20: a
        // cargo facing (0,0,1) gives a spawn at (0,20,-70) and an exit at (0,20,70) relative to
        // it.
        fwd = fwd.normalized * 70;

        Vector3 spawnPos = targetPos + new Vector3(-fwd.x, 20, -fwd.z);
        Vector3 exitPos = targetPos + new Vector3(fwd.x, 20, fwd.z);

        transform.position = spawnPos;
        transform.rotation = Quaternion.Euler(new Vector3(20, targetRot.y - 30, -20));
        
        Tweener moveTween = transform.DOMove(targetPos, AnimDurationIn).SetEase(Ease.InSine);
        Tweener rotTween = transform.DORotate(new Vector3(0, targetRot.y, 10), AnimDurationIn).SetEase(Ease.InSine);

        moveTween.OnComplete(() => {

            carryCargo = true;
            Cargo.isKinematic = true;

            Tweener exitTween = transform.DOMove(exitPos, AnimDurationIn).SetEase(Ease.OutSine);
            exitTween.SetEase(Ease.OutSine);
            
            Tweener exitRotTween = transform.DORotate(new Vector3(30, targetRot.y+30, -30), AnimDurationIn).SetEase(Ease.OutSine);
            
            Audio.DOFade(0, AnimDurationIn * 2);
            
            exitTween.OnComplete(() => {
                def.Resolve();
            });
        });
        
        return def.Promise();
    }

    protected void Update()
    {
        if (carryCargo)
        {
            Cargo.transform.position = transform.position;
            Cargo.transform.rotation = transform.rotation;
            
            // Zeroing both velocities means the body brings no motion with it when it is later
            // released.
            Cargo.velocity = Vector3.zero;
            Cargo.angularVelocity = Vector3.zero;
        }

        if (DustParticles != null) {
            Vector3 pos = transform.position;
            pos.y = 1;
            DustParticles.transform.position = pos;
        }
    }
}
