/*
 * Exercises the main menu, scene 0. It covers the tap that leaves the menu, the back key, the
 * panel animations, and the sound, music, dark mode and language settings saved in PlayerPrefs.
 * Restarts through Play.Start, with prefs preset in the callback, check what a saved choice does
 * at launch.
 */
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class MenuTests
{
    /// <summary>
    /// These are the dark-mode camera background colour and the light text colour.
    /// </summary>
    static readonly Color Dark = new Color32(40, 40, 46, 255), LightText = new Color32(237, 237, 237, 255);

    [Fact]
    public void TapIsIgnoredForAMomentThenZoomsAndLoadsLevelOneForANewPlayer()
    {
        Play.Start(0);
        // A tap on the first frame is ignored, and the scene is still 0 after 0.3 s. A tap at 0.5
        // s shrinks the orthographic camera size below 5 and then loads scene 2, level one.
        Play.Press("Canvas/TapArea");
        Play.Run(0.3f);
        Assert.Equal(0, Play.Scene);
        Play.Run(0.2f);
        Play.Press("Canvas/TapArea");
        Play.Run(0.1f);
        Assert.True(Camera.main.orthographicSize < 5f);
        Play.Until(() => Play.Scene != 0);
        Assert.Equal(2, Play.Scene);
    }

    [Fact]
    public void TapLoadsLevelSelectionOnceLevelTwoIsOpen()
    {
        // With level 1 at 3 stars, the tap goes to level selection instead of to level one.
        Play.Start(0, () => Play.Progress(new byte[] { 3, 0 }, new[] { 9f, 1000000f }));
        Play.Run(0.5f);
        Play.Press("Canvas/TapArea");
        Play.Until(() => Play.Scene != 0);
        Assert.Equal(1, Play.Scene);
    }

    [Fact]
    public void BackKeyClosesAnOpenPanelElseQuits()
    {
        Play.Start(0);
        Play.Press("Canvas/SettingsButton");
        // With a panel open, Escape only closes it. With none open, Escape requests quit, destroys
        // the banner and leaves no interstitial loaded.
        Play.Key(KeyCode.Escape);
        Assert.Equal("SettingsClose", Play.Get<Animation>("Canvas/Settings").playing);
        Assert.False(Application.quitRequested);
        Play.Key(KeyCode.Escape);
        Assert.True(Application.quitRequested);
        Assert.True(LevelPrefs.bannView.destroyed);
        Assert.False(AdManager.interstitial.IsLoaded());
    }

    [Fact]
    public void SoundAndMusicSwitchesAreSavedAndAppliedAtTheNextStart()
    {
        Play.Start(0);
        Play.Press("Canvas/Settings/Sound");
        Play.Press("Canvas/Settings/Music");
        AudioSource[] sources = GameObject.Find("GameSound").GetComponents<AudioSource>();
        // Off is saved as -1: turning sound off disables the first AudioSource on GameSound, and
        // turning music off stops the second.
        Assert.Equal(-1, PlayerPrefs.GetInt("Sound"));
        Assert.Equal(-1, PlayerPrefs.GetInt("Music"));
        Assert.False(sources[0].enabled);
        Assert.False(sources[1].isPlaying);

        // Starting with both saved as off applies them at launch and greys both buttons with
        // colour (100, 100, 100, 180).
        Play.Start(0, () => { PlayerPrefs.SetInt("Sound", -1); PlayerPrefs.SetInt("Music", -1); });
        Play.Run(0.2f);
        Assert.False(Sound.IsOn());
        Assert.False(GameObject.Find("GameSound").GetComponents<AudioSource>()[1].isPlaying);
        Color grey = new Color32(100, 100, 100, 180);
        Assert.Equal(grey, Play.Get<Image>("Canvas/Settings/Sound").color);
        Assert.Equal(grey, Play.Get<Image>("Canvas/Settings/Music").color);
    }

    [Fact]
    public void DarkModeSwitchIsSavedAndRecolours()
    {
        Play.Start(0);
        Play.Press("Canvas/Settings/Dark");
        Play.Run(0.1f);
        // Dark is saved as 1 and applied within 0.1 s.
        Assert.Equal(1, PlayerPrefs.GetInt("Dark"));
        Assert.Equal(Dark, Camera.main.backgroundColor);
        Assert.Equal(LightText, Play.Get<Text>("Canvas/Title").color);
    }

    [Fact]
    public void AStartWithDarkSavedComesUpDarkInEveryScene()
    {
        Play.Start(0, () => PlayerPrefs.SetInt("Dark", 1));
        Play.Run(0.1f);
        Assert.Equal(Dark, Camera.main.backgroundColor);
        Assert.Equal(LightText, Play.Get<Text>("Canvas/Info/InfoText").color);
        // The saved dark mode carries over to later scene loads; in scene 2 the finger mask image
        // is off.
        Play.Load(1);
        Assert.Equal(Dark, Camera.main.backgroundColor);
        Assert.Equal(LightText, Play.Get<Text>("Canvas/Sapan").color);
        Play.Load(2);
        Assert.False(Play.Get<Image>("Canvas/FingerMask").enabled);
    }

    [Fact]
    public void PanelsOpenAndCloseByTheirButtonsOrATap()
    {
        Play.Start(0);
        Play.Run(0.5f);
        Animation settings = Play.Get<Animation>("Canvas/Settings"), info = Play.Get<Animation>("Canvas/Info");
        // The settings button toggles its panel. A tap on TapArea closes the info panel instead of
        // starting a level, and opening info while settings is open closes settings. The six
        // openings and closings send six triggers to Circle, alternating goSmall and goBig, and no
        // scene loads.
        Play.Press("Canvas/SettingsButton");
        Assert.Equal("SettingsOpen", settings.playing);
        Play.Press("Canvas/SettingsButton");
        Assert.Equal("SettingsClose", settings.playing);
        Play.Press("Canvas/InfoButton");
        Assert.Equal("InfoOpen", info.playing);
        Play.Press("Canvas/TapArea");
        Assert.Equal("InfoClose", info.playing);
        Play.Press("Canvas/SettingsButton");
        Play.Press("Canvas/InfoButton");
        Assert.Equal("SettingsClose", settings.playing);
        Play.Run(1f);
        Assert.Equal(0, Play.Scene);
        Assert.Equal(new[] { "goSmall", "goBig", "goSmall", "goBig", "goSmall", "goBig" }, Play.Get<Animator>("Canvas/Circle").triggers);
    }

    [Fact]
    public void ChosenLanguageIsSavedAndEveryLocalizedTextSwitches()
    {
        Play.Start(0);
        Play.Run(0.5f);
        // Setting the dropdown value triggers its change handler; index 2 is saved and switches
        // every localized text to Spanish.
        Play.Get<Dropdown>("Canvas/Settings/Language").value = 2;
        Play.Run(0.1f);
        Assert.Equal(2, PlayerPrefs.GetInt("Language"));
        Assert.Equal("Toca para empezar", Play.Get<Text>("Canvas/TapInfo").text);
        Assert.Equal("Acerca de", Play.Get<Text>("Canvas/Info/InfoText").text);
    }

    /// <summary>
    /// With no Language key saved, the dropdown follows the device language. English maps to index
    /// 1, Catalan falls to index 2, the Spanish texts, and no choice is saved.
    /// </summary>
    [Theory]
    [InlineData(SystemLanguage.English, 1, "Tap to begin")]
    [InlineData(SystemLanguage.Catalan, 2, "Toca para empezar")]
    public void WithNoSavedChoiceTheDeviceLanguageIsUsed(SystemLanguage device, int index, string text)
    {
        Play.Start(0, () => Application.systemLanguage = device);
        Play.Run(0.5f);
        Assert.Equal(index, Play.Get<Dropdown>("Canvas/Settings/Language").value);
        Assert.Equal(text, Play.Get<Text>("Canvas/TapInfo").text);
        Assert.False(PlayerPrefs.HasKey("Language"));
    }
}
