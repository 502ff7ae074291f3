// The example host: the level scenes' prefabs (drivable vehicles, drop ship and arm, worms, effects).
using System.Collections.Generic;
using fenladex;
using UnityEngine;

static partial class LevelScene
{
    static void BuildVehicleMap(VehicleMap map)
    {
        // one shared death fx and decoy; per vehicle mass, torque over all wheels and top speed (MPH)
        var fx = DeathFxPrefab();
        var decoy = DecoyPrefab();
        SetMap(map, VehicleType.TharsisCar, Car("TharsisCar", 50, 1000, 45, fx, decoy));
        SetMap(map, VehicleType.SpeedCar, Car("SpeedCar", 45, 1100, 55, fx, decoy));
        SetMap(map, VehicleType.PickupCar, Car("PickupCar", 60, 1200, 45, fx, decoy));
        SetMap(map, VehicleType.Forklift, Car("Forklift", 70, 1000, 32, fx, decoy));
    }

    static void SetMap(VehicleMap map, VehicleType type, GameObject prefab)
    {
        map.Entries.Add(new VehicleMap.Entry { Key = type, Value = prefab });
    }

    static GameObject Car(string name, float mass, float torque, float topSpeed, GameObject fx, GameObject decoy)
    {
        var car = Kit.Prefab(name);
        car.tag = Tags.Player;
        var t = car.transform;
        Kit.Add<Rigidbody>(car).mass = mass;
        Kit.Add<BoxCollider>(car).size = new Vector3(2, 0.8f, 4);
        Kit.Obj("Player", t); // the car body; lets the host's `where Player` find the car

        var colliders = new WheelCollider[4];
        var meshes = new Transform[4];
        var containers = new Transform[4];
        var effects = new WheelEffects[4];
        string[] names = { "FL", "FR", "RL", "RR" };
        for (int i = 0; i < 4; i++)
        {
            var pos = new Vector3(i % 2 == 0 ? -0.9f : 0.9f, -0.1f, i < 2 ? 1.3f : -1.3f);
            containers[i] = At("WheelContainer" + names[i], t, pos);
            meshes[i] = Kit.Obj("WheelMesh", containers[i]).transform;
            var wheel = At("Wheel" + names[i], t, pos).gameObject;
            colliders[i] = Kit.Add<WheelCollider>(wheel);
            colliders[i].radius = 0.5f;
            effects[i] = Kit.Add<WheelEffects>(wheel);
            effects[i].DustShapeFx = Particles("Dust", wheel.transform).gameObject;
        }

        var player = Kit.Add<Player>(car);
        player.DeathFxPrefab = fx;
        player.DecoyPrefab = decoy;
        player.BaseTopSpeed = topSpeed;
        player.BoostRechargeTime = 5;
        player.DecoyRechargeTime = 6;

        var cc = Kit.Add<CarController>(car);
        Kit.Set(cc, "CarDriveType", CarDriveType.FourWheelDrive);
        Kit.Set(cc, "WheelColliders", colliders);
        Kit.Set(cc, "WheelMeshes", meshes);
        Kit.Set(cc, "WheelContainers", containers);
        Kit.Set(cc, "FullTorqueOverAllWheels", torque);
        Kit.Set(cc, "MaximumSteerAngle", 20f);
        Kit.Set(cc, "SpeedType", SpeedType.MPH);
        Kit.Set(cc, "centerOfMassOffset", At("CenterOfMass", t, new Vector3(0, -0.3f, 0)));

        Kit.Add<AntiStuck>(car).RaycastMask = 1 << ObstacleLayer;
        Kit.Add<CarUserControl>(car);
        var dispatcher = Kit.Add<CollisionEventDispatcher>(car);
        Kit.Add<PathRecorder>(car);

        var engine = Kit.Add<EngineAudio>(Kit.Obj("EngineAudio", t));
        engine.EngineSource = Source(engine.gameObject, "engine");
        engine.Vehicle = cc;
        var friction = Kit.Add<FrictionAudio>(Kit.Obj("FrictionAudio", t));
        friction.FrictionSource = Source(friction.gameObject, "friction");
        friction.Vehicle = cc;
        var hits = Kit.Add<CollisionAudio>(car);
        hits.CollisionEventDispatcher = dispatcher;
        hits.Vehicle = cc;
        hits.AudioIDs = new List<AudioPlayer.ID>
        {
            AudioPlayer.ID.DustImpact1, AudioPlayer.ID.DustImpact2, AudioPlayer.ID.DustImpact3, AudioPlayer.ID.DustImpact4
        };

        var tail = Particles("TailParticles", t);
        Kit.Add<ParticleTailEmitter>(tail.gameObject).Wheels = effects;
        Kit.Add<AntennaEffect>(At("Antenna", t, new Vector3(0.6f, 1.4f, -1.6f)).gameObject);
        var driver = At("Driver", t, new Vector3(0, 1, 0));
        var rag = Kit.Add<RagdollEffect>(driver.gameObject);
        rag.Spine1 = Kit.Obj("Spine1", driver).transform;
        rag.Spine2 = Kit.Obj("Spine2", rag.Spine1).transform;
        rag.Neck = Kit.Obj("Neck", rag.Spine2).transform;
        var shadow = At("ShadowCamera", t, new Vector3(0, 10, 0));
        shadow.localEulerAngles = new Vector3(90, 0, 0);
        Kit.Add<Camera>(shadow.gameObject);
        Kit.Add<ShadowRenderer>(shadow.gameObject).ReplaceShader = Shader.Find("Hidden/ShadowReplace");
        return car;
    }

