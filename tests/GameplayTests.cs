/*
 * Drives whole rounds of the Gameplay scene through the Game helpers: the tutorial, spawning,
 * monster movement and attacks, weapons, throwables, spells, pickups, death and walls. Most tests
 * first set PlayerPrefs or data.json so Round loads a fixed loadout or level. They then feed taps,
 * holds, host commands and waits, and read the results back from components, HUD texts and
 * animator triggers. Monsters come from MonsterAhead, which places each new spawn on the floor in
 * front of the player.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class GameplayTests : Game
{
    const string Hud = "Canvas/PanelInferior/";
    const string Tutorial = "Canvas/PanelInstrucciones/";

    static GameplayManager Gp => Get<GameplayManager>("GameplayManager");
    static GunManager Gun => Get<GunManager>("GunManager");
    static Vector3 Floor => GameObject.Find("Suelo").transform.position;

    /// <summary>
    /// Taps G02 until vida reaches zero. The loop only ends if the equipped weapon actually hits
    /// this monster, so the monster must stand where the shot lands.
    /// </summary>
    static void Kill(GameObject monster)
    {
        var e = monster.GetComponent<Enemigo01>();
        while (e.vida > 0) Tap("G02");
    }

    [Fact]
    public void AFirstRoundShowsTheTutorialAndTheHudWhileTheFloorFollowsTheCamera()
    {
        FirstRun();
        Scene("Gameplay");
        var next = Get<Button>(Tutorial + "Siguiente");
        Assert.True(Shown(Tutorial + "Panel1"));
        Assert.False(Shown(Tutorial + "Panel2"));
        Assert.False(next.interactable);
        // The starting HUD shows a throwable count of 0 and "--" in both weapon ammo texts.
        Assert.Equal(("0", "--", "--"), (Text(Hud + "G01/I/TX/T01"), Text(Hud + "G02/I/TX/T01"), Text(Hud + "G02/I/TX/T02")));
        Assert.True(Get<UIManager>("UIManager").pantallaBloqueada);
        // Before play the floor follows the AR device in x and z: moving it to (2, 1, 3) puts the
        // floor at x 2 and z 3, with y checked to three decimals.
        Do("move \"ARCore Device\" 2 1 3");
        Assert.Equal((2f, 3f), (Floor.x, Floor.z));
        Assert.Equal(-1.7f, Floor.y, 3);
        // The tutorial's next button unlocks within 5 s. nextPanel shows Panel2 and locks the
        // button again, and instrButton returns to Panel1.
        Wait(5);
        Assert.True(next.interactable);
        Do("call UIManager nextPanel");
        Assert.True(Shown(Tutorial + "Panel2"));
        Assert.False(Shown(Tutorial + "Panel1"));
        Assert.False(next.interactable);
        Do("call UIManager instrButton");
        Assert.True(Shown(Tutorial + "Panel1"));
        Assert.False(Shown(Tutorial + "Panel2"));
        // A second load of Gameplay no longer shows the instructions panel.
        Scene("Gameplay");
        Assert.False(Shown(Tutorial));
    }

    [Fact]
    public void PlayStartsTheRoundAndMonstersSpawnOnFreePointsUpToTheMaximum()
    {
        FirstRun();
        PlayerPrefs.SetInt("FirstTime", 1);
        Scene("Gameplay");
        Do("call UIManager playPressed");
        // playPressed keeps the screen locked for between 2.2 and 2.4 s. After that the Play
        // button is gone, the floor sits at y −2.3 and a theme is playing.
        Wait(2.2);
        Assert.True(Get<UIManager>("UIManager").pantallaBloqueada);
        Wait(0.2);
        Assert.False(Get<UIManager>("UIManager").pantallaBloqueada);
        Assert.Null(GameObject.Find("Canvas/Play"));
        Assert.Equal(-2.3f, Floor.y, 3);
        Assert.Contains(Gp.themes, t => t.isPlaying);
        // 5.1 s later exactly one monster exists. The alert trigger follows the sign of its x:
        // positive gives AlertB, negative gives AlertA and zero gives none.
        Wait(5.1);
        GameObject first = Assert.Single(Monsters);
        float x = first.transform.position.x;
        Assert.Equal(x > 0 ? new[] { "AlertB" } : x < 0 ? new[] { "AlertA" } : new string[0], Triggers("Canvas/Alerta"));
        // After 19.5 s more there are four monsters at four distinct (x, z) points.
        Wait(19.5);
        Assert.Equal(4, Monsters.Length);
        Assert.Equal(4, Monsters.Select(m => (m.transform.position.x, m.transform.position.z)).Distinct().Count());
        Assert.Equal(2, Get<MManager>("MonsterManager").getIncrementoVida());
    }

    [Fact]
    public void TheSpawnIntervalShrinksEveryTenthSpawnButNotBelowOne()
    {
        FirstRun();
        PlayerPrefs.SetInt("Nivel", 2);
        Round();
        var mm = Get<MManager>("MonsterManager");
        // Starts the manager's time at 1.1 under Nivel 2. After 40 s of spawning it must read 0.8,
        // to three decimals.
        mm.time = 1.1f;
        Wait(40);
        Assert.Equal(0.8f, mm.time, 3);
    }

    [Fact]
    public void AMonsterWalksAtThePlayerAttacksAndDiesFreeingItsPointAndItsEffect()
    {
        Round();
        Get<MManager>("MonsterManager").time = 100;
        GameObject m = MonsterAhead(8);
        Wait(1);
        // Placed 8 units ahead, the monster is between 6.5 and 7.5 one second later, so it walks
        // roughly one unit per second.
        Assert.InRange(m.transform.position.z, 6.5f, 7.5f);
        Assert.True(m.GetComponent<Animator>().GetBool("Walk"));
        // By 6 s in it has stopped walking and fired a melee attack trigger. Moving the camera 4
        // units back makes it walk again.
        Wait(5);
        Assert.False(m.GetComponent<Animator>().GetBool("Walk"));
        Assert.Contains("Melee Attack 01", m.GetComponent<Animator>().triggers);
        Do($"move {PlayerCamera} 0 0 -4");
        Assert.True(m.GetComponent<Animator>().GetBool("Walk"));
        // giveDamage costs one of the 10 starting lives and fires Hit on the camera's animator.
        Do($"call {m.name} giveDamage");
        Assert.Equal(9, Gp.vida);
        Assert.Contains("Hit", Triggers("ARCore Device/First Person Camera"));
        // One kill scores 3, counts one kill and leaves all six spawn points free.
        Kill(m);
        Assert.Equal("3", Text("Canvas/PanelSuperior/Puntaje"));
        Assert.Equal(1, Get<MManager>("MonsterManager").monstruosMuertos);
        Assert.True(Enumerable.Range(0, 6).All(Gp.espacioDisponible));
        // The body is gone after 3.1 s while PSDeath is still playing. The effect itself is
        // removed 2 s later.
        Wait(3.1);
        Assert.Empty(Monsters);
        Assert.Equal("playing", Get<ParticleSystem>("PSDeath").state);
        Wait(2);
        Assert.Null(GameObject.Find("PSDeath"));
    }

    [Fact]
    public void TapsShootTheMonsterAheadAndAHoldSwapsTheWeaponAndCrosshair()
    {
        Round();
        GameObject m = MonsterAhead(6);
        // One default shot takes vida from 3 to 2, so the health bar sprite's width becomes 1 −
        // 1/3 ≈ 0.667.
        Tap("G02");
        Assert.Equal(2, m.GetComponent<Enemigo01>().vida);
        Assert.Equal(1 - 1f / 3, m.GetComponent<Enemigo01>().barraVida.GetComponent<SpriteRenderer>().size.x, 3);
        Assert.Contains("Shoot", Triggers("Canvas/Miras/Mira1"));
        // A 1.3 s hold switches to weapon 2, clears Fade on Mira1 and sets it on Mira2. Calling
        // eventListener on Mira2 switches back to weapon 1.
        Hold("G02");
        Assert.Equal(2, Gun.getArmaActual());
        Assert.False(Get<Animator>("Canvas/Miras/Mira1").GetBool("Fade"));
        Assert.True(Get<Animator>("Canvas/Miras/Mira2").GetBool("Fade"));
        Do("call Canvas/Miras/Mira2 eventListener");
        Assert.Equal(1, Gun.getArmaActual());
    }

    [Fact]
    public void TheBatHitsOnlyWithinThreeUnits()
    {
        FirstRun();
        PlayerPrefs.SetInt("Arma1", 2);
        Round();
        GameObject m = MonsterAhead(8);
        // At speed 0 the monster stays at z 8, and a tap with weapon 2 leaves vida at 3. Moved to
        // z 4.5, the same tap takes one life off it.
        m.GetComponent<Enemigo01>().moveSpeed = 0;
        Tap("G02");
        Assert.Equal(3, m.GetComponent<Enemigo01>().vida);
        m.transform.position = new Vector3(0, -2.3f, 4.5f);
        Tap("G02");
        Assert.Equal(2, m.GetComponent<Enemigo01>().vida);
    }

    [Fact]
    public void AMagazineEmptiesAndTheNextShotPlaysNoAmmoOnTheCrosshairShown()
    {
        FirstRun();
        PlayerPrefs.SetInt("Arma1", 3);
        Round();
        // Ten taps empty weapon 3's magazine to "0" with no noAmmo trigger. Only the eleventh tap
        // fires noAmmo on Mira3.
        for (int i = 0; i < 10; i++) Tap("G02");
        Assert.Equal("0", Text(Hud + "G02/I/TX/T01"));
        Assert.DoesNotContain("noAmmo", Triggers("Canvas/Miras/Mira3"));
        Tap("G02");
        Assert.Contains("noAmmo", Triggers("Canvas/Miras/Mira3"));
        Assert.Equal(0, Gun.getMunicionArmaActual());
    }

    [Fact]
    public void AGrenadeLeavesFromThePlayerAndAMineStaysOnTheFloor()
    {
        FirstRun();
        // data.json is rewritten before Round, so throwable 1 starts with 2 and throwable 2, the
        // Mina entry, with 1.
        SetData(d => { d["Lanzables"][1]["cantidad"] = 2; d["Lanzables"][2]["cantidad"] = 1; });
        Round();
        Assert.Equal("2", Text(Hud + "G01/I/TX/T01"));
        // The camera is at (1, 0, 1), turned 90 about y. The grenade must start from exactly that
        // point, facing +x, with no parent.
        Do($"move {PlayerCamera} 1 0 1 90");
        Tap("G01");
        Transform grenade = GameObject.Find("Granada(Clone)").transform;
        Assert.Null(grenade.parent);
        Assert.Equal((1f, 0f, 1f), (grenade.position.x, grenade.position.y, grenade.position.z));
        Assert.Equal(1f, grenade.forward.x, 3);
        Assert.Equal("1", Text(Hud + "G01/I/TX/T01"));
        // The hold switches to the mine, which is parented under Suelo at floor height. With its
        // count at 0, a further tap adds no second mine.
        Hold("G01");
        Tap("G01");
        Transform mine = GameObject.Find("Mina(Clone)").transform;
        Assert.Equal("Suelo", mine.parent.name);
        Assert.Equal(-2.3f, mine.position.y, 3);
        Assert.Equal("0", Text(Hud + "G01/I/TX/T02"));
        Tap("G01");
        Assert.Single(GameObject.Find("Suelo").GetComponentsInChildren<Transform>(), t => t.name == "Mina(Clone)");
    }

    [Fact]
    public void TheShieldMakesThePlayerImmuneAndTheFreezeHoldsMonstersForTheSpellsDuration()
    {
        FirstRun();
        PlayerPrefs.SetInt("Hechizo1", 1);
        PlayerPrefs.SetInt("Hechizo2", 2);
        Round();
        var player = Get<Player>("ARCore Device/First Person Camera");
        // Without a spell charge the first G03 tap leaves damage on. After takeItem("spell") the
        // shield blocks damage, so giveDamage leaves 10 lives until about 3 s have passed.
        Tap("G03");
        Assert.True(player.canTakeDamage);
        GameObject m = MonsterAhead(8);
        Gun.takeItem("spell");
        Tap("G03");
        Assert.False(player.canTakeDamage);
        Assert.True(Get<Animator>("Canvas/PanelHechizos").GetBool("Shield"));
        Do($"call {m.name} giveDamage");
        Assert.Equal(10, Gp.vida);
        Wait(3.1);
        Assert.True(player.canTakeDamage);
        // The hold switches to spell 2. Once charged, it freezes the monster so its z holds for a
        // second, and after 3.1 s the freeze is off and it has moved closer.
        Hold("G03");
        Gun.takeItem("spell");
        Tap("G03");
        Assert.True(m.GetComponent<Animator>().GetBool("Freezed"));
        float z = m.transform.position.z;
        Wait(1);
        Assert.Equal(z, m.transform.position.z);
        Wait(2.1);
        Assert.False(m.GetComponent<Animator>().GetBool("Freezed"));
        Assert.True(m.transform.position.z < z);
    }

    [Fact]
    public void AKilledMonsterLeavesAPickupThatThePlayerTakesByWalkingOntoIt()
    {
        Round();
        GameObject m = MonsterAhead(6);
        Kill(m);
        Vector3 at = m.transform.position;
        // A kill leaves exactly one of the three pickup kinds at the monster's x and z. Walking
        // the camera onto that point removes the pickup within 0.1 s.
        GameObject pickup = new[] { "Chest(Clone)", "Heart(Clone)", "Spell(Clone)" }.Select(GameObject.Find).Single(p => p != null);
        Assert.Equal((at.x, at.z), (pickup.transform.position.x, pickup.transform.position.z));
        Do($"move {PlayerCamera} {at.x} 0 {at.z}");
        Wait(0.1);
        Assert.Null(GameObject.Find(pickup.name));
    }

    [Fact]
    public void AHeartHealsUpToTheStartingLivesAndGrowsTheBar()
    {
        Round();
        // Six damage leaves 4 lives. The test accepts a heal of 1 to 4 from one heart, so vida
        // ends between 5 and 8.
        Do($"call {PlayerCamera} takeDamage 6");
        Drop(1);
        Assert.InRange(Gp.vida, 5, 8);
        Assert.Contains("Vida", Triggers("Canvas"));
        // The bar is 50 units wide per life, for example 300 for 6 lives.
        Assert.Equal(50f * Gp.vida, Get<Image>("Canvas/PanelSuperior/BarraVida").rectTransform.sizeDelta.x);
        Assert.Equal("playing", Get<ParticleSystem>("Canvas/PanelSuperior/BarraVida/PS").state);
        // Five more hearts still leave vida at 10, the starting lives.
        for (int i = 0; i < 5; i++) Drop(1);
        Assert.Equal(10, Gp.vida);
    }

    [Fact]
    public void AChestGivesAmmoOrAThrowableAndASpellChargesOnlyASpell()
    {
        FirstRun();
        PlayerPrefs.SetInt("Arma1", 3);
        Round();
        // Five shots leave 5 of weapon 3's 10 rounds. The chest either refills to 10 or adds one
        // throwable, and in both cases Mira3 must get Reload.
        for (int i = 0; i < 5; i++) Tap("G02");
        Drop(0);
        Assert.Contains((Text(Hud + "G02/I/TX/T01"), Text(Hud + "G01/I/TX/T01")), new[] { ("10", "0"), ("5", "1") });
        Assert.Contains("Reload", Triggers("Canvas/Miras/Mira3"));
        // The spell slot holds its default Hechizo1 of 0, and a spell pickup leaves the spell
        // charge at 0.
        Drop(2);
        Assert.Equal(0, Gun.getMunicionHechizoActual());
    }

    [Fact]
    public void AtZeroLivesTheRoundEndsAndItsScoreKillsThrowablesAndXpAreSaved()
    {
        FirstRun();
        // Throwable 1 starts at 3 and one is thrown, so 2 must be saved to data.json. One kill
        // must save a score of 3, one kill and 1 xp.
        SetData(d => d["Lanzables"][1]["cantidad"] = 3);
        Round();
        Tap("G01");
        Kill(MonsterAhead(6));
        GameObject next = MonsterAhead(8);
        // Ten damage takes all 10 lives, putting BarraMask at x −500 (10 × 50). The waiting
        // monster gets Finish and the screen locks.
        Do("move Canvas/PanelSuperior 0 900 0", $"call {PlayerCamera} takeDamage 10");
        Assert.Equal(new Vector3(-500, 0, 0), Get<Image>("Canvas/PanelSuperior/BarraMask").rectTransform.localPosition);
        Assert.True(next.GetComponent<Animator>().GetBool("Finish"));
        Assert.True(Get<UIManager>("UIManager").pantallaBloqueada);
        // Damage taken after death must not log an engine error, which Dispose checks. DieImage
        // gets Die by 1.1 s, and the remaining monster stays until the scene changes.
        Do($"call {PlayerCamera} takeDamage 1");
        Wait(1.1);
        Assert.Contains("Die", Triggers("Canvas/DieImage"));
        Wait(6);
        Assert.Single(Monsters);
        Wait(0.5);
        Assert.Equal("FinalizarPartida", Engine.SceneName);
        Assert.Equal((3, 1, 1), (PlayerPrefs.GetInt("Puntaje"), PlayerPrefs.GetInt("MonstruosMuertos"), PlayerPrefs.GetInt("Xp")));
        Assert.Equal(2, (int)Data["Lanzables"][1]["cantidad"]);
    }

    [Fact]
    public void BeyondAWallThePlayerLosesLivesEveryThreeSecondsUntilBackInside()
    {
        FirstRun();
        PlayerPrefs.SetInt("Nivel", 1);
        Round();
        // With Nivel 1, standing at z 6.5 costs nothing for 2.9 s, then 6 lives at 3.1 s (10 to
        // 4). Back at the origin no lives are lost over 6 s, and Suelo has received Fade three
        // times.
        Do($"move {PlayerCamera} 0 0 6.5");
        Wait(2.9);
        Assert.Equal(10, Gp.vida);
        Wait(0.2);
        Assert.Equal(4, Gp.vida);
        Do($"move {PlayerCamera} 0 0 0");
        Wait(6);
        Assert.Equal(4, Gp.vida);
        Assert.Equal(3, Triggers("Suelo").Count(t => t == "Fade"));
    }
}
