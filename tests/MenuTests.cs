/*
 * Checks the Splash and MenuPrincipal scenes. It covers localized notices, first-start defaults in
 * PlayerPrefs and data.json, where the main song resumes, and timed fades between screens while
 * input is locked. It also covers sound toggling and fades, and the gameplay menu's table and slot
 * selection. OpenGameplayMenu presses Play after a first run and waits 1.6 s, past the 1.5 s
 * transition, so tests start on an unlocked gameplay menu.
 */
using System;
using System.IO;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class MenuTests : Game
{
    const string Tabs = "Canvas/MenuGameplay/Botones/Botones/";
    const string Table = "Canvas/MenuGameplay/TablaMask/Tabla";

    static void OpenGameplayMenu()
    {
        FirstRun();
        Do("down Canvas/PantallaPrincipal/Play");
        Wait(1.6);
    }

    [Fact]
    public void SplashShowsTheNoticesInTheSystemLanguageThenLoadsTheMenu()
    {
        // Overrides the English LANG set by the Game constructor so the notices come out in
        // Spanish.
        Environment.SetEnvironmentVariable("LANG", "es_ES.UTF-8");
        Scene("Splash");
        Assert.Equal("Mejor con audífonos", Text("Canvas/Splash01/T01"));
        Assert.Equal("Mejor en un espacio abierto", Text("Canvas/Splash02/T03"));
        Assert.Equal(1, PlayerPrefs.GetInt("Init"));
        Assert.False(Shown("Canvas/Splash02"));
        // Splash01 gives way to Splash02 within 4.3 s, with Fadeout then Fadein on Pantalla. 3.2 s
        // later MenuPrincipal is loaded.
        Wait(4.3);
        Assert.False(Shown("Canvas/Splash01"));
        Assert.True(Shown("Canvas/Splash02"));
        Assert.Equal(new[] { "Fadeout", "Fadein" }, Triggers("Canvas/Pantalla"));
        Wait(3.2);
        Assert.Equal("MenuPrincipal", Engine.SceneName);
    }

    [Fact]
    public void FirstMenuStartWritesTheDefaultsAndTheDataAndPlaysTheSongFromTheStart()
    {
        // Sets Init as Splash leaves it; the first menu start must delete it.
        PlayerPrefs.SetInt("Init", 1);
        FirstRun();
        Assert.Equal(10, PlayerPrefs.GetInt("Vidas"));
        Assert.Equal(1, PlayerPrefs.GetInt("Volumen"));
        Assert.Equal(2, PlayerPrefs.GetInt("Lanzable2"));
        Assert.Equal(0, PlayerPrefs.GetInt("Hechizo1"));
        // The prefs are written to a "prefs" file inside the test's own data folder.
        Assert.True(File.Exists(Path.Combine(dir, "prefs")));
        var d = Data;
        Assert.Equal("Fuerte II", (string)d["Armas"][4]["nombre"]);
        Assert.Equal(150, (int)d["Armas"][3]["costo"]);
        Assert.Equal("Mina", (string)d["Lanzables"][2]["nombre"]);
        Assert.Equal("Congelador", (string)d["Hechizos"][2]["nombre"]);
        Assert.Equal("v1.0", Text("Canvas/PantallaPrincipal/Version"));
        Assert.Equal("playing", Get<ParticleSystem>("Canvas/PS1").state);
        Assert.True(Get<AudioSource>("FXManager/Clip0").isPlaying);
        // A song time under 0.1 s shows that a first start plays from the beginning and does not
        // resume.
        Assert.True(Get<AudioSource>("FXManager/Clip0").time < 0.1f);
        Assert.False(PlayerPrefs.HasKey("Init"));
        Assert.False(Shown("Canvas/MenuGameplay"));
    }

    [Fact]
    public void ALaterStartKeepsThePrefsResumesTheSongAndMgOpensTheGameplayMenu()
    {
        FirstRun();
        PlayerPrefs.SetInt("Xp", 300);
        PlayerPrefs.SetFloat("MAINSONG", 12.5f);
        PlayerPrefs.SetInt("MG", 1);
        // On a second load Xp 300 survives, Clip0 resumes from the saved MAINSONG time of 12.5 s,
        // and the MG flag opens the gameplay menu directly and is then deleted.
        Scene("MenuPrincipal");
        Assert.Equal(300, PlayerPrefs.GetInt("Xp"));
        Assert.InRange(Get<AudioSource>("FXManager/Clip0").time, 12.5f, 12.6f);
        Assert.True(Shown("Canvas/MenuGameplay"));
        Assert.False(Shown("Canvas/PantallaPrincipal"));
        Assert.False(PlayerPrefs.HasKey("MG"));
    }

    [Fact]
    public void MenuButtonsFadeThenSwitchScreensThenUnlock()
    {
        FirstRun();
        var info = Get<InfoManager>("InfoManager");
        // Play locks input and plays Clip3. FadeAnim fires by 0.5 s, the gameplay menu appears by
        // 1 s while still locked, and input unlocks by 1.5 s.
        Do("down Canvas/PantallaPrincipal/Play");
        Assert.True(info.pantallaBloqueada);
        Assert.True(Get<AudioSource>("FXManager/Clip3").isPlaying);
        Wait(0.5);
        Assert.Contains("FadeAnim", Triggers("Canvas/Pantalla"));
        Assert.False(Shown("Canvas/MenuGameplay"));
        Wait(0.5);
        Assert.True(Shown("Canvas/MenuGameplay"));
        Assert.True(info.pantallaBloqueada);
        Wait(0.5);
        Assert.False(info.pantallaBloqueada);
        Do("down Canvas/MenuGameplay/Back");
        Wait(1.6);
        Assert.True(Shown("Canvas/PantallaPrincipal"));
        Do("down Canvas/PantallaPrincipal/Store");
        Wait(1);
        Assert.Equal("Store", Engine.SceneName);
    }

    [Fact]
    public void GameplayMenuPlayWantsAFullLoadoutAndPlay2SavesItAndLoadsGameplay()
    {
        OpenGameplayMenu();
        // After the first selection, Play(MenuGameplay) does not lock the screen or change the
        // scene. After selecting 3, Play2 saves Arma1 as 3, grays itself and loads Gameplay
        // between 1.9 and 2.1 s later.
        Do("call InfoManager2 selectItemArma 1", "down Canvas/MenuGameplay/Play(MenuGameplay)");
        Assert.False(Get<InfoManager>("InfoManager").pantallaBloqueada);
        Wait(1.1);
        Assert.Equal("MenuPrincipal", Engine.SceneName);
        Do("call InfoManager2 selectItemArma 3", "down Canvas/MenuGameplay/Play2");
        Assert.Equal(3, PlayerPrefs.GetInt("Arma1"));
        Assert.Equal(Color.gray, Get<Image>("Canvas/MenuGameplay/Play2").color);
        Wait(1.9);
        Assert.Equal("MenuPrincipal", Engine.SceneName);
        Wait(0.2);
        Assert.Equal("Gameplay", Engine.SceneName);
    }

    [Fact]
    public void EscapeQuitsOnlyFromTheUnlockedMainScreen()
    {
        FirstRun();
        // Escape does nothing while locked right after Play, or on the gameplay menu. It requests
        // quit only back on the main screen once Back's 1.6 s transition has passed.
        Do("down Canvas/PantallaPrincipal/Play", "key Escape");
        Assert.False(Engine.QuitRequested);
        Wait(1.6);
        Do("key Escape");
        Assert.False(Engine.QuitRequested);
        Do("down Canvas/MenuGameplay/Back");
        Wait(1.6);
        Do("key Escape");
        Assert.True(Engine.QuitRequested);
    }

    [Fact]
    public void SoundToggleGraysTheIconAndSetsEverySourceToTheVolume()
    {
        FirstRun();
        var icon = Get<Image>("Canvas/PantallaPrincipal/Sonido");
        Assert.Equal(Color.white, icon.color);
        // Each press flips Volumen between 1 and 0, grays or whitens the icon, and sets every
        // FXManager source to that volume.
        Do("down Canvas/PantallaPrincipal/Sonido");
        Assert.Equal(Color.gray, icon.color);
        Assert.Equal(0, PlayerPrefs.GetInt("Volumen"));
        Assert.All(Get<FXManager>("FXManager").audioSources, s => Assert.Equal(0f, s.volume));
        Do("down Canvas/PantallaPrincipal/Sonido");
        Assert.Equal(Color.white, icon.color);
        Assert.All(Get<FXManager>("FXManager").audioSources, s => Assert.Equal(1f, s.volume));
    }

    [Fact]
    public void FadesRiseFromSilenceToTheVolumeAskedAndStopTheClipEvenWhenMuted()
    {
        FirstRun();
        var fx = Get<FXManager>("FXManager");
        AudioSource song = fx.audioSources[0];
        // playClip(0, 1) fades in from 0 over about 1 s: near 0.5 at 0.55 s and 1 by 1.15 s. The
        // third argument sets a lower target, here 0.5.
        fx.playClip(0, 1);
        Assert.Equal(0f, song.volume);
        Wait(0.55);
        Assert.InRange(song.volume, 0.4f, 0.6f);
        Wait(0.6);
        Assert.Equal(1f, song.volume);
        fx.playClip(0, 1, 0.5f);
        Wait(1.2);
        Assert.Equal(0.5f, song.volume, 3);
        // stopClip fades out and stops the clip within 1.2 s.
        fx.stopClip(0, 1);
        Wait(1.2);
        Assert.False(song.isPlaying);
        // Once changeVolume mutes, a fade-in stays at 0 and stopClip stops the clip with no wait.
        fx.changeVolume();
        fx.playClip(0, 1);
        Wait(1.2);
        Assert.Equal(0f, song.volume);
        fx.stopClip(0, 1);
        Assert.False(song.isPlaying);
    }

    [Fact]
    public void LoadoutMenuFillsTheTableTogglesTabsAndSavesTheSlots()
    {
        OpenGameplayMenu();
        // The table is filled from the saved data: the first score row, weapon, throwable and
        // spell texts.
        Assert.Equal("Excelent", Text(Table + "/Scores/Pos01/Texto/Name"));
        Assert.Equal("---", Text(Table + "/Armas/Scroll/Viewport/Content/A1/T02"));
        Assert.Equal("10", Text(Table + "/Armas/Scroll/Viewport/Content/A3/T02"));
        Assert.Equal("5", Text(Table + "/Lanzables/Scroll/Viewport/Content/A2/T01"));
        Assert.Equal("3", Text(Table + "/Hechizos/Scroll/Viewport/Content/A1/T01"));
        Assert.False(Shown("Canvas/MenuGameplay/Titulo/TEs"));
        // Pressing B02 selects it, clears Faded on B01 and triggers showTable2. Pressing B03 twice
        // deselects it, and the last trigger becomes showTable0.
        Do("down " + Tabs + "B02/B");
        Assert.True(Get<Animator>(Tabs + "B02").GetBool("Selected"));
        Assert.False(Get<Animator>(Tabs + "B01").GetBool("Faded"));
        Assert.Equal("showTable2", Triggers(Table)[^1]);
        Do("down " + Tabs + "B03/B");
        Assert.False(Get<Animator>(Tabs + "B02").GetBool("Selected"));
        Assert.True(Get<Animator>(Tabs + "B03").GetBool("Selected"));
        Do("down " + Tabs + "B03/B");
        Assert.Equal("showTable0", Triggers(Table)[^1]);
        // After picking throwable 2 and spell 2, itemsSeleccionados is false, yet save still
        // writes Lanzable2 as 0 and Hechizo1 as 2.
        Do("call InfoManager2 selectItemLanzable 2", "call InfoManager2 selectItemHechizo 2");
        Assert.False(Get<InfoManager2>("InfoManager2").itemsSeleccionados());
        Get<InfoManager2>("InfoManager2").save();
        Assert.Equal(0, PlayerPrefs.GetInt("Lanzable2"));
        Assert.Equal(2, PlayerPrefs.GetInt("Hechizo1"));
    }

    [Fact]
    public void AThirdWeaponIsIgnoredUntilASlotIsFreed()
    {
        OpenGameplayMenu();
        string a3 = Table + "/Armas/Scroll/Viewport/Content/A3";
        // While both weapon slots are taken, selecting 3 adds no trigger on A3. After
        // selectItemArma 2, selecting 3 fires SecondItem then Select, and save stores it as Arma2
        // beside Arma1 = 1.
        Do("call InfoManager2 selectItemArma 3");
        Assert.Empty(Triggers(a3));
        Do("call InfoManager2 selectItemArma 2", "call InfoManager2 selectItemArma 3");
        Assert.Equal(new[] { "SecondItem", "Select" }, Triggers(a3));
        Get<InfoManager2>("InfoManager2").save();
        Assert.Equal(1, PlayerPrefs.GetInt("Arma1"));
        Assert.Equal(3, PlayerPrefs.GetInt("Arma2"));
    }
}
