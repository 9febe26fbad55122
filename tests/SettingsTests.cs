/*
 * Checks the settings screen, the sound and the two languages by running menu sessions on fresh
 * saves and reading MyGameSettings.xml from the save folder afterwards. FirstStartSettings sets
 * DOTNET_PROCESSOR_COUNT for one run and removes it in finally, so later runs see the machine's
 * own count. SettingsRulesTests skip the menus: a static constructor points Host at the resources
 * and one new save folder, and the tests drive Settings, LanguageManager, MultiLanguageText and
 * MyToggle directly. LanguageManager.Instance is shared, so a test that switches the language sets
 * it back to English.
 */
using System;
using System.IO;
using System.Xml.Linq;
using UnityEngine;
using UnityEngine.UI;
using UnityStub;
using Xunit;

/// <summary>The settings screen, the sound and the two languages.</summary>
public class SettingsTests
{
    private const string Screen = "Canvas/Menu/Screens/SETTINGS_MENU";

    private static XElement SettingsFile(string save)
    {
        // XDocument.Load throws when the file is missing, so a run that never wrote settings fails
        // here.
        return XDocument.Load(Path.Combine(save, "MyGameSettings.xml")).Root;
    }

    /// <summary>A first start on a machine that the device rating scores as it has that many processors, through the settings screen.</summary>
    private static XElement FirstStartSettings(int processors)
    {
        var save = Play.NewSave();
        // Set only for this run; setting it to null in finally removes the variable even when the
        // run throws.
        Environment.SetEnvironmentVariable("DOTNET_PROCESSOR_COUNT", processors.ToString());
        try
        {
            // Escape closes the screen, which writes the settings file read below.
            Play.FromMenu(save, "click MainMenuManager.ToSettings", "frames 30", "key Escape", "frames 30");
        }
        finally
        {
            Environment.SetEnvironmentVariable("DOTNET_PROCESSOR_COUNT", null);
        }
        return SettingsFile(save);
    }

    [Fact]
    public void AFlagSwitchesTheLanguageWhichIsSavedWhenTheScreenCloses()
    {
        var save = Play.NewSave();
        var first = Play.FromMenu(save, "click MainMenuManager.ToSettings", "frames 30", "texts",
            "click Russian:Button.onClick", "texts", "key Escape", "frames 30", "click MainMenuManager.ToSettings", "frames 30", "texts");
        // Split on the settings title: [1] is the first dump, [2] right after the Russian flag,
        // still English, and [3] after the screen is opened again.
        var screens = first.Split(Screen + "/Settings: ");
        Assert.StartsWith("Settings", screens[1]);
        Assert.StartsWith("Settings", screens[2]);
        Assert.StartsWith("Настройки", screens[3]);
        Assert.Equal("Тени", Play.Text(first, Screen + "/Graphics/Shadows/Text"));
        // The closed screen has written the choice to the file.
        Assert.Equal("Russian", SettingsFile(save).Element("UserLanguage").Value);

        // A second start on the same save keeps Russian on the main menu as well.
        var second = Play.FromMenu(save, "texts", "click MainMenuManager.ToSettings", "frames 30", "texts");
        Assert.Equal("Уничтожьте ещё 70 машин, чтобы открыть", Play.Text(second, "Canvas/Menu/Screens/MAIN_MENU/Derbi/Need Kill"));
        Assert.Equal("Настройки", Play.Text(second, Screen + "/Settings"));
    }