    static AudioSource Source(GameObject go, string clip)
    {
        var s = Kit.Add<AudioSource>(go);
        s.clip = Kit.Clip(clip);
        return s;
    }

    static GameObject DeathFxPrefab()
    {
        var boom = Kit.Prefab("Explosion");
        Kit.Add<ParticleSystem>(boom);
        var audio = Kit.Add<PlayAudio>(boom);
        audio.Id = AudioPlayer.ID.DustImpact1;
        audio.Delay = 0.3f;
        var sparks = Kit.Obj("Sparks", boom.transform);
        Kit.Add<InitialVelocity>(sparks).Velocity = new Vector3(0, 6, 0);

        var fx = Kit.Prefab("CarParts");
        var pe = Kit.Add<PartExplosion>(fx);
        pe.ExplosionPrefab = boom;
        pe.DisableDelay = 1;
        string[] parts = { "Hull", "Cabin", "WheelL", "WheelR" };
        for (int i = 0; i < parts.Length; i++)
        {
            var part = At(parts[i], fx.transform, Quaternion.Euler(0, 90 * i, 0) * new Vector3(0, 0.5f, 1));
            Kit.Add<Rigidbody>(part.gameObject);
            Kit.Add<BoxCollider>(part.gameObject).size = new Vector3(0.5f, 0.5f, 0.5f);
        }
        return fx;
    }

    static GameObject DecoyPrefab()
    {
        var go = Kit.Prefab("Decoy");
        Kit.Add<Rigidbody>(go);
        Kit.Obj("Model", go.transform);
        Kit.Add<Decoy>(go).PulseRing = Kit.Obj("PulseRing", go.transform).transform;
        return go;
    }

