/*
 * Sets up a spawned car's role, stats and looks from one of several data sources. Awake uses the
 * game mode and the PhotonView's ownership and instantiation data to choose between network player
 * and network AI, and in offline modes it removes the PhotonView. Start then reads the name, skin,
 * details, wheel, nitro, speed and strength according to ActiveCarType. SetCustomProperties
 * applies these fields to the vehicle controller, damage manager, materials, detail objects and
 * wheels. The RPC overload fills the same fields from remote arguments and runs the same steps.
 */
using ExitGames.Client.Photon;
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class CarCustomisationManager : Photon.MonoBehaviour
{
    [HideInInspector]
    public bool HasWeapon;

    private CarDamageManager _carDamageManager; //shortcut
    private List<string> _detailsName = new List<string>();
    /// <summary>
    /// Wheel objects taken from the damage manager in Awake; ApplyWheel replaces their visuals but
    /// keeps these objects.
    /// </summary>
    private GameObject[] _wheels;
    private string _skinName;
    private string _wheelName;
    private float _nitro;
    private int _speed;
    private int _strength;

    public string CarName;
    public string UserName;
    public string Embleme;

    void Awake()
    {
        _carDamageManager = GetComponent<CarDamageManager>();
        _wheels = _carDamageManager.WHEELdest;
        switch (Scores.Instance.GameMode)
        {
            case GameMode.OnlineDerbi:
            case GameMode.OnlineRace:
            case GameMode.OnlineBomb:
                if (photonView)
                {
                    // A remote view with no instantiation data, or whose first element is true,
                    // counts as a human player; a first element of false marks an AI car. Owned
                    // views keep the ActiveCarType the damage manager already had.
                    if (!photonView.isMine && (photonView.instantiationData == null || (bool)photonView.instantiationData[0]))
                    {
                        _carDamageManager.ActiveCarType = ActiveCarType.NETWORK_PLAYER;//Такого нет в сингл плеер реджиме
                    }
                    else if (photonView.instantiationData != null && !(bool)photonView.instantiationData[0])
                    {
                        _carDamageManager.ActiveCarType = ActiveCarType.NETWORK_AI;
                    }
                }
                break;
            default:
                // Outside the three online modes the PhotonView is removed, so Start must not
                // reach the photonView-based branches.
                Destroy(GetComponent<PhotonView>());
                break;
        }
    }

    void Start()
    {
        // Paired with the removal in OnDestroy.
        RespawnCar.MuteCarCallback += MuteCar;
        SetAudioSourceOnCar();
        switch (_carDamageManager.ActiveCarType)
        {
            case ActiveCarType.LOCAL_AI:
                CarStruct carStruct = Scores.Instance.GetCurrentCar(CarName);
                EVP.VehicleAI_Input input = GetComponent<EVP.VehicleAI_Input>();
                input.enabled = true;
                input.Point = _carDamageManager.poine;
                List<String> skinsNames = carStruct.Skins
                        .Where(skin => skin.Name != null)
                        .Select(skin => skin.Name).ToList();
                // Unnamed skins are filtered out first. Range(int,int) excludes its upper bound,
                // so the index lies in 0..Count-1.
                _skinName = skinsNames[UnityEngine.Random.Range(0, skinsNames.Count)];
                // Each default detail is kept with a one-in-three chance, because Range(0,3)
                // yields 0, 1 or 2.
                _detailsName.AddRange(CarsAndLevelsStruct.Instance.DefaultCar.Details
                    .Where(detail => UnityEngine.Random.Range(0, 3) == 0)
                    .Select(detail => detail.Name));
                _wheelName = CarsAndLevelsStruct.Instance.DefaultCar.Wheels[UnityEngine.Random.Range(0, CarsAndLevelsStruct.Instance.DefaultCar.Wheels.Count)].Name;

                UserName = CarName; 
                // Range(1,7) yields 1 to 6, for example "emblema_3".
                Embleme = "emblema_" + UnityEngine.Random.Range(1, 7);

                _nitro = carStruct.NitroTime;
                _speed = carStruct.Speed;
                _strength = carStruct.Strength;

                name = "AI " + UnityEngine.Random.Range(0, 99999999);
                break;
            case ActiveCarType.NETWORK_AI:
                EVP.VehicleAI_Input aIinput = GetComponent<EVP.VehicleAI_Input>();
                aIinput.enabled = true;
                aIinput.Point = _carDamageManager.poine;
                // Index 0 is the AI flag read in Awake. Indices 1 to 9 hold car name, emblem, user
                // name, skin, semicolon-joined details, wheel, nitro (stored as int), speed and
                // strength.
                object[] properties = photonView.instantiationData;
                CarName = (String)properties[1];
                Embleme = (String)properties[2];
                UserName = (String)properties[3];
                _skinName = (String)properties[4];
                _detailsName = ((String)properties[5])
                    .Split(';').ToList();
                _wheelName = (String)properties[6];
                _nitro = (int)properties[7];
                _speed = (int)properties[8];
                _strength = (int)properties[9];
                InGameMessages.ShowMessage(UserNetworkState.Connected, UserName);
                if (Scores.Instance.GameMode == GameMode.OnlineRace)
                {
                    // In online races the AI input enabled above is switched off again.
                    GetComponent<EVP.VehicleAI_Input>().enabled = false;
                }
                if (photonView.isMine)
                {
                    // The owning client then treats its network AI as a local AI, so OnDestroy
                    // shows no disconnect message for it there.
                    _carDamageManager.ActiveCarType = ActiveCarType.LOCAL_AI;
                }
                break;
            case ActiveCarType.LOCAL_PLAYER:
                SelfScore selfScore = Scores.Instance.GetCurrentCarScore(CarName);
                // CarName is replaced by the score's TargetName, so skin paths use that name.
                CarName = selfScore.TargetName;
                _skinName = selfScore.ActiveSkin;
                _detailsName = selfScore.ActiveDetails;
                _wheelName = selfScore.ActiveWheel;
                _nitro = selfScore.NitroTime;
                _speed = selfScore.Speed;
                _strength = selfScore.Strength;
                UserName = Scores.Instance.Nickname;
                Embleme = Scores.Instance.Embleme;
                name = "User " + Scores.Instance.UserID;
                break;
            case ActiveCarType.NETWORK_PLAYER:
                // Values come from the owner's player properties by key. The casts require Nitro
                // as float and Speed and Strength as int.
                Hashtable properties2 = photonView.owner.CustomProperties;
                CarName = (string)properties2["CarName"];
                _skinName = (string)properties2["SkinName"];
                _detailsName = ((String)properties2["Details"])
                    .Split(';').ToList();
                _wheelName = (String)properties2["WheelName"];
                _nitro = (float)properties2["Nitro"];
                _speed = (int)properties2["Speed"];
                _strength = (int)properties2["Strength"];
                UserName = (String)properties2["UserName"];
                Embleme = (String)properties2["Embleme"];
                break;
        }
        SetCustomProperties();
    }

    private void SetAudioSourceOnCar()
    {
        AudioSource[] audioSources = GetComponentsInChildren<AudioSource>();
        foreach (AudioSource audioSource in audioSources)
        {
            audioSource.outputAudioMixerGroup = InGamePrefabs.Instance.SoundAudioMixer;
        }
    }

    /// <summary>
    /// Stats are applied first, then visuals, and the car is registered in the enemy table last,
    /// after its damage manager is configured. Speed is divided by 3.2; for example, 160 gives a
    /// maxSpeedForward of 50.
    /// </summary>
    private void SetCustomProperties()
    {
        //Скорость
        GetComponent<EVP.VehicleController>().maxSpeedForward = _speed / 3.2f;
        //Прочность
        GetComponent<CarDamageManager>().MaxHp = _strength;
        //Нитро
        GetComponent<CarDamageManager>().MaxNitroTime = _nitro;
        //Скин
        ApplySkin(_skinName);
        //Колеса
        ApplyWheel(_wheelName);
        //Детали
        ApplyDetail(_detailsName);
        //Add to table enemy
        EnemyTableController.AddEnemyToTable(_carDamageManager);
    }

    /// <summary>
    /// Loads Skins/&lt;CarName&gt;/&lt;skinName&gt; from Resources. It replaces every material slot
    /// named CarName, or CarName with Unity's " (Instance)" suffix, with a fresh copy of that
    /// material.
    /// </summary>
    public void ApplySkin(string skinName)
    {
        //Тело
        Material skinMaterial = Resources.Load<Material>("Skins/" + CarName + "/" + skinName);
        skinMaterial.name = CarName;
        Renderer[] renderers = GetComponentsInChildren<Renderer>();
        foreach (var rendr in renderers)
        {
            // Renderer.materials returns an array, so edits take effect only when it is assigned
            // back below.
            Material[] materialsR = rendr.materials;
            for (int i = 0; i < materialsR.Length; i++)
            {
                if (materialsR[i].name.Equals(CarName) ||
                    materialsR[i].name.Equals(CarName + " (Instance)"))
                {
                    materialsR[i] = new Material(skinMaterial);
                }
            }
            rendr.materials = materialsR;
        }
    }

    /// <summary>
    /// Enables each child of Details only if its name is in the list and disables all others. For
    /// example, a list of ["Horns"] shows only Horns.
    /// </summary>
    public void ApplyDetail(List<string> details)
    {
        Transform detailsTransform = transform.Find("Details");
        foreach (Transform child in detailsTransform)
        {
            child.gameObject.SetActive(details.Contains(child.name));
        }
    }

    public void AddWeapon(string weaponName)
    {
        // Horns are hidden, and their position is still read below to place the weapon 0.1 units
        // lower under Details.
        transform.Find("Details/Horns").gameObject.SetActive(false);
        HasWeapon = true;
        GameObject weaponPrefab = Resources.Load<GameObject>("Weapons/Dust Gun");
        GameObject newWeapon = Instantiate(weaponPrefab, transform.Find("Details"));
        newWeapon.transform.position = transform.Find("Details/Horns").transform.position - new Vector3(0, 0.1f, 0);
    }

    public void RemoveWeapon()
    {
        HasWeapon = false;
        // Horns return only if the car's configured details include them.
        transform.Find("Details/Horns").gameObject.SetActive(_detailsName.Contains("Horns"));
    }

    /// <summary>
    /// A null name leaves the wheels unchanged. Each wheel loses its mesh, renderer and child
    /// objects, then receives the prefab as a new child.
    /// </summary>
    public void ApplyWheel(string wheelName)
    {
        if (wheelName == null) return;
        GameObject wheelPrefab = Resources.Load<GameObject>("Wheels/Prefabs/" + wheelName);
        foreach (GameObject oldWheel in _wheels)
        {
            Destroy(oldWheel.GetComponent<MeshFilter>());
            Destroy(oldWheel.GetComponent<Renderer>());
            // The loop variable shadows the component's transform property; it is each child of
            // the old wheel.
            foreach (Transform transform in oldWheel.transform)
            {
                Destroy(transform.gameObject);
            }
            Transform t = Instantiate(wheelPrefab, oldWheel.transform).transform;
            // Names containing a capital "R" are mirrored on x, giving a scale of (-0.83, 0.83,
            // 0.83); other wheels get 0.83 on every axis.
            t.localScale = new Vector3((oldWheel.name.Contains("R") ? -1 : 1) * 0.83f, 0.83f, 0.83f);
        }
    }

    public void MuteCar(bool mute)
    {
        AudioSource[] audioSources = GetComponentsInChildren<AudioSource>();
        foreach (AudioSource audioSource in audioSources)
        {
            // Passing true disables every child audio source, and passing false re-enables them.
            audioSource.enabled = !mute;
        }
    }

    //network AI
    [PunRPC]
    public void SetCustomProperties(String userName, String embleme, String carName, String skinName, String detailsName, string wheelName, float nitro, int speed, int strength)
    {
        CarName = carName;
        UserName = userName;
        Embleme = embleme;
        _skinName = skinName;
        _detailsName = detailsName.Split(';').ToList();
        _wheelName = wheelName;
        _nitro = nitro;
        _speed = speed;
        _strength = strength;
        SetCustomProperties();
    }

    private void OnDestroy()
    {
        // Only cars still marked NETWORK_AI show the disconnect message, matching the Connected
        // message shown in Start.
        if (_carDamageManager && _carDamageManager.ActiveCarType == ActiveCarType.NETWORK_AI)
        {
            InGameMessages.ShowMessage(UserNetworkState.Disconnected, UserName);
        }
        RespawnCar.MuteCarCallback -= MuteCar;
    }
}

/// <summary>
/// Records an object with its starting position, rotation and damage priority. It is serializable
/// so Unity can store it in inspector fields.
/// </summary>
[Serializable]
public class DamageObject
{
    public GameObject Object;
    public Vector3 StartPosition;
    public Quaternion StartRotation;
    public DamagePriority DamagePriority;
}
