// The example host: builder of the 20 level scenes (Level_*), varying by level index (see shared/SCENES.md).
using UnityEngine;

static partial class LevelScene
{
    public static readonly string[] Names =
    {
        "Level_tutorial", "Level_0_first", "Level_easy", "Level_generic", "Level_3_bases",
        "Level_the_base", "Level_y_cross", "Level_jumping", "Level_labyrinth", "Level_jumpit",
        "Level_obstacles", "Level_simple_t_base", "Level_colony", "Level_2sides", "Level_scary_worm",
        "Level_solar_farm", "Level_two_towers", "Level_crater_fest", "Level_wall_hole", "Level_massive_crater"
    };

    const int ObstacleLayer = 9;
    const float PickupSpacing = 30;

    public static void Build(int index)
    {
        var ground = Kit.Obj("Ground");
        ground.tag = Tags.Ground;
        ground.transform.position = new Vector3(0, -0.5f, 0);
        Kit.Add<BoxCollider>(ground).size = new Vector3(4000, 1, 4000);

        var game = Kit.Obj("Game");
        BuildVehicleMap(Kit.Add<VehicleMap>(game));
        var g = Kit.Add<Game>(game);
        g.DropShipPrefab = DropShipPrefab(false);
        g.DropArmPrefab = DropShipPrefab(true);

        Kit.Add<PlayerSpawn>(Kit.Obj("PlayerSpawn")).transform.position = new Vector3(0, 0.5f, 0);
        Kit.Add<ScoreManager>(Kit.Obj("ScoreManager"));

        int pickups = 3 + index % 3;
        var pickupMan = Kit.Obj("PickupManager");
        Kit.Add<PickupManager>(pickupMan);
        for (int i = 0; i < pickups; i++)
        {
            BuildPickup(pickupMan.transform, new Vector3(0, 1, PickupSpacing * (i + 1)));
        }
        BuildZone(new Vector3(0, 1, PickupSpacing * pickups + 40));

        BuildMonsters(index);
        BuildEnvironment(index);

        var skid = Kit.Obj("Skidmarks");
        skid.tag = Tags.Skidmarks;
        Kit.Add<Skidmarks>(skid);

        var cam = Kit.MainCamera().gameObject;
        var chase = Kit.Add<ChaseCamera>(cam);
        chase.PositionOffset = new Vector3(0, 30, -18);
        chase.LeanDist = 1;

        var cine = Kit.Obj("CinematicCamera");
        Kit.Add<Camera>(cine).enabled = false;
        Kit.Add<CinematicCamera>(cine).Mask = 1 << ObstacleLayer;

        var mini = Kit.Obj("MiniMapCamera");
        mini.tag = Tags.MiniMapCamera;
        mini.transform.position = new Vector3(0, 200, 0);
        mini.transform.eulerAngles = new Vector3(90, 0, 0);
        var miniCam = Kit.Add<Camera>(mini);
        miniCam.orthographic = true;
        miniCam.orthographicSize = 150;
        miniCam.targetTexture = new RenderTexture(256, 256, 0);
        Kit.Add<MiniMapRenderer>(mini).ReplaceShader = Shader.Find("Hidden/MiniMapReplace");

        var ghost = Kit.Prefab("Ghost");
        Kit.Add<Ghost>(ghost);
        Kit.Obj("Model", ghost.transform);
        Kit.Add<GhostManager>(Kit.Obj("GhostManager")).GhostPrefab = ghost;

        Kit.Add<FXManager>(Kit.Obj("FXManager"));
        Kit.Add<DebugPusher>(Kit.Obj("DebugPusher"));

        BuildCanvas(pickups);
    }

    static void BuildPickup(Transform parent, Vector3 pos)
    {
        var go = Kit.Obj("Pickup", parent);
        go.transform.position = pos;
        var sphere = Kit.Add<SphereCollider>(go);
        sphere.isTrigger = true;
        sphere.radius = 2.5f;
        var p = Kit.Add<Pickup>(go);
        p.GlowRing = Kit.Obj("GlowRing", go.transform);
        var tapes = Kit.Obj("Tapes", go.transform);
        p.TapeRotator = Kit.Add<fenladex.animation.Rotator>(tapes);
        p.Tapes = new Transform[3];
        for (int i = 0; i < 3; i++)
        {
            p.Tapes[i] = Kit.Obj("Tape" + i, tapes.transform).transform;
            p.Tapes[i].localPosition = Quaternion.Euler(0, 120 * i, 0) * new Vector3(0, 0.5f, 1);
        }
    }

    static void BuildZone(Vector3 pos)
    {
        var go = Kit.Obj("PickupZone");
        go.transform.position = pos;
        var box = Kit.Add<BoxCollider>(go);
        box.isTrigger = true;
        box.size = new Vector3(16, 6, 16);
        var zone = Kit.Add<PickupZone>(go);
        zone.PickupEnabledObjects = new[] { Kit.Obj("Beacon", go.transform), Kit.Obj("ZoneRing", go.transform) };
    }

    static void BuildEnvironment(int index)
    {
        var deco = Kit.Prefab("Rock");
        Kit.Obj("Model", deco.transform);
        var tile = Kit.Prefab("GroundTile");
        var gt = Kit.Add<GroundTile>(tile);
        gt.SmallDecorationPrefabs = new[] { deco };
        gt.DecorationCount = 10;
        gt.Size = 140;

        var env = Kit.Obj("EnvironmentManager");
        var em = Kit.Add<EnvironmentManager>(env);
        em.GroundTilePrefab = tile;
        em.TileSize = 140;
        em.TileGridSize = 3;
        em.ObstaclePrefabs = new System.Collections.Generic.List<GameObject>();

        // a few spinning obstacles beside the track (not in the way of the pickups)
        for (int i = 0; i < index % 4; i++)
        {
            var ob = Kit.Obj("Obstacle" + i, env.transform);
            ob.layer = ObstacleLayer;
            ob.transform.position = new Vector3(i % 2 == 0 ? -35 : 35, 2, 40 + 30 * i);
            Kit.Add<BoxCollider>(ob).size = new Vector3(6, 4, 6);
            Kit.Add<Rigidbody>(ob).isKinematic = true;
            var rot = Kit.Add<PhysicsRotator>(ob);
            rot.AutoRotation = true;
            rot.RotationSpeed = 0.02f;
        }
    }

    static ParticleSystem Particles(string name, Transform parent)
    {
        return Kit.Add<ParticleSystem>(Kit.Obj(name, parent));
    }

    static Transform At(string name, Transform parent, Vector3 localPos)
    {
        var t = Kit.Obj(name, parent).transform;
        t.localPosition = localPos;
        return t;
    }
}