    [Fact]
    public void VolumesReachTheMixerAndTheMusicFollowsTheScreens()
    {
        var save = Play.NewSave();
        var output = Play.FromMenu(save, "click MainMenuManager.ToSettings", "frames 30",
            "click SettingsManager.ChangeSoundValue -20", "click SettingsManager.ChangeMusicValue -45", "key Escape", "frames 30",
            "click MainMenuManager.ToCariere", "frames 30", "click \"Start Game Button\":Button.onClick", "frames 90");
        // Both mixers are first set to -80, one line after the other.
        Assert.Contains("[audio] mixer SoundEfx = -80\n[audio] mixer MusicEfx = -80\n", output);
        var menu = output.IndexOf("[audio] play Menu Theme");
        // The menu music starts only after the music mixer has reached 0.
        Assert.True(menu > output.IndexOf("[audio] mixer MusicEfx = 0"));
        Assert.Contains("[audio] mixer SoundEfx = -20\n[audio] mixer MusicEfx = 0\n", output);
        // The changed volumes reach the mixers in the same run.
        Assert.Contains("[audio] mixer SoundEfx = -20\n[audio] mixer MusicEfx = -45\n", output);
        // A click for each screen (the main menu, settings, back, the career cards, the race); the menu music plays on until the race.
        var race = output.IndexOf("[audio] play Race ");
        // Counts Easy Click plays between the menu music and the race music: five, one for each
        // screen.
        Assert.Equal(5, output.Substring(menu, race - menu).Split("[audio] play Easy Click").Length - 1);
        // The menu music starts once, so moving between menu screens does not restart it.
        Assert.Equal(1, output.Split("[audio] play Menu Theme").Length - 1);

        // A start without commands applies the saved volumes.
        var second = Play.FromMenu(save);
        Assert.Contains("[audio] mixer SoundEfx = -20\n[audio] mixer MusicEfx = -45\n", second);
    }

    [Fact]
    public void TabsSlidersAndSwitchesChangeTheSavedSettings()
    {
        var save = Play.NewSave();
        // Mode 1 shows the physics tab, 0 the graphics tab; each MyToggle gets one tap.
        var output = Play.FromMenu(save, "click MainMenuManager.ToSettings", "frames 30", "scene",
            "click SettingsManager.ChangeSettingsMode 1", "scene",
            "click SettingsManager.ChangeDetailView 0.5", "click SettingsManager.ChangeTextureQuality 1",
            "click SettingsManager.ChangeDerbiPlayersValue 5", "click SettingsManager.ChangePhysicsQualityValue 0",
            "click CareerPhysics:MyToggle.OnPointerUp tap", "click SettingsManager.ChangeSettingsMode 0", "click Smoke:MyToggle.OnPointerUp tap",
            "click Tyres:MyToggle.OnPointerUp tap", "click Effects:MyToggle.OnPointerUp tap", "frames 10", "key Escape", "frames 30");
        // scenes[1] is the graphics tab, scenes[2] the physics tab.
        var scenes = output.Split("scene MenuScene, state ");
        Assert.Contains(Screen + "/Graphics/Shadows [", scenes[1]);
        Assert.DoesNotContain(Screen + "/Physics [", scenes[1]);
        Assert.Contains(Screen + "/Physics/Derby Players [", scenes[2]);
        Assert.DoesNotContain(Screen + "/Graphics [", scenes[2]);

        var before = XDocument.Load(Path.Combine(Program.ProjectRoot(), "Resources", "MyGameSettings.xml")).Root;
        var saved = SettingsFile(save);
        Assert.Equal("0.5", saved.Element("DetailView").Value);
        Assert.Equal("1", saved.Element("TextureQuality").Value);
        Assert.Equal("5", saved.Element("DerbiPlayers").Value);
        // Physics quality 0 is saved as Low.
        Assert.Equal("Low", saved.Element("DamagePriority").Value);
        Assert.Equal("true", saved.Element("PhysicsCareerEnabled").Value);
        Assert.Equal("false", saved.Element("Smoke").Value);
        Assert.Equal("true", saved.Element("Tires").Value);
        Assert.Equal("false", saved.Element("Effects").Value);

        // The next start reads them again: the screen shows and saves them unchanged.
        Play.FromMenu(save, "click MainMenuManager.ToSettings", "frames 30", "key Escape", "frames 30");
        var again = SettingsFile(save);
        Assert.Equal("0.5", again.Element("DetailView").Value);
        Assert.Equal("Low", again.Element("DamagePriority").Value);
        Assert.Equal("true", again.Element("Tires").Value);
        Assert.Equal("true", again.Element("PhysicsCareerEnabled").Value);
    }

