using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.Audio;
using UnityEngine.UI;

/// <summary>
/// The sound and the settings: the persistent "Sound Manager" (music, clicks, the mixer and the device rating that
/// first-run settings are tuned to) from the boot scene on, and MenuScene's settings screen, shown by the screens'
/// animator in the state SETTINGS_MENU, with its tabs, sliders, switches, language flags and labels.
/// </summary>
public static partial class SceneTable
{
    private const string SettingsScreen = "Canvas/Menu/Screens/SETTINGS_MENU";

    /// <summary>The object named "Sound Manager" (GameManager leaves its music source alone); a scene may add it too, a second one is dropped.</summary>
    public static readonly Obj[] SoundManagerObjects =
    {
        new Obj("Sound Manager", typeof(SoundManager), typeof(AudioSource), typeof(DeviceRating))
            .With("_masterMixer", (Func<object>)(() => new AudioMixer { name = "Master" }))
            .With("_menuMusic", "Music/Menu Theme")
            .With("_music", (Func<object>)(() => new[] { "Music/Race 1", "Music/Race 2" }))
            .With("_source", "@Sound Manager")
            .With("AudioFilesManager", (Func<object>)(() => new AudioFilesManagers
            {
                SourceClick = GameObject.Find("Sound Manager/Click").GetComponent<AudioSource>(),
                MoneyClick = Clip("Money Click"),
                EasyClick = Clip("Easy Click"),
                SlowClick = Clip("Slow Click"),
                DeathSound = Clip("Death Sound"),
            })),
        new Obj("Sound Manager/Click", typeof(AudioSource)),
    };

    public static readonly Dictionary<string, Obj[]> SettingsScenes = new Dictionary<string, Obj[]>
    {
        [BootScene] = SoundManagerObjects,
        ["MenuScene"] = new[]
        {
            new Obj(SettingsScreen, typeof(SettingsManager))
                .With("_settingsButtons", At("Tabs/Graphics", "Tabs/Physics", "Tabs/Sound"))
                .With("_settingsModes", At("Graphics", "Physics", "Sound"))
                .With("_detailViewSlider", At("Graphics/Detail View"))
                .With("_textureQualitySlider", At("Graphics/Texture Quality"))
                .With("_shadowToggle", At("Graphics/Shadows"))
                .With("_smokeToggle", At("Graphics/Smoke"))
                .With("_tiresToggle", At("Graphics/Tyres"))
                .With("_effectsToggle", At("Graphics/Effects"))
                .With("_derbiPlayersSlider", At("Physics/Derby Players"))
                .With("_physicsQualitySlider", At("Physics/Physics Quality"))
                .With("_physicsCareerToggle", At("Physics/CareerPhysics"))
                .With("_physicsDerbiToggle", At("Physics/DerbyPhysics"))
                .With("_soundSlider", At("Sound/Sound Volume"))
                .With("_musicSlider", At("Sound/Music Volume"))
                .With("_flags", (Func<object>)(() => new[] { "English", "Russian" }
                    .Select(country => new Flag { Country = country, FlagObject = GameObject.Find(SettingsScreen + "/Flags/" + country) }).ToList()))
                .Inactive(),
            Label("Settings"),
            Label("Language"),
            new Obj(SettingsScreen + "/Flags/English", typeof(Button), typeof(Image), typeof(ManualLoadImage)).With("_imageName", "Language Flags/English"),
            new Obj(SettingsScreen + "/Flags/Russian", typeof(Button), typeof(Image), typeof(ManualLoadImage)).With("_imageName", "Language Flags/Russian"),
        }
        .Concat(new[] { "Graphics", "Physics", "Sound" }.SelectMany(tab => new[]
        {
            new Obj(SettingsScreen + "/Tabs/" + tab, typeof(Button), typeof(AudioSource), typeof(PlayOneSound))
                .With("_clip", (Func<object>)(() => Clip("Tab Click"))),
            new Obj(SettingsScreen + "/Tabs/" + tab + "/Image") { Active = tab == "Graphics" },
            Label("Tabs/" + tab + "/Text", tab),
            new Obj(SettingsScreen + "/" + tab) { Active = tab == "Graphics" },
        }))
        .Concat(new[] { "Graphics/Detail View", "Graphics/Texture Quality", "Physics/Derby Players", "Physics/Physics Quality", "Sound/Sound Volume", "Sound/Music Volume" }
            .SelectMany(slider => new[] { new Obj(SettingsScreen + "/" + slider, typeof(Slider)), Label(slider + "/Text", slider.Split('/')[1]) }))
        .Concat(new[] { "Graphics/Shadows", "Graphics/Smoke", "Graphics/Tyres", "Graphics/Effects", "Physics/CareerPhysics", "Physics/DerbyPhysics" }
            .SelectMany(toggle => new[]
            {
                new Obj(SettingsScreen + "/" + toggle, typeof(MyToggle)).With("IsBlocked", toggle == "Physics/DerbyPhysics"),
                Label(toggle + "/Text", toggle.Split('/')[1]),
            }))
        .ToArray(),
    };

    /// <summary>The "@" path of an object on the settings screen.</summary>
    private static string At(string path)
    {
        return "@" + SettingsScreen + "/" + path;
    }

    private static string[] At(params string[] paths)
    {
        return paths.Select(At).ToArray();
    }

    /// <summary>A text of the settings screen that shows the word of its key (its object's name where none is given).</summary>
    private static Obj Label(string path, string key = "")
    {
        return new Obj(SettingsScreen + "/" + path, typeof(Text), typeof(MultiLanguageText)).With("_specifiedName", key);
    }

    private static AudioClip Clip(string name)
    {
        return new AudioClip { name = name };
    }
}
