/*
 * These tests drive the store scene and check both its screens and the saved state. Each test sets
 * PlayerPrefs or Data, opens the "Store" scene through OpenStore, and sends InfoManager3 methods
 * as text commands through Do. It waits after a command before reading text, visibility,
 * PlayerPrefs or Data. The helpers fix the command names and the wait that follows each one, so
 * the tests read as screen choices, item steps and button presses.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class StoreTests : Game
{
    const string Buttons = "Canvas/secondScene/PanelMedio/PanelButtons/Buttons0";
    const string Lists = "Canvas/secondScene/PanelMedio/PanelLista/Lista0";
    const string Lives = "Canvas/thirdScene/PanelMedio/PanelButtons/Button/B01/";
    const string Coins = "Canvas/PanelInferior/Dinero/Texto";

    /// <summary>After a first run, unless the test has made one to set prefs or data first.</summary>
    static void OpenStore(int coins, int level = 0)
    {
        // Because of this check, a test that calls FirstRun and then sets PuntosNivel or Data
        // keeps those values, since the key "Vidas" already exists.
        if (!PlayerPrefs.HasKey("Vidas")) FirstRun();
        PlayerPrefs.SetInt("Xp", coins);
        PlayerPrefs.SetInt("Nivel", level);
        Scene("Store");
    }

    static void Screen(int n)
    {
        // A screen number picks the panel. 3 shows Lista03 and Buttons03, 4 shows thirdScene with
        // the lives button, and 2 is where Press(-1) buys a throwable.
        Do("call InfoManager3 buttonPressedScene1 " + n);
        Wait(1.2);
    }

    static void Next(int times = 1)
    {
        // Each step is a separate changeItem 1 with its own wait, so Next(2) moves two items
        // forward.
        for (int i = 0; i < times; i++) { Do("call InfoManager3 changeItem 1"); Wait(0.4); }
    }

    static void Press(int n)
    {
        Do("call InfoManager3 buttonPressedScene2 " + n);
        Wait(1);
    }

    /// <summary>
    /// Reads the pantallaBloqueada flag, which the browsing test requires to be false after item
    /// changes.
    /// </summary>
    static bool Locked => Get<InfoManager3>("InfoManager3").pantallaBloqueada;

    [Fact]
    public void StoreShowsCoinsAndLevelAndMovesBetweenItsScreens()
    {
        FirstRun();
        PlayerPrefs.SetInt("PuntosNivel", 1000);
        OpenStore(500, 1);
        Assert.Equal("500", Text(Coins));
        Assert.Equal("1", Text("Canvas/PanelSuperior/Experiencia/Circulo/Texto"));
        Assert.Equal(-250f, Get<RectTransform>("Canvas/PanelSuperior/Experiencia/Barra/BarraLuzMask/BarraLuz").anchoredPosition.x);
        Screen(3);
        Assert.False(Shown("Canvas/mainScene"));
        Assert.True(Shown(Lists + "3"));
        Assert.False(Shown(Lists + "1"));
        Assert.True(Shown(Buttons + "3"));
        Do("call InfoManager3 arrowPressed 0");
        Wait(1.2);
        Assert.True(Shown("Canvas/mainScene"));
        Assert.False(Shown("Canvas/secondScene"));
        Screen(4);
        Assert.True(Shown("Canvas/thirdScene"));
        Assert.Equal("10 u", Text(Lives + "U"));
        Do("down Canvas/Back");
        Wait(1.2);
        Assert.Equal("MenuPrincipal", Engine.SceneName);
        // Leaving the store must write MAINSONG above 1 and MG as 0.
        Assert.True(PlayerPrefs.GetFloat("MAINSONG") > 1);
        Assert.Equal(0, PlayerPrefs.GetInt("MG"));
    }

    [Fact]
    public void BrowsingShowsTheLevelNeededThePriceOrTheUpgradeStats()
    {
        OpenStore(1000, 2);
        Screen(3);
        Assert.Equal("1 p", Text(Buttons + "3/B01/U"));
        Assert.Equal("150", Text(Buttons + "3/B01/P"));
        // This changeItem has no wait, and the screen must still not be locked afterwards.
        Do("call InfoManager3 changeItem 0");
        Assert.False(Locked);
        Next(2);
        Assert.True(Shown(Buttons + "3/BP"));
        Assert.False(Shown(Buttons + "3/B01"));
        Assert.Equal("150", Text(Buttons + "3/BP/Text"));
        // At player level 2, the third step lands on an item that shows its lock text "Level 3"
        // instead of a price.
        Next();
        Assert.False(Shown(Buttons + "3/BP"));
        Assert.True(Shown(Buttons + "3/Lock"));
        Assert.Equal("Level 3", Text(Buttons + "3/Lock"));
        Do("call InfoManager3 changeItem 1");
        Assert.False(Locked);
    }

    [Fact]
    public void BuyingAndUpgradingCountTheCoinsDownAndWriteTheData()
    {
        OpenStore(2000, 2);
        Screen(3);
        Next(2);
        Press(0);
        Assert.True((bool)Data["Armas"][3]["comprado"]);
        // The trace must hold an intermediate "1990", which shows the coins count down from 2000
        // rather than jumping to 1850.
        Assert.Contains(trace, l => l.EndsWith("Dinero/Texto \"1990\""));
        Assert.Equal("1850", Text(Coins));
        Assert.Equal(50, PlayerPrefs.GetInt("PuntosNivel"));
        // This press is not followed by a wait, and Press(1) repeats it at once. Only one damage
        // upgrade results (nivelDano 1), so Xp ends at 850: 1850 minus two upgrades of 500 each.
        Do("call InfoManager3 buttonPressedScene2 1");
        Press(1);
        Press(2);
        var w = Data["Armas"][3];
        Assert.Equal((4, 1, 650), ((int)w["dano"], (int)w["nivelDano"], (int)w["costoDano"]));
        Assert.Equal((12, 1, 650), ((int)w["cargador"], (int)w["nivelCargador"], (int)w["costoCargador"]));
        Assert.Equal(850, PlayerPrefs.GetInt("Xp"));
        Assert.Equal("12u", Text(Buttons + "3/B02/U"));
        // Each purchase adds 50 level points: 50 for the buy, then 150 after the two upgrades.
        Assert.Equal(150, PlayerPrefs.GetInt("PuntosNivel"));
    }

    [Fact]
    public void UpgradesStopAtLevelTenAndThrowablesAtTwenty()
    {
        FirstRun();
        SetData(d =>
        {
            d["Armas"][1]["nivelDano"] = 10;
            d["Armas"][2]["nivelCargador"] = 10;
            d["Armas"][2]["cargador"] = 20;
            d["Lanzables"][1]["cantidad"] = 20;
        });
        OpenStore(5000, 0);
        Screen(3);
        // A stat at level 10 shows "- " as its price, and pressing it changes nothing.
        Assert.Equal("- ", Text(Buttons + "3/B01/P"));
        Press(1);
        Next();
        Assert.Equal("- ", Text(Buttons + "3/B02/P"));
        Press(2);
        Assert.Equal(20, (int)Data["Armas"][2]["cargador"]);
        Do("call InfoManager3 arrowPressed 0");
        Wait(1.2);
        Screen(2);
        Press(-1);
        Assert.Equal(20, (int)Data["Lanzables"][1]["cantidad"]);
        // None of the capped presses spend coins, so Xp stays at 5000.
        Assert.Equal(5000, PlayerPrefs.GetInt("Xp"));
        Assert.Equal(10, (int)Data["Armas"][1]["nivelDano"]);
    }

    [Fact]
    public void NothingIsBoughtAboveTheCoins()
    {
        OpenStore(20);
        Screen(2);
        Press(-1);
        Press(1);
        Do("call InfoManager3 arrowPressed 0");
        Wait(1.2);
        Screen(4);
        Do("call InfoManager3 buyMoreLife");
        // With only 20 coins, the throwable buy, the upgrade and the lives purchase are all
        // refused.
        Assert.Equal((0, 0), ((int)Data["Lanzables"][1]["cantidad"], (int)Data["Lanzables"][1]["nivel"]));
        Assert.Equal(10, PlayerPrefs.GetInt("Vidas"));
        Assert.Equal("20", Text(Coins));
    }

    [Fact]
    public void BuyingLivesAddsFiveAndRaisesThePrice()
    {
        OpenStore(500);
        Screen(4);
        Do("call InfoManager3 buyMoreLife");
        Wait(0.5);
        Assert.Equal(15, PlayerPrefs.GetInt("Vidas"));
        Assert.Equal(150, PlayerPrefs.GetInt("costoVida"));
        // The first purchase costs 100 (500 down to 400), adds five lives (10 to 15), and raises
        // the next price to 150.
        Assert.Equal(("15 u", "150", "1"), (Text(Lives + "U"), Text(Lives + "P"), Text(Lives + "C/Texto")));
        Assert.Equal("400", Text(Coins));
        Assert.Equal(50, PlayerPrefs.GetInt("PuntosNivel"));
    }

    [Fact]
    public void EachLivesPurchaseAddsFiftyLevelPointsUntilTheLevelMark()
    {
        FirstRun();
        PlayerPrefs.SetInt("PuntosNivel", 930);
        OpenStore(1000, 0);
        Screen(4);
        Do("call InfoManager3 buyMoreLife");
        Wait(0.5);
        Assert.Equal((0, 980), (PlayerPrefs.GetInt("Nivel"), PlayerPrefs.GetInt("PuntosNivel")));
        Do("call InfoManager3 buyMoreLife");
        Wait(0.5);
        // 980 plus 50 reaches the level mark. Nivel becomes 1 and the points reset to 0 rather
        // than carrying over 30. The coins are 1000 − 100 − 150 = 750.
        Assert.Equal((1, 0), (PlayerPrefs.GetInt("Nivel"), PlayerPrefs.GetInt("PuntosNivel")));
        Assert.Equal("1", Text("Canvas/PanelSuperior/Experiencia/Circulo/Texto"));
        Assert.Equal("750", Text(Coins));
    }
}