    [Fact]
    public void FirstRunTakesTheBundledSettingsTunedToTheDevice()
    {
        // A machine with one processor.
        var settings = FirstStartSettings(1);
        Assert.Equal("2", settings.Element("TextureQuality").Value);
        Assert.Equal("Medium", settings.Element("DamagePriority").Value);
        Assert.Equal("false", settings.Element("Shadow").Value);
        Assert.Equal("1", settings.Element("DetailView").Value);
        Assert.Equal("3", settings.Element("DerbiPlayers").Value);
        Assert.Equal("English", settings.Element("UserLanguage").Value);
        // A device rated 8 takes a higher band: more texture detail, damage priority High and shadows.
        var eight = FirstStartSettings(8);
        Assert.Equal("3", eight.Element("TextureQuality").Value);
        Assert.Equal("High", eight.Element("DamagePriority").Value);
        Assert.Equal("true", eight.Element("Shadow").Value);
    }

    [Fact]
    public void TheFlagShowsItsPictureAndATabPlaysItsSound()
    {
        var output = Play.FromMenu(Play.NewSave(), "click MainMenuManager.ToSettings", "frames 30", "scene",
            "click Sound:PlayOneSound.PlaySound", "click Graphics:PlayOneSound.PlaySound");
        Assert.Contains(Screen + "/Flags/English [Transform, Button, Image English, ManualLoadImage]", output);
        Assert.Contains(Screen + "/Flags/Russian [Transform, Button, Image Russian, ManualLoadImage]", output);
        // Each of the two tabs plays Tab Click once.
        Assert.Equal(2, output.Split("[audio] play Tab Click").Length - 1);
    }
}

/// <summary>The rules under the settings: no settings file, the system language, a word missing in a language, a blocked switch.</summary>
public class SettingsRulesTests
{
    /// <summary>
    /// Runs once before the class is first used, so all three tests share these Host paths and one
    /// save folder.
    /// </summary>
    static SettingsRulesTests()
    {
        Host.ResourcesPath = Path.Combine(Program.ProjectRoot(), "Resources");
        Host.PersistentDataPath = Play.NewSave();
    }

    [Fact]
    public void NoSettingsFileTakesTheSystemLanguageOrEnglish()
    {
        // A DeviceRating object must exist before settings are built.
        new GameObject("Rating", typeof(DeviceRating));
        Host.SystemLanguage = SystemLanguage.Russian;
        // Clearing Instance makes the next read build settings anew; the fresh save folder has no
        // settings file, so they come from the system language.
        Settings.Instance = null;
        Assert.Equal(1f, Settings.Instance.DetailView);
        Assert.Equal("Russian", Settings.Instance.UserLanguage);
        Assert.Equal("Russian", LanguageManager.Instance.CurrentLanguage);

        Host.SystemLanguage = SystemLanguage.German;
        Settings.Instance = null;
        // A system language other than Russian falls back to English.
        Assert.Equal("English", Settings.Instance.UserLanguage);
        Assert.Equal("English", LanguageManager.Instance.CurrentLanguage);
    }

    [Fact]
    public void AKeyWithNoWordKeepsTheLabelsText()
    {
        var label = new GameObject("Label", typeof(Text));
        // The label is inactive while the key is set, so activating it below applies the key.
        label.SetActive(false);
        var text = label.AddComponent<MultiLanguageText>();
        LanguageManager.Instance.CurrentLanguage = "Russian";
        text.SpecifiedName = "No Such Word";
        label.GetComponent<Text>().text = "as it was";
        label.SetActive(true);
        // An unknown key leaves the text as it was.
        Assert.Equal("as it was", label.GetComponent<Text>().text);
        text.SpecifiedName = "Sound";
        // SetText applies the new key without reactivating the label.
        text.SetText();
        Assert.Equal("Звук", label.GetComponent<Text>().text);
        // Sets the shared LanguageManager back to English for the other tests.
        LanguageManager.Instance.CurrentLanguage = "English";
    }

    [Fact]
    public void ABlockedSwitchDoesNotFlip()
    {
        var toggle = new GameObject("Toggle").AddComponent<MyToggle>();
        var raised = 0;
        toggle.ChangeChecked += on => raised++;
        toggle.IsBlocked = true;
        // Null event data; the blocked toggle neither flips nor raises ChangeChecked.
        toggle.OnPointerUp(null);
        Assert.False(toggle.isOn);
        Assert.Equal(0, raised);
    }
}