    static GameObject DropShipPrefab(bool arm)
    {
        var go = Kit.Prefab(arm ? "DropArm" : "DropShip");
        var t = go.transform;
        DropShip ship = arm ? Kit.Add<DropArm>(go) : Kit.Add<DropShip>(go);
        ship.Audio = Kit.Add<AudioSource>(go);
        ship.Audio.clip = Kit.Clip(arm ? "droparm" : "dropship");
        ship.DustParticles = Particles("DustParticles", t);

        var model = Kit.Prefab(arm ? "DropArmModel" : "DropShipModel");
        Kit.Obj("Hull", model.transform);
        var holder = Kit.Obj("Model", t);
        Kit.Set(Kit.Add<PrefabContainer>(holder), "Prefab", model);
        Kit.Set(holder.GetComponent<PrefabContainer>(), "AutoUpdate", true);

        var hook = At("Hook", t, new Vector3(0, -1, 0));
        var top = At("Top", t, new Vector3(0, 2, 0));
        var cable = Kit.Add<LookAndUp>(At("Cable", t, new Vector3(0, 0, 0.5f)).gameObject);
        cable.LookAt = hook;
        cable.Up = top;
        Kit.Add<FollowForward>(At("Thruster", t, new Vector3(0, 0, -2)).gameObject).Target = t;
        return go;
    }

    static void BuildMonsters(int index)
    {
        var go = Kit.Obj("MonsterManager");
        var mm = Kit.Add<MonsterManager>(go);
        mm.MonsterDifficultyMul = 1 + index * 0.02f;
        var queue = new List<MonsterManager.SpawnData>();
        if (index > 0)
        {
            queue.Add(new MonsterManager.SpawnData { MonsterPrefab = Worm1Prefab(), SpawnDelay = 4 });
        }
        if (index >= 2 && index % 2 == 0)
        {
            queue.Add(new MonsterManager.SpawnData { MonsterPrefab = UndergroundWormPrefab(), SpawnDelay = -1, SpawnPickupDelay = 1 });
        }
        mm.SpawnQueue = queue.ToArray();
    }

    static Hurter AddHurter(GameObject go)
    {
        var h = Kit.Add<Hurter>(go);
        h.HurtSfxIDs = new[] { AudioPlayer.ID.Hurt1, AudioPlayer.ID.Hurt2, AudioPlayer.ID.Hurt3 };
        h.InitDamage = 30;
        return h;
    }

    static GameObject Worm1Prefab()
    {
        var go = Kit.Prefab("Worm1");
        Kit.Add<Rigidbody>(go).isKinematic = true;
        Kit.Add<SphereCollider>(go).radius = 1.5f;
        AddHurter(go);
        var worm = Kit.Add<Worm1>(go);
        worm.ObstacleMask = 1 << ObstacleLayer;
        worm.OtherMonsterMask = 1 << 10;
        worm.TargetPlayerDist = 8;
        worm.TargetPlayerDistShrinkSpeed = 2;
        worm.TurnSpeedCurve = new AnimationCurve(new Keyframe(0, 1), new Keyframe(1, 0.4f));
        Kit.Obj("Head", go.transform);

        var part = Kit.Obj("BodyPart", go.transform);
        Kit.Add<Rigidbody>(part).isKinematic = true;
        Kit.Add<CapsuleCollider>(part).radius = 1.2f;
        Kit.Obj("Segment", part.transform);
        worm.BodyPart = part;

        var tail = Particles("TailEmitter", go.transform);
        worm.Emitter = Kit.Add<WormTailEmitter>(tail.gameObject);
        worm.Emitter.DrawSkidmarks = true;
        return go;
    }

    static GameObject UndergroundWormPrefab()
    {
        var go = Kit.Prefab("UndergroundWorm");
        Kit.Add<Rigidbody>(go).isKinematic = true;
        var worm = Kit.Add<UndergroundWorm>(go);
        worm.ObstacleMask = 1 << ObstacleLayer;
        worm.LocationAngleOffset = new Vector2(20, 60);
        worm.AttackDist = 12;
        worm.WormRoot = Kit.Obj("WormRoot", go.transform);
        Kit.Add<Rigidbody>(worm.WormRoot).isKinematic = true;
        Kit.Add<SphereCollider>(worm.WormRoot).radius = 2;
        AddHurter(worm.WormRoot);
        Kit.Obj("Body", worm.WormRoot.transform);
        Kit.Add<WormTailEmitter>(Particles("TailEmitter", worm.WormRoot.transform).gameObject);
        worm.ShadowRoot = Kit.Obj("ShadowRoot", go.transform);
        return go;
    }
}
