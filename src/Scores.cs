/*
 * Keeps one player's whole profile in a single XML-serializable object: currencies, experience
 * points and level, kill counters, owned cars, levels and box counts. It is reached through the
 * static Instance and saved as an encrypted file. Most numeric and text properties route
 * assignments through SetterForInt or SetterForString, which raise the static change events so
 * listeners can react. Some setters chain into others: Points derives Level, Level grants level-up
 * boxes, and the kill setters feed a ten-kill block that adjusts Rank. Load reads a save from a
 * supplied string, the local file or a bundled default. SaveScore encrypts the XML and writes it
 * back, throttled to once every five seconds.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Security.Cryptography;
using System.Text;
using System.Xml.Serialization;
using UnityEngine;

[XmlRoot("Scores")]
[XmlType("Scores")]
public class Scores
{
    #region Const
    public static int MaxNitroTime = 16;
    public static int MaxStrength = 7500;
    public static int MaxSpeed = 330;
    #endregion

    #region Events
    /// <summary>
    /// Each event starts with an empty delegate, so raising it with no subscribers does not need a
    /// null check.
    /// </summary>
    public static event Action<ValueType, int, int> OnValueChanged = delegate { };
    public static event Action<ValueType, string, string> OnStringChanged = delegate { };
    public static event Action<GameMode, GameMode> GameModeChanged = delegate { };
    #endregion

    #region Privates

    private static Scores _instance;
    /// <summary>
    /// The UTF-8 bytes of this string are the AES key used by Encrypt and Decrypt. Its byte length
    /// must be a valid AES key size, or assigning Key throws.
    /// </summary>
    private static readonly string cryptoKey = "PLACEHOLDER_KEY_24_BYTES";
    private string _nickname;
    [XmlElement("NicknameChangedNumber")]
    public int NicknameChangedNumber;
    private string _country;
    private int _cups;
    private int _rank; // between 0 and 20
    private int _level;
    [XmlElement("MaxLevel")]
    public int MaxLevel;
    [XmlArray("Medals"), XmlArrayItem("Medal")]
    public List<int> Medals;
    /// <summary>
    /// The XML element name differs from the field name, and existing save files are matched by the
    /// element name, so changing it stops older saves from filling this list.
    /// </summary>
    [XmlElement("NewSubscriptions")]
    public List<Subscription> Subscriptions = new List<Subscription>();
    [XmlElement("Leaders")]
    public List<Subscription> Leaders = new List<Subscription>();
    [XmlArray("KillsAwards"), XmlArrayItem("Kill")]
    public List<int> KillsAwards = new List<int>();
    private int _gold;
    private int _points;
    private int _time;
    private int _money;

    private int _distance;
    private int _destroyed;
    private int _repaired;
    private int _flying;
    private int _gamesPlayed;
    private string _currentCar;
    [XmlElement("TestDriveCar")]
    public string TestDriveCar;
    [XmlArray("Cars"), XmlArrayItem("Car")]
    public List<SelfScore> Cars = new List<SelfScore>();
    [XmlArray("Levels"), XmlArrayItem("Level")]
    public List<SelfScore> Levels = new List<SelfScore>();
    private GameMode _gameMode;
    [XmlArray("BuyedLevels"), XmlArrayItem("Level")]
    public List<string> BuyedLevels = new List<string>();
    [XmlIgnore]
    public string LastLoadedScene;
    private string _embleme;
    [XmlElement("ShowedOnlineMessage")]
    public int ShowedOnlineMessage;
    private string _userId;
    [XmlElement("LastSaveDateTime")]
    public DateTime LastSaveDate;
    [XmlIgnore]
    public bool LoadFromDefault;
    private int _enemyDestroyed;
    private int _selfDestroyed;
    [XmlElement("TotalDestroyed")]
    public int TotalDestroyed;
    [XmlElement("EnemyDestroyedInBlock")]
    public int EnemyDestroyedInBlock;
    [XmlElement("SelfDestroyedInBlock")]
    public int SelfDestroyedInBlock;
    private int _totalDestroyedInBlock;
    [XmlElement("IsTester")]
    public bool IsTester;
    [XmlElement("DisableAds")]
    public bool DisableAds;
    [XmlElement("AvailablesSimpleBoxes")]
    public int AvailablesSimpleBoxes;
    [XmlElement("AvailablesGoldBoxes")]
    public int AvailablesGoldBoxes;
    [XmlElement("AvailablesPlatinumBoxes")]
    public int AvailablesPlatinumBoxes;
    #endregion

    #region Methods

    #region Construstor
    /// <summary>
    /// Achievements has a private setter, so it is created here; XmlSerializer then fills the list
    /// through its getter when loading.
    /// </summary>
    public Scores() { Achievements = new List<string>(); }

    /// <summary>
    /// Assigning the instance also logs whether the car and level catalogue is still null and asks
    /// LoadSaveManager to request a nickname.
    /// </summary>
    public static Scores Instance
    {
        get { return _instance; }
        set
        {
            _instance = value;
            Debug.Log(CarsAndLevelsStruct.Instance == null);
            LoadSaveManager.RequestNickname();
        }
    }

    /// <summary>
    /// Assignments go through SetterForString, which always stores the new value but raises
    /// OnStringChanged (NICKNAME, old, new) only when the text actually differs.
    /// </summary>
    [XmlElement("Nickname")]
    public string Nickname
    {
        get { return _nickname; }
        set
        {
            SetterForString(_nickname, value, out _nickname, ValueType.NICKNAME);
        }
    }

    [XmlElement("Country")]
    public string Country
    {
        get { return _country; }
        set
        {
            SetterForString(_country, value, out _country, ValueType.COUNTRY);
        }
    }

    [XmlElement("Cups")]
    public int Cups
    {
        get { return _cups; }
        set
        {
            SetterForInt(_cups, value, out _cups, ValueType.CUPS);
        }
    }

    [XmlElement("UserRank")]
    public int Rank
    {
        // Only reads are clamped; the setter stores the raw value. With _rank at 20, Rank += 1
        // stores 21 while the getter still returns 20.
        get { return Mathf.Clamp(_rank, 0, 20); }
        set
        {
            SetterForInt(_rank, value, out _rank, ValueType.RANK);
        }
    }

    [XmlElement("UserLevel")]
    public int Level
    {
        // Reads are clamped to 0..30, which matches the 30 entries of LevelAwards.
        get { return Mathf.Clamp(_level, 0, 30); }
        set
        {
            // The raw level is stored without raising an event; only a new maximum raises LEVEL
            // below.
            _level = value;
            // Boxes are granted only when the level passes the highest level ever reached, so
            // falling back and climbing again does not pay twice. When several levels are crossed
            // in one assignment, only the award for the final level is added.
            if (_level > MaxLevel)
            {
                // Level N reads entry N-1. For example, reaching level 5 adds 2 simple boxes and
                // reaching level 11 adds 1 gold box.
                switch (LevelAwards[value - 1].BoxType)
                {
                    case "simple":
                        AvailablesSimpleBoxes += LevelAwards[value - 1].BoxNumbers;
                        break;
                    case "gold":
                        AvailablesGoldBoxes += LevelAwards[value - 1].BoxNumbers;
                        break;
                    case "platinum":
                        AvailablesPlatinumBoxes += LevelAwards[value - 1].BoxNumbers;
                        break;
                }
                // MaxLevel is updated here, and OnValueChanged fires with type LEVEL carrying the
                // old and new maximum.
                SetterForInt(MaxLevel, value, out MaxLevel, ValueType.LEVEL);
            }
        }
    }
    #endregion

    #region General properties
    [XmlElement("Gold")]
    public int Gold
    {
        get { return _gold; }
        set
        {
            // The value is clamped before the event, so Gold = -5 stores 0 and reports 0 as the
            // new value.
            SetterForInt(_gold, Mathf.Clamp(value, 0, 9999999), out _gold, ValueType.GOLD);
        }
    }

    [XmlElement("Points")]
    public int Points
    {
        get { return Mathf.Clamp(_points, 0, 9999999); }
        set
        {
            // An unchanged value returns early, so Level and its box awards are not re-evaluated
            // for it.
            if (value == _points)
                return;
            // The level becomes the count of thresholds in LevelSums strictly below the points.
            // For example, with 250 points, 100 and 210 are below it but 331 is not, so the level
            // is 2. Exactly 100 points gives level 0.
            int i = 0;
            for (int j = 0; j < LevelSums.Count; j++)
            {
                if (LevelSums[j] < value)
                    i = j + 1;
            }
            // Level is set before _points is stored, so LEVEL change events fire ahead of the
            // POINTS event.
            Level = i;
            SetterForInt(_points, value, out _points, ValueType.POINTS);
        }
    }

    [XmlElement("Time")]
    public int Time
    {
        get { return _time; }
        set
        {
            SetterForInt(_time, value, out _time, ValueType.TIME);
        }
    }

    [XmlElement("Money")]
    public int Money
    {
        get { return _money; }
        set
        {
            // Clamped to 0..99999999 before storing. For example, Money at 100 plus -500 stores 0.
            SetterForInt(_money, Mathf.Clamp(value, 0, 99999999), out _money, ValueType.MONEY);
        }
    }
    #endregion

    [XmlElement("Distance")]
    public int Distance
    {
        get { return _distance; }
        set
        {
            SetterForInt(_distance, value, out _distance, ValueType.DISTANCE);
        }
    }

    [XmlElement("Destroyed")]
    public int Destroyed
    {
        get { return _destroyed; }
        set
        {
            SetterForInt(_destroyed, value, out _destroyed, ValueType.DESTROYED);
        }
    }

    [XmlElement("Repaired")]
    public int Repaired
    {
        get { return _repaired; }
        set
        {
            SetterForInt(_repaired, value, out _repaired, ValueType.REPAIRED);
        }
    }

    [XmlElement("Flying")]
    public int Flying
    {
        get { return _flying; }
        set
        {
            SetterForInt(_flying, value, out _flying, ValueType.FLYING);
        }
    }

    [XmlElement("GamesPlayed")]
    public int GamesPlayed
    {
        get { return _gamesPlayed; }
        set
        {
            SetterForInt(_gamesPlayed, value, out _gamesPlayed, ValueType.PLAYED);
        }
    }

    #region General records
    [XmlArray("Achievements"), XmlArrayItem("Achievement")]
    public List<string> Achievements { get; private set; }

    [XmlElement("MaxDistance")]
    public int MaxDistance { get; set; }

    [XmlElement("MaxFlyingTime")]
    public int MaxFlyingTime { get; set; }

    [XmlElement("MaxAddedMoney")]
    public int MaxAddedMoney { get; set; }

    [XmlElement("MaxMoney")]
    public int MaxMoney { get; set; }

    [XmlElement("MaxDestroyed")]
    public int MaxDestroyed { get; set; }

    [XmlElement("MaxRepaired")]
    public int MaxRepaired { get; set; }

    [XmlElement("MaxTime")]
    public int MaxTime { get; set; }
    #endregion

    [XmlElement("CurrentCar")]
    public string CurrentCar
    {
        // When no car has been set, or it is empty, the getter returns a fixed default car name,
        // so car lookups by CurrentCar always have a name to match.
        get { return string.IsNullOrEmpty(_currentCar) ? "Camaro" : _currentCar; }
        set { _currentCar = value; }
    }

    [XmlElement("GameMode")]
    public GameMode GameMode
    {
        get { return _gameMode; }
        set
        {
            // GameModeChanged is raised with the old and new mode before the field changes, so
            // handlers that read GameMode during the event still see the old mode.
            if (value == _gameMode)
                return;
            GameModeChanged(_gameMode, value);
            _gameMode = value;
        }
    }

    [XmlElement("CurrentMap")]
    public string CurrentMap { get; set; }

    [XmlElement("Embleme")]
    public string Embleme
    {
        get { return _embleme; }
        set
        {
            SetterForString(_embleme, value, out _embleme, ValueType.EMBLEME);
        }
    }

    [XmlElement("TotalMoneyEarned")]
    public int TotalMoney { get; set; }
    [XmlElement("UserID")]
    public string UserID
    {
        get
        {
            // The first read with no stored ID creates a random number ID from 1 up to 999999998
            // and stores it through the setter. Later reads, and saves, keep that same ID.
            if (string.IsNullOrEmpty(_userId))
            {
                UserID = UnityEngine.Random.Range(1, 999999999).ToString();
            }
            return _userId;
        }
        set { _userId = value; }
    }

    [XmlElement("TutorialPassed")]
    public bool TutorialPassed { get; set; }

    #region Boxes
    [XmlArray("Boxes"), XmlArrayItem("Box")]
    public List<BoxScore> Boxes { get; set; }
    #endregion

    #region User Settings
    /// <summary>
    /// This property has no Xml attribute, but XmlSerializer still writes public properties, under
    /// the property's own name.
    /// </summary>
    public string UserLanguage { get; set; }
    #endregion

    #region Tournament
    [XmlIgnore]
    public int EnemyDestroyed
    {
        get { return _enemyDestroyed; }
        // Any assignment counts as exactly one kill for the block counters below, whatever the
        // size of the change. Loading uses SavedEnemyDestroyed instead.
        set
        {
            _enemyDestroyed = value;
            // Because this is an else-if, one assignment grants at most one award. The 200-kill
            // branch is only reached once the 100-kill award is already in KillsAwards (or the
            // count is still below 100).
            if (_enemyDestroyed >= 100 && !KillsAwards.Contains(100))
            {
                // The first award adds a seven-day subscription that starts now. The milestone is
                // recorded in KillsAwards so it is never granted again.
                Subscriptions.Add(new Subscription { Buyed = true, EndDate = DateTime.Now.AddDays(7), LastAwardDate = DateTime.Now, Name = "Surprise", StartDate = DateTime.Now });
                KillsAwards.Add(100);
            }
            else if (_enemyDestroyed >= 200 && !KillsAwards.Contains(200))
            {
                // The second award marks the named car as bought. SetCurrentCarScore stores that
                // car's entry and attempts a save.
                var score = GetCurrentCarScore("Hambry");
                score.Buyed = true;
                SetCurrentCarScore(score);
                KillsAwards.Add(200);
            }
            // EnemyDestroyedInBlock is incremented before TotalDestroyedInBlock, so when the block
            // closes at 10 its ratio already includes this kill.
            EnemyDestroyedInBlock++;
            TotalDestroyedInBlock++;
            TotalDestroyed++;
        }
    }

    [XmlIgnore]
    public int SelfDestroyed
    {
        get { return _selfDestroyed; }
        set
        {
            // Like EnemyDestroyed, each assignment counts as one event: one more self-destruction
            // in the block and one more in the totals.
            _selfDestroyed = value;
            SelfDestroyedInBlock++;
            TotalDestroyedInBlock++;
            TotalDestroyed++;
        }
    }

    /// <summary>
    /// The kill counts as the save holds them: loading restores them without counting a kill there.
    /// </summary>
    [XmlElement("EnemyDestroyed")]
    public int SavedEnemyDestroyed { get { return _enemyDestroyed; } set { _enemyDestroyed = value; } }
    [XmlElement("SelfDestroyed")]
    public int SavedSelfDestroyed { get { return _selfDestroyed; } set { _selfDestroyed = value; } }

    [XmlElement("TotalDestroyedInBlock")]
    public int TotalDestroyedInBlock
    {
        get { return _totalDestroyedInBlock; }
        // Every tenth event in a block adjusts Rank and starts a new block.
        set
        {
            _totalDestroyedInBlock = value;
            if (_totalDestroyedInBlock == 10)
            {
                // For example, 8 enemy kills out of 10 gives 0.8, so Rank goes up by 1. 2 out of
                // 10 gives 0.2, so Rank goes down by 1. Ratios from 0.3 to 0.7 leave Rank
                // unchanged.
                if ((float)EnemyDestroyedInBlock / _totalDestroyedInBlock > 0.7f)
                    Rank += 1;
                else if ((float)EnemyDestroyedInBlock / _totalDestroyedInBlock < 0.3f)
                    Rank -= 1;
                EnemyDestroyedInBlock = 0;
                SelfDestroyedInBlock = 0;
                // The backing field is reset directly; going through the setter again would re-run
                // this check.
                _totalDestroyedInBlock = 0;
            }
        }
    }
    #endregion

    #region Level awards
    /// <summary>
    /// Indexed by level minus one in the Level setter. The box type strings must match the cases
    /// handled there, or the award is silently skipped.
    /// </summary>
    [XmlIgnore]
    public static List<LevelBoxAward> LevelAwards = new List<LevelBoxAward>() {
        new LevelBoxAward { BoxNumbers = 1, BoxType = "simple" },
        new LevelBoxAward { BoxNumbers = 1, BoxType = "simple" },
        new LevelBoxAward { BoxNumbers = 1, BoxType = "simple" },
        new LevelBoxAward { BoxNumbers = 1, BoxType = "simple" },
        new LevelBoxAward { BoxNumbers = 2, BoxType = "simple" },
        new LevelBoxAward { BoxNumbers = 1, BoxType = "simple" },
        new LevelBoxAward { BoxNumbers = 1, BoxType = "simple" },
        new LevelBoxAward { BoxNumbers = 1, BoxType = "simple" },
        new LevelBoxAward { BoxNumbers = 1, BoxType = "simple" },
        new LevelBoxAward { BoxNumbers = 3, BoxType = "simple" },
        new LevelBoxAward { BoxNumbers = 1, BoxType = "gold" },
        new LevelBoxAward { BoxNumbers = 1, BoxType = "gold" },
        new LevelBoxAward { BoxNumbers = 1, BoxType = "gold" },
        new LevelBoxAward { BoxNumbers = 1, BoxType = "gold" },
        new LevelBoxAward { BoxNumbers = 2, BoxType = "gold" },
        new LevelBoxAward { BoxNumbers = 1, BoxType = "gold" },
        new LevelBoxAward { BoxNumbers = 1, BoxType = "gold" },
        new LevelBoxAward { BoxNumbers = 1, BoxType = "gold" },
        new LevelBoxAward { BoxNumbers = 1, BoxType = "gold" },
        new LevelBoxAward { BoxNumbers = 3, BoxType = "gold" },
        new LevelBoxAward { BoxNumbers = 1, BoxType = "platinum" },
        new LevelBoxAward { BoxNumbers = 1, BoxType = "platinum" },
        new LevelBoxAward { BoxNumbers = 1, BoxType = "platinum" },
        new LevelBoxAward { BoxNumbers = 1, BoxType = "platinum" },
        new LevelBoxAward { BoxNumbers = 2, BoxType = "platinum" },
        new LevelBoxAward { BoxNumbers = 1, BoxType = "platinum" },
        new LevelBoxAward { BoxNumbers = 1, BoxType = "platinum" },
        new LevelBoxAward { BoxNumbers = 1, BoxType = "platinum" },
        new LevelBoxAward { BoxNumbers = 1, BoxType = "platinum" },
        new LevelBoxAward { BoxNumbers = 3, BoxType = "platinum" }
    };

    /// <summary>
    /// Per-level point costs, each roughly 10% above the one before.
    /// </summary>
    [XmlIgnore]
    public static List<int> LevelValues = new List<int>()
    {
        100,110,121,133,146,161,177,194,214,235,
        259,285,313,345,379,417,459,505,555,611,
        672,740,814,895,984,1083,1191,1311,1442,1586,1745
    };
    /// <summary>
    /// Running totals of LevelValues: 100, then 100+110=210, then 210+121=331, and so on. The
    /// Points setter compares against these values.
    /// </summary>
    [XmlIgnore]
    public static List<int> LevelSums = new List<int>()
    {
        100,210,331,464,610,771,948,1142,1356,1591,
        1850,2135,2448,2793,3172,3589,4048,4553,5108,5719,
        6391,7131,7945,8840,9824,10907,12098,13409,14851,16437
    };

    #endregion

    #region Save/Load

    private static string fileName = "MyGameScores";
    /// <summary>
    /// Built once when the class initializes, from Unity's persistent data folder.
    /// </summary>
    private static string path = Application.persistentDataPath + "/" + fileName + ".xml";

    /// <summary>
    /// Sources are tried in a fixed order: the encrypted string passed in, then the local save
    /// file, then the bundled default resource. Any exception is logged and turns into a null
    /// return, so callers must handle null.
    /// </summary>
    public static Scores Load(string myScores = "")
    {
        try
        {
            if (!Directory.Exists(Application.persistentDataPath))
            {
                Directory.CreateDirectory(Application.persistentDataPath);
            }
            Debug.Log("Load Scores " + path);
            var serializer = new XmlSerializer(typeof(Scores));
            // A non-empty argument is Base64 text in the form that Encrypt produces, such as the
            // buffer SaveScore hands to LoadSaveManager.
            if (myScores != string.Empty)
            {
                Debug.Log("Load from string");
                using (var sr = new StringReader(myScores))
                {
                    return serializer.Deserialize(new StringReader(Decrypt(sr.ReadToEnd()))) as Scores;
                }
            }
            if (File.Exists(path))
            {
                Debug.Log("Load from files");
                using (var stream = new FileStream(path, FileMode.Open))
                {
                    // The file holds Base64 cipher text written by SaveScore. It is read as UTF-8
                    // and decrypted before the XML is parsed.
                    return serializer.Deserialize(new StringReader(Decrypt(new System.IO.StreamReader(stream, Encoding.UTF8).ReadToEnd()))) as Scores;
                }
            }
            Debug.Log("Load from default");
            // The default profile resource name is the file name with a fixed suffix. It is stored
            // encrypted, like a save.
            var text = Resources.Load<TextAsset>(fileName + "Default").text;
            using (var sr = new StringReader(text))
            {
                var scores = serializer.Deserialize(new StringReader(Decrypt(sr.ReadToEnd()))) as Scores;
                if (scores == null)
                    return null;

                // These assignments go through the property setters, so change events fire even
                // during loading. ResetAllCars and ResetAllLevels need
                // CarsAndLevelsStruct.Instance to be loaded already.
                scores.Money = 6000;
                scores.Gold = 30;
                scores.LoadFromDefault = true;
                scores.IsTester = true;
                scores.ResetAllCars();
                scores.ResetAllLevels();
                return scores;
            }
        }
        catch (Exception ex)
        {
            Debug.LogError("File Settings : Exception loading file: " + ex);
            return null;
        }
    }

    public void SaveScore()
    {
        // Calls made within five seconds of the last save write nothing, so changes made in that
        // window reach disk only through a later call.
        if ((DateTime.Now - LastSaveDate).TotalSeconds < 5)
        {
            return;
        }
        LastSaveDate = DateTime.Now;
        var serializer = new XmlSerializer(typeof(Scores));
        using (var sr = new StringWriter())
        {
            serializer.Serialize(sr, this);

            Byte[] buffer = Encoding.UTF8.GetBytes(Encrypt(sr.ToString()));
            // The Unity object's bool conversion skips the manager when it is missing or
            // destroyed. The local file is written in either case.
            if (LoadSaveManager.Instance)
            {
                LoadSaveManager.Instance.SaveGame(buffer);
            }
            // FileMode.Create truncates any older, longer save before writing.
            using (var stream = new FileStream(path, FileMode.Create))
            {
                stream.Write(buffer, 0, buffer.Length);
            }
        }
    }

    /// <summary>
    /// UTF-8 text is encrypted with AES (ECB mode, PKCS7 padding) under cryptoKey and returned as
    /// Base64. Decrypt reverses these steps exactly.
    /// </summary>
    public static string Encrypt(string toEncrypt)
    {
        byte[] keyArray = Encoding.UTF8.GetBytes(cryptoKey);
        byte[] toEncryptArray = Encoding.UTF8.GetBytes(toEncrypt);
        var rDel = new RijndaelManaged();
        rDel.Key = keyArray;
        rDel.Mode = CipherMode.ECB;
        rDel.Padding = PaddingMode.PKCS7;
        var cTransform = rDel.CreateEncryptor();
        var resultArray = cTransform.TransformFinalBlock(toEncryptArray, 0, toEncryptArray.Length);
        return Convert.ToBase64String(resultArray, 0, resultArray.Length);
    }

    public static string Decrypt(string toDecrypt)
    {
        byte[] keyArray = Encoding.UTF8.GetBytes(cryptoKey);
        // Text that is not valid Base64, or a wrong key, throws here or in TransformFinalBlock.
        // Load catches that and returns null.
        byte[] toEncryptArray = Convert.FromBase64String(toDecrypt);
        var rDel = new RijndaelManaged();
        rDel.Key = keyArray;
        rDel.Mode = CipherMode.ECB;
        rDel.Padding = PaddingMode.PKCS7;
        var cTransform = rDel.CreateDecryptor();
        var resultArray = cTransform.TransformFinalBlock(toEncryptArray, 0, toEncryptArray.Length);
        return Encoding.UTF8.GetString(resultArray);
    }

    #endregion

    #region Boxes

    /// <summary>
    /// Linear search by exact, case-sensitive name. If nothing matches, default(BoxScore) is
    /// returned.
    /// </summary>
    public BoxScore GetBoxScore(string boxName)
    {
        for (int i = 0; i < Boxes.Count; i++)
        {
            if (Boxes[i].Name.Equals(boxName))
            {
                return Boxes[i];
            }
        }
        return default(BoxScore);
    }

    /// <summary>
    /// Replaces every entry whose name matches. If no entry matches, nothing is added.
    /// </summary>
    public void SetBoxScore(BoxScore box)
    {
        for (int i = 0; i < Boxes.Count; i++)
        {
            if (Boxes[i].Name.Equals(box.Name))
            {
                Boxes[i] = box;
            }
        }
    }
    #endregion

    #region Levels

    /// <summary>
    /// An empty sName means the current map. Entries with empty names are skipped.
    /// </summary>
    public SelfScore GetCurrentMapScore(string sName = "")
    {
        foreach (var score in Levels)
        {
            if (!string.IsNullOrEmpty(score.TargetName))
            {
                if (score.TargetName.Equals(sName != string.Empty ? sName : CurrentMap))
                {
                    return score;
                }
            }
        }
        // An unmatched name gets a fresh score that is not added to Levels until
        // SetCurrentMapScore is called with it.
        return new SelfScore() { TargetName = sName != string.Empty ? sName : CurrentMap };
    }

    /// <summary>
    /// Looks in the static catalogue rather than in the player's scores. An unmatched name returns
    /// an empty LevelStruct.
    /// </summary>
    public LevelStruct GetCurrentMap(string sName = "")
    {
        foreach (var score in CarsAndLevelsStruct.Instance.Levels)
        {
            if (!string.IsNullOrEmpty(score.TargetName))
            {
                if (score.TargetName.Equals(sName != string.Empty ? sName : CurrentMap))
                {
                    return score;
                }
            }
        }
        return new LevelStruct();
    }

    /// <summary>
    /// An empty sName means CurrentCar. Unlike the map lookup, entries are not checked for empty
    /// names before Equals is called.
    /// </summary>
    public SelfScore GetCurrentCarScore(string sName = "")
    {
        foreach (var score in Cars)
        {
            if (score.TargetName.Equals(sName != string.Empty ? sName : CurrentCar))
            {
                return score;
            }
        }
        // A car the player has no entry for is built from its catalogue stats. It counts as bought
        // only if its cost is 0, and it stays out of Cars until SetCurrentCarScore stores it.
        var self = new SelfScore();
        CarStruct car = GetCurrentCar(sName);
        self.TargetName = sName != string.Empty ? sName : CurrentCar;
        self.Speed = car.Speed;
        self.NitroTime = car.NitroTime;
        self.Strength = car.Strength;
        self.Buyed = car.Cost == 0;
        self.ActiveSkin = "Default";
        self.ActiveWheel = "Wheel_01";
        self.Skins.Add("Default");
        self.Wheels.Add("Wheel_01");
        return self;
    }

    /// <summary>
    /// Replaces every car entry with catalogue defaults. With buy set to true every car is marked
    /// bought; otherwise only cars with cost 0 are.
    /// </summary>
    public void ResetAllCars(bool buy = false)
    {
        Cars.Clear();
        foreach (var car in CarsAndLevelsStruct.Instance.Cars)
        {
            SelfScore selfScore = new SelfScore()
            {
                TargetName = car.TargetName,
                Speed = car.Speed,
                NitroTime = car.NitroTime,
                Strength = car.Strength,
                ActiveSkin = "Default",
                ActiveWheel = "Wheel_01",
                Buyed = buy || car.Cost == 0
            };
            selfScore.Skins.Add("Default");
            selfScore.Wheels.Add("Wheel_01");
            Cars.Add(selfScore);
        }
    }

    /// <summary>
    /// Discards all level progress and creates one empty score for each level in the catalogue.
    /// </summary>
    public void ResetAllLevels()
    {
        Levels.Clear();
        foreach (var level in CarsAndLevelsStruct.Instance.Levels)
        {
            SelfScore selfScore = new SelfScore() { TargetName = level.TargetName };
            Levels.Add(selfScore);
        }
    }

    /// <summary>
    /// Replaces the entry with a matching name, or appends it if none matches. Either way a save is
    /// attempted, subject to the five-second throttle.
    /// </summary>
    public void SetCurrentCarScore(SelfScore carScore)
    {
        for (int i = 0; i < Cars.Count; i++)
        {
            if (Cars[i].TargetName.Equals(carScore.TargetName))
            {
                Cars[i] = carScore;
                SaveScore();
                return;
            }
        }
        Cars.Add(carScore);
        SaveScore();
    }
    public void SetCurrentMapScore(SelfScore levelScore)
    {
        for (int i = 0; i < Levels.Count; i++)
        {
            // Entries with empty names are skipped here, matching GetCurrentMapScore.
            if (string.IsNullOrEmpty(Levels[i].TargetName))
            {
                continue;
            }
            if (Levels[i].TargetName.Equals(levelScore.TargetName))
            {
                Levels[i] = levelScore;
                SaveScore();
                return;
            }
        }
        Levels.Add(levelScore);
        SaveScore();
    }

    /// <summary>
    /// An unmatched name returns an empty CarStruct, whose stats and cost are default values. A car
    /// missing from the catalogue is therefore treated as free in GetCurrentCarScore.
    /// </summary>
    public CarStruct GetCurrentCar(string sName = "")
    {
        foreach (var score in CarsAndLevelsStruct.Instance.Cars)
        {
            if (score.TargetName.Equals(sName != string.Empty ? sName : CurrentCar))
            {
                return score;
            }
        }
        return new CarStruct();
    }
    #endregion

    #region Helper for events

    /// <summary>
    /// The new value is always stored. OnStringChanged is raised only when it differs from the old
    /// one.
    /// </summary>
    private static void SetterForString(string lastValue, string newValue, out string setNewValue, ValueType type)
    {
        if (lastValue != newValue)
        {
            setNewValue = newValue;
            OnStringChanged(type, lastValue, newValue);
        }
        else setNewValue = newValue;
    }

    /// <summary>
    /// Same rule for ints: the value is always stored, and OnValueChanged carries the type, the old
    /// value and the new value only on a real change.
    /// </summary>
    private static void SetterForInt(int lastValue, int newValue, out int setNewValue, ValueType type)
    {
        if (lastValue != newValue)
        {
            setNewValue = newValue;
            OnValueChanged(type, lastValue, newValue);
        }
        else setNewValue = newValue;
    }

    /// <summary>
    /// Returns the raw backing fields, not the clamped getters, so RANK can exceed 20 here. Types
    /// not listed return 0. Instance must already be set.
    /// </summary>
    public static int GetvalueByType(ValueType valueType)
    {
        switch (valueType)
        {
            case ValueType.MONEY:
                return Instance._money;
            case ValueType.TIME:
                return Instance._time;
            case ValueType.POINTS:
                return Instance._points;
            case ValueType.RANK:
                return Instance._rank;
            case ValueType.LEVEL:
                return Instance._level;
            case ValueType.GOLD:
                return Instance._gold;
            case ValueType.CUPS:
                return Instance._cups;
            case ValueType.DISTANCE:
                return Instance._distance;
            case ValueType.FLYING:
                return Instance._flying;
            case ValueType.DESTROYED:
                return Instance._destroyed;
            case ValueType.REPAIRED:
                return Instance._repaired;
            default:
                return 0;
        }
    }

    /// <summary>
    /// Adds a delta through the matching property, so that property's clamps, level awards and
    /// events apply. LEVEL and unlisted types change nothing but still trigger a save attempt.
    /// </summary>
    public static void SetvalueByType(ValueType valueType, int changeValue)
    {
        switch (valueType)
        {
            case ValueType.MONEY:
                // Only positive deltas count toward TotalMoney, so spending does not reduce
                // lifetime earnings.
                if (changeValue > 0)
                    Instance.TotalMoney += changeValue;
                Instance.Money += changeValue;
                break;
            case ValueType.TIME:
                Instance.Time += changeValue;
                break;
            case ValueType.POINTS:
                Instance.Points += changeValue;
                break;
            case ValueType.RANK:
                Instance.Rank += changeValue;
                break;
            case ValueType.GOLD:
                Instance.Gold += changeValue;
                break;
            case ValueType.CUPS:
                Instance.Cups += changeValue;
                break;
            case ValueType.DISTANCE:
                Instance.Distance += changeValue;
                break;
            case ValueType.FLYING:
                Instance.Flying += changeValue;
                break;
            case ValueType.DESTROYED:
                Instance.Destroyed += changeValue;
                break;
            case ValueType.REPAIRED:
                Instance.Repaired += changeValue;
                break;
        }
        // Every call tries to save, but the five-second throttle in SaveScore can skip the actual
        // write.
        Instance.SaveScore();
    }

    #endregion

    #endregion
}
