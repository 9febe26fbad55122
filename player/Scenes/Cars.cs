using System;
using System.Collections.Generic;
using System.Linq;
using EVP;
using UnityEngine;

/// <summary>
/// The car prefabs (Resources path = the car's name, one shared list of parts for every car of
/// Resources/Cars.txt) and the wheel prefabs "Wheels/Prefabs/&lt;wheel&gt;". The skin materials
/// "Skins/&lt;car&gt;/&lt;skin&gt;" are blank files under Resources/.
/// </summary>
public static partial class SceneTable
{
    /// <summary>A property, so that the other parts' tables can use it whatever the order of their fields.</summary>
    private static string[] CarNames => new[]
    {
        "Vaz 2106", "Police", "Zil", "Camaro", "Mustang", "A8", "GazMuscle", "UAZ", "Niva", "Rock_Picup", "Hambry", "Kamaz", "Truck", "Bus",
    };

    private static readonly string[] DetailNames = { "Horns", "Spoiler", "Bumper", "Thorns", "Izotop" };

    private static readonly string[] WheelNames = { "Wheel_01", "Wheel_02", "Wheel_03", "Wheel_04", "Wheel_05", "Wheel_06", "Wheel_07" };

    /// <summary>Front/back, left/right: the scripts mirror a wheel whose name has an "R".</summary>
    private static readonly string[] WheelSides = { "FL", "FR", "BL", "BR" };

    public static readonly Dictionary<string, Obj[]> CarPrefabs = CarNames.Select(name => (key: name, objects: Car(name)))
        .Concat(WheelNames.Select(name => (key: "Wheels/Prefabs/" + name, objects: new[] { new Obj(name, typeof(MeshFilter), typeof(MeshRenderer)) })))
        .ToDictionary(entry => entry.key, entry => entry.objects);

    /// <summary>A car: its body with the material named after the car (the skin's slot), "Details" with one child per
    /// detail, the wheel meshes and their wheel colliders, "Triggers", "Lens" and the collider that shrinks with speed.</summary>
    private static Obj[] Car(string name)
    {
        return new[]
        {
            new Obj(name, typeof(Rigidbody), typeof(MeshCollider), typeof(TxRigidBody), typeof(PhotonView), typeof(VehicleController),
                typeof(VehicleDamage), typeof(VehicleStandardInput), typeof(VehicleAudio), typeof(VehicleTireEffects), typeof(VehicleViewConfig),
                typeof(VehicleVisualEffects), typeof(RigidbodyPause), typeof(CarCustomisationManager), typeof(CarDamageManager), typeof(VehicleAI_Input))
                .Tagged("Player")
                .With("CarName", name)
                .With("mass", 1200f)
                .With("WHEELdest", WheelSides.Select(side => "@" + name + "/Wheels/Wheel " + side).ToArray())
                .With("wheel_point", WheelSides.Select(side => "@" + name + "/WheelColliders/" + side).ToArray())
                .With("_destroyCollider", "@" + name + "/ScaleCollider")
                // Set by the scripts themselves (CarDamageManager.Awake adds the CarStatisticManager), not by the prefab.
                .With("Rigidbody", null).With("VehicleController", null).With("CarStatisticManager", null)
                .With("HealthCircle", null).With("LeaderGameObject", null).With("closest", null),
            new Obj(name + "/Body", typeof(MeshFilter), typeof(MeshRenderer))
                .With("materials", (Func<object>)(() => new[] { new Material((Shader)null) { name = name } })),
        }
        .Concat(DetailNames.Select(detail => new Obj(name + "/Details/" + detail, typeof(MeshFilter), typeof(MeshRenderer))))
        .Concat(WheelSides.Select(side => new Obj(name + "/Wheels/Wheel " + side, typeof(MeshFilter), typeof(MeshRenderer))))
        .Concat(WheelSides.Select(side => new Obj(name + "/WheelColliders/" + side, typeof(WheelCollider))))
        .Concat(new[]
        {
            new Obj(name + "/Triggers").Inactive(),
            new Obj(name + "/Lens"),
            // Near the camera a car's lights (under Lens) come on; CarDamageManager removes it from the player's car and from wrecks.
            new Obj(name, typeof(CameraAct)).With("chield", "@" + name + "/Lens"),
            new Obj(name + "/ScaleCollider", typeof(MeshCollider)),
            // A race's: the smoke shown at low health starts off; no collider has been hit yet; the AI drives bots only.
            new Obj(name).With("_smokeEffect", "@" + name + "/Smoke").With("LastColliderObject", null).With("VehicleAI_Input.enabled", false),
            new Obj(name + "/Smoke", typeof(ParticleSystem)).Inactive(),
        })
        .ToArray();
    }
}
