/*
 * Plays the FinalizarPartida scene as a timed slideshow. Each panel's Siguiente button stays
 * non-interactable until its own wait has passed. Calls on FinalizarPartidaManager move between
 * panels, open a purchase link and return to MenuPrincipal. Step pairs each call with a wait, so
 * the asserts after it see the state at the end of that wait.
 */
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class FinalTests : Game
{
    /// <summary>
    /// Builds paths like Canvas/Escena01/Siguiente by appending a single digit, so it only fits
    /// panels 1 to 9.
    /// </summary>
    static bool Enabled(int panel) => Get<Button>("Canvas/Escena0" + panel + "/Siguiente").interactable;

    static void Step(string call, double seconds)
    {
        Do("call FinalizarPartidaManager " + call);
        Wait(seconds);
    }

    [Fact]
    public void TheTrialEndSlideshowEnablesEachNextButtonAfterItsWaitAndLeavesForTheMenu()
    {
        Scene("FinalizarPartida");
        Assert.Equal("Thanks for playing!", Text("Canvas/Titulo"));
        Assert.True(Shown("Canvas/Escena01"));
        Assert.False(Shown("Canvas/Escena02"));
        // The waits of 3.9 and then 0.2 bracket the first button's unlock time: it is still
        // disabled at 3.9 s and enabled by 4.1 s.
        Wait(3.9);
        Assert.False(Enabled(1));
        Wait(0.2);
        Assert.True(Enabled(1));
        // After toScene02 and 6.4 s, panel 2's button is still off and turns on 0.2 s later, so
        // its wait lies between 6.4 and 6.6 s.
        Step("toScene02", 6.4);
        Assert.False(Enabled(1));
        Assert.False(Shown("Canvas/Escena01"));
        Assert.True(Shown("Canvas/Escena02"));
        Assert.False(Enabled(2));
        Wait(0.2);
        Assert.True(Enabled(2));
        Step("toScene03", 7.2);
        Assert.True(Shown("Canvas/Escena03/Monstruo4"));
        Assert.True(Enabled(3));
        Step("toScene04", 4.6);
        Assert.False(Shown("Canvas/Escena03"));
        Assert.False(GameObject.Find("Canvas/Escena03/Monstruo1").activeSelf);
        Assert.True(Enabled(4));
        Step("toScene05", 6.1);
        Assert.Equal("Buy for USD 2.99", Text("Canvas/Escena05/Comprar/Texto"));
        Assert.Equal("Get the complete version", Text("Canvas/Titulo2"));
        Assert.True(Enabled(5));
        // buyButton is expected to write an open of an https link to the trace.
        Do("call FinalizarPartidaManager buyButton");
        Assert.Contains(trace, l => l.Contains(" open https://"));
        Step("getOut", 0.6);
        Assert.Equal("MenuPrincipal", Engine.SceneName);
    }
}
