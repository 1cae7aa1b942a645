/*
 * Plays waves and single fights and checks attack, defence, healing, death bookkeeping, the wave
 * timer and night, and the abilities. Helpers sit under the tests: Cheat sends a key with Shift
 * held, Build places a building through the build menu, Spawn puts an enemy prefab under the enemy
 * folder, and WaitUntil steps time in 0.2 s slices until a condition holds or a limit runs out.
 * Each test starts with Play. The rule tests then often call a unit's NewTarPos straight after a
 * short wait, so targeting is checked at one moment and not while units move.
 */
using System.Collections.Generic;
using System.Linq;
using StandIn;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>J15-J18 and J20: waves, enemies, defence, health and game over, the abilities; then the
/// rules underneath (targeting, death bookkeeping, the wave timer and night, cooldowns).</summary>
public class WarTests : Fresh
{

    // ---- driving the game ----

    static void Cheat(string key)
    {
        // Shift is held only around the one key.
        Host.Execute("hold LeftShift");
        Host.Execute("key " + key);
        Host.Execute("release LeftShift");
    }

    /// <summary>Builds a finished building on free plain cells through the build menu (its tab,
    /// its button, the pointer on a cell where the ghost fits, a click), with the cheats that open
    /// every building and build at once.</summary>
    static GameObject Build(string name, string tab = "DefenceTab")
    {
        // The two cheats are sent only when instant building is off.
        if (!Main.Ins.MomentalBuilding) { Cheat("F2"); Cheat("F3"); }
        // Opens the build menu when the tab isn't on screen.
        if (Host.FindUI(tab) == null) Host.Execute("press ClosedMenuBatton1");
        Host.Press(Host.FindUI(tab));
        // The tooltip key is the name without spaces; for example, "Machine gun" gives
        // "MachinegunHeader".
        var key = name.Replace(" ", "") + "Header";
        var button = TabGroup.Ins.Buttons.First(b => b && b.GetComponent<ToolTipTrigger>().Header.key == key);
        Host.Press(button);
        Host.Wait(0.1f);
        foreach (var cell in Main.Ins.Sots.Where(s => s && s.Base.name == "Sota").ToList())
        {
            // Moves the pointer onto each plain cell in turn and skips a cell when something else
            // is under the pointer.
            var p = Camera.main.WorldToScreenPoint(cell.transform.position);
            Host.Execute(FormattableString($"mouse {p.x} {p.y}"));
            if (Host.Under() != cell.gameObject) continue;
            Host.Wait(0.1f);
            // Skips a cell where the ghost isn't allowed.
            if (!Main.Ins.BuildingAllow) continue;
            Host.Execute("click");
            Host.Wait(0.1f);
            // Returns the last HP in the building folder whose card has this name.
            return Main.Ins.BuildingFolder.GetComponentsInChildren<HP>().Last(h => h.BuildCard != null && h.BuildCard.name == name).gameObject;
        }
        // Fails the test when no plain cell takes the building.
        throw new Xunit.Sdk.XunitException("no free cell for " + name);
    }

    /// <summary>
    /// Invariant culture keeps a dot in the coordinates, so 512.5 is never written as "512,5".
    /// </summary>
    static string FormattableString(System.FormattableString s) => s.ToString(System.Globalization.CultureInfo.InvariantCulture);

    /// <summary>An enemy made as Waves makes its waves: its prefab under the enemy folder.</summary>
    static HP Spawn(GameObject prefab, Vector3 at)
    {
        var g = Object.Instantiate(prefab, at, Quaternion.identity, Waves.Wav.EnemieFolder);
        return g.GetComponent<HP>();
    }

    static void WaitUntil(System.Func<bool> done, float seconds, string what) => WaitUntil(done, seconds, () => what);

    static void WaitUntil(System.Func<bool> done, float seconds, System.Func<string> what)
    {
        // Checks before each wait; a 1 second limit allows about five waits of 0.2 s.
        for (float t = 0; t < seconds && !done(); t += 0.2f) Host.Wait(0.2f);
        // done is called again, so a condition that became true on the last wait still passes.
        Assert.True(done(), what());
    }

    static void KillAll()
    {
        // Iterates over a copy, since dead enemies leave AllEnemy.
        foreach (var e in Waves.Wav.AllEnemy.ToList()) e.Damage(10000);
    }

    static string Text(string path) => Host.FindUI(path).GetComponent<TMP_Text>().text;

    // ---- one test per job ----

    [Fact]
    public void J15_TheBreakCountsDownTheSkipStartsAWaveAndAClearedWaveShowsItsHint()
    {
        Play();
        // The first break reads 04:something.
        Assert.Matches("^04:[0-9]{2}$", Text("WavesPanel/TimerText"));
        Assert.Contains("ButtonSkipTextChill", Host.Screen());

        Host.Execute("press ButtonSkip");
        Host.Wait(1.5f);
        var spawns = Waves.Wav.SpawnLocation.Select(s => s.position).ToList();
        // The first wave is three hornets, each within 25 units of a spawn point.
        Assert.Equal(3, Waves.Wav.AllEnemy.Count);
        Assert.All(Waves.Wav.AllEnemy, e => Assert.Equal(HP.FriendType.Hornet, e.type));
        Assert.All(Waves.Wav.AllEnemy, e => Assert.True(spawns.Min(s => Vector3.Distance(s, e.transform.position)) < 25));
        Assert.Equal(1, Waves.Wav.WavesNumber);
        var screen = Host.Screen();
        // The skip button is disabled while the wave runs.
        Assert.Contains("ButtonSkip (not interactable)", screen);
        Assert.Contains("ButtonSkipTextNumber: 1", screen);

        // Clearing the field plays the victory sound; the hint shows after about five more seconds
        // and sets the tutorial flag until it is closed.
        KillAll();
        Host.Wait(0.1f);
        Assert.True(Waves.Wav.VictorySound.isPlaying);
        Host.Wait(5.5f);
        Assert.Contains(Localisation.GetLocalisedValue("WavesText1"), Host.Screen());
        Assert.True(Waves.Wav.tutorial);
        Host.Execute("press ClosedWarningPanel");
        Assert.DoesNotContain(Localisation.GetLocalisedValue("WavesText1"), Host.Screen());
        Assert.False(Waves.Wav.tutorial);

        // Enter closes a hint panel too.
        WarningPanel.ins.WavesText2();
        Host.Wait(0.1f);
        Assert.Contains(Localisation.GetLocalisedValue("WavesText2"), Host.Screen());
        Host.Execute("key Return");
        Assert.DoesNotContain(Localisation.GetLocalisedValue("WavesText2"), Host.Screen());
        NoErrors();
    }

    [Fact]
    public void J16_DragonfliesAndTheBomberAttackBuildingsAndBuildersRepairThem()
    {
        Play();
        var at = Waves.Wav.SpawnLocation[0].position;
        // The bomber starts 10 units up; the loop runs up to 60 s until all four kinds of shot
        // have been seen and the bomber is gone.
        var bomber = Spawn(Waves.Wav.Bomber, at + new Vector3(0, 10, 0));
        Spawn(Waves.Wav.DragonFlyRocket, at + new Vector3(0, 0, 5));
        Spawn(Waves.Wav.DragonFlyCloud, at + new Vector3(0, 0, -5));
        Spawn(Waves.Wav.Motel, at + new Vector3(0, 10, 10));
        var shots = new HashSet<string>();
        var hurt = new HashSet<HP>();
        for (int i = 0; i < 300 && !(shots.IsSupersetOf(new[] { "Rocket(Clone)", "ToxicCloud(Clone)", "MotelBomb(Clone)", "Bomb(Clone)" }) && !bomber); i++)
        {
            Host.Wait(0.2f);
            foreach (Transform s in Main.Ins.ShotFolder.transform) shots.Add(s.name);
            // Hurt buildings are recorded during the fight, so later repairs can't hide the
            // damage.
            foreach (var b in Waves.Wav.AllBuild) if (b.hp < b.MaxHp) hurt.Add(b);
        }
        Assert.Contains("Rocket(Clone)", shots);
        Assert.Contains("ToxicCloud(Clone)", shots);
        Assert.Contains("MotelBomb(Clone)", shots);
        Assert.Contains("Bomb(Clone)", shots);
        Assert.NotEmpty(hurt);
        // Out of bombs, the bomber leaves the wave and flies off until it is gone.
        Assert.False(bomber);

        // The dragonflies keep attacking; once they are gone, builder bees repair what they hurt
        // (a fresh builder comes, as the ones about may have been hit too).
        KillAll();
        var damaged = Waves.Wav.AllBuild.Where(h => h.hp < h.MaxHp).ToList();
        // Every damaged building has its repair queued.
        Assert.All(damaged, h => Assert.Contains(h.Repair, Main.Ins.BuildProcces));
        Cheat("F7");
        // The failure message lists each hurt building's hp and the number of builders.
        WaitUntil(() => hurt.Any(h => h && h.hp >= h.MaxHp), 60, () => "builders repair a hurt building: " + string.Join(",", hurt.Select(h => h ? h.name + h.hp + "/" + h.MaxHp : "gone")) + " builders " + Main.Ins.Bees.Count(b => b.Base.Type == Main.BeeType.Builder));
        NoErrors();
    }

    [Fact]
    public void J17_TurretsAndWarBeesKillAWave()
    {
        Play();
        // Both turrets are placed finished.
        var ballista = Build("Ballista");
        var gun = Build("Machine gun");
        // F7 gives a single war bee, of kind WarBee2.
        Cheat("F7");
        var warBee = Waves.Wav.AllWarBee.Single();
        Assert.Equal("WarBee2", warBee.BeeCard.Name);

        Host.Execute("press ButtonSkip");
        var shots = new HashSet<string>();
        var warBeeFought = false;
        // Runs up to 30 s until the wave's three enemies are destroyed, recording the shots and
        // whether the war bee ever had a target.
        for (int i = 0; i < 150 && GameStats.Ins.DestroyedEnemies < 3; i++)
        {
            Host.Wait(0.2f);
            foreach (Transform s in Main.Ins.ShotFolder.transform) shots.Add(s.name);
            warBeeFought |= warBee.GetComponent<DefenderSearch>().TarPos != null;
        }
        Assert.Equal(3, GameStats.Ins.DestroyedEnemies);
        Assert.Contains("Bolt(Clone)", shots);
        Assert.Contains("Bullet(Clone)", shots);
        Assert.True(warBeeFought);
        Assert.Empty(Waves.Wav.AllEnemy);
        Assert.True(Waves.Wav.Queen.hp > 0);
        // Both turrets must still stand.
        Assert.True(ballista && gun);
        NoErrors();
    }

    [Fact]
    public void J18_HitsShowTheBarDeathsAreCountedAndTheQueensDeathEndsTheGame()
    {
        Play();
        var bees = Waves.Wav.AllBee.Count;
        Host.Execute("press ButtonSkip");
        WaitUntil(() => GameStats.Ins.DestroyedBees > 0, 30, "hornets kill a bee");
        // AllBee shrinks by exactly the number of bees counted dead.
        Assert.Equal(bees - GameStats.Ins.DestroyedBees, Waves.Wav.AllBee.Count);
        WaitUntil(() => Waves.Wav.Queen.hp < Waves.Wav.Queen.MaxHp, 30, "hornets sting the queen");
        // The queen's health bar reads below 1.
        Assert.Matches(@"slider BeeFolder/King\(Clone\)/Healthbar\(Clone\)/Slider: 0\.\d+", Host.Screen());

        WaitUntil(() => MainMenuController.Ins.EndPanel.activeSelf, 60, "the queen dies");
        Host.Wait(1);
        var screen = Host.Screen();
        Assert.Contains("EndPanelTL: " + Localisation.GetLocalisedValue("Gameover"), screen);
        Assert.Contains("NewGameButton", screen);
        // The game-over panel pauses the game.
        Assert.Equal(0, Time.timeScale);
        NoErrors();
    }

    [Fact]
    public void J20_CallingHornetsBringsAlliesAndRetreatSendsHalfTheEnemiesHome()
    {
        Play();
        // What the research cards do when they open the abilities.
        var open = OpenResearchButton.ins;
        // Sets the flags the research cards set, then opens the buttons.
        open.OpenHornetButton1 = open.OpenRetreatEnemyButton = true;
        open.OpenButton();
        Host.Wait(0.1f);

        Host.Execute("press HornetButton1");
        Host.Wait(0.1f);
        Assert.Equal(3, Waves.Wav.AllWarBee.Count(h => h.BeeCard.Name == "Peaceful2Hornet"));
        var screen = Host.Screen();
        Assert.Contains("HornetButton1 (not interactable)", screen);
        // A 30 s cooldown reads 29 or 30 just after the press.
        Assert.Matches("HornetButton1/TimerText: 00:(29|30)", screen);

        Host.Execute("press ButtonSkip");
        Host.Wait(1.5f);
        Assert.Equal(3, Waves.Wav.AllEnemy.Count);
        var hornets = Waves.Wav.AllEnemy.ToList();
        Host.Execute("press RetreatEnemyButton");
        Host.Wait(1.2f);
        // Hornets whose target is the enemy hive are leaving; of 3 enemies, half rounded down, so
        // 1, retreats.
        var leaving = hornets.Where(h => h.enemySearch.TarPos == Waves.Wav.EnemyHive).ToList();
        Assert.Single(leaving);
        Assert.Equal(2, Waves.Wav.AllEnemy.Count);
        // Leaving hornets are removed from AllEnemy at once.
        Assert.DoesNotContain(leaving, h => Waves.Wav.AllEnemy.Contains(h));
        Assert.Contains("RetreatEnemyButton (not interactable)", Host.Screen());
        WaitUntil(() => leaving.All(h => !h), 30, "the retreating hornets reach their hive and are gone");

        // Waits up to 30 s for the call to become pressable again.
        WaitUntil(() => Host.FindUI("HornetButton1").GetComponent<Button>().interactable, 30, "the call comes back after its cooldown");
        NoErrors();
    }

    // ---- the rules underneath ----

    [Fact]
    public void HornetsTakeWarBeesTwoAtATimeThenTheNearestBeesThenTheQueen()
    {
        Play();
        Cheat("F7");
        var warBee = Waves.Wav.AllWarBee.Single();
        var at = Waves.Wav.SpawnLocation[0].position;
        // Four hornets, 3 units apart, all spawned at once.
        var hornets = Enumerable.Range(0, 4).Select(i => Spawn(Waves.Wav.Hornet, at + new Vector3(0, 0, i * 3))).ToList();
        Host.Wait(0.1f);

        var onWarBee = hornets.Where(h => h.enemySearch.TarPos == warBee.transform).ToList();
        // Only two hornets take the war bee, and its captured count agrees.
        Assert.Equal(2, onWarBee.Count);
        Assert.Equal(2, warBee.EnemyCapturedCount);
        foreach (var h in hornets.Except(onWarBee))
        {
            var target = h.enemySearch.TarPos.GetComponent<HP>();
            Assert.Equal(HP.FriendType.Bee, target.type);
            var nearest = Waves.Wav.AllBee.Min(b => Vector3.Distance(b.transform.position, h.transform.position));
            // The rest target a bee no more than 1 unit farther than the nearest one.
            Assert.True(Vector3.Distance(target.transform.position, h.transform.position) < nearest + 1);
        }

        warBee.Damage(1000);
        foreach (var b in Waves.Wav.AllBee.ToList()) b.Damage(1000);
        Host.Wait(0.1f);
        // With the war bee and every bee dead, each hornet targets the queen.
        Assert.All(hornets, h => Assert.Same(Waves.Wav.Queen.transform, h.enemySearch.TarPos));
        NoErrors();
    }

    [Fact]
    public void TurretsTakeTheNearestEnemyInRangeTheBallistaAirTargetsFirst()
    {
        Play();
        var ballista = Build("Ballista").GetComponent<BalistaSearchShot>();
        var gun = Build("Machine gun").GetComponent<BoforsSearchShot>();
        var b = ballista.HingeTurret.position;
        // The hornet is about 17 units from the ballista, the first dragonfly about 61 and the
        // second about 150.
        var hornet = Spawn(Waves.Wav.Hornet, b + new Vector3(0, 8, 15));
        var dragonfly = Spawn(Waves.Wav.DragonFlyRocket, b + new Vector3(0, 10, 60));
        var farDragonfly = Spawn(Waves.Wav.DragonFlyRocket, b + new Vector3(0, 10, -150));
        Host.Wait(0.02f);
        // The ballista picks the dragonfly in range over the nearer hornet; it takes the hornet
        // only once no air target is left.
        ballista.NewTarPos();
        // The ballista locks the air target in range, though the hornet is nearer.
        Assert.True(dragonfly.TurretLock);
        Assert.False(hornet.TurretLock);
        Assert.False(farDragonfly.TurretLock);
        dragonfly.Damage(10000);
        farDragonfly.Damage(10000);
        Host.Wait(0.02f);
        ballista.NewTarPos();
        Assert.True(hornet.TurretLock);

        // The gun takes the nearest enemy above 1.5 in its range (50), not one too low or too far.
        hornet.Damage(10000);
        var g = gun.HingeTurret.position;
        // From the gun, the near hornet is about 20.6 away, the farther about 35.4, the low one
        // sits at height 1 under the 1.5 floor, and the last is about 60.2, past the range of 50.
        var near = Spawn(Waves.Wav.Hornet, g + new Vector3(20, 5, 0));
        var farther = Spawn(Waves.Wav.Hornet, g + new Vector3(0, 5, 35));
        var low = Spawn(Waves.Wav.Hornet, new Vector3(g.x + 5, 1, g.z));
        var outOfRange = Spawn(Waves.Wav.Hornet, g + new Vector3(0, 5, -60));
        Host.Wait(0.02f);
        gun.NewTarPos();
        Assert.Equal(near, gun.TarPos);
        near.Damage(10000);
        Host.Wait(0.02f);
        gun.NewTarPos();
        Assert.Equal(farther, gun.TarPos);
        Assert.NotEqual(low, gun.TarPos);
        Assert.NotEqual(outOfRange, gun.TarPos);
        NoErrors();
    }

    [Fact]
    public void ALauncherKeepsItsOwnTargetThoughAFartherEnemyIsFree()
    {
        Play();
        var sting = Build("Sting").GetComponent<PVOSearchShot>();
        var p = sting.HingeTurret.position;
        var far = Spawn(Waves.Wav.Hornet, p + new Vector3(0, 10, 40));
        var near = Spawn(Waves.Wav.Hornet, p + new Vector3(0, 10, 20));
        Host.Wait(0.02f);
        // Three calls in a row keep the same near target, and the far hornet stays unlocked.
        for (int i = 0; i < 3; i++)
        {
            sting.NewTarPos();
            Assert.True(near.TurretLock);
            Assert.False(far.TurretLock);
        }
        NoErrors();
    }

    static GameObject FinalPref(string name) => Main.Ins.Constractions.First(c => c.name == name).FinalPref;

    [Fact]
    public void AStraightShellBurstsWhereItHitsAndAC1RocketInTheSeaBurstsOnce()
    {
        Play();
        // A 52K shell fired by hand flies straight into a hornet: its blast hurts the one beside it.
        var at = new Vector3(60, 10, 60);
        var hit = Spawn(Waves.Wav.Hornet, at);
        var beside = Spawn(Waves.Wav.Hornet, at + new Vector3(5, 0, 0));
        // Kinematic bodies hold both hornets still.
        hit.GetComponent<Rigidbody>().isKinematic = beside.GetComponent<Rigidbody>().isKinematic = true;
        Host.Wait(0.02f);
        // The shell starts 20 units behind the hornet; with noTarget it flies straight on.
        var shell = Object.Instantiate(FinalPref("Howitzer").GetComponent<K52SearchShot>().bullet, at - new Vector3(0, 0, 20), Quaternion.identity, Main.Ins.ShotFolder.transform);
        shell.GetComponent<K52bullet>().noTarget = true;
        Host.Wait(1);
        Assert.True(beside.hp < beside.MaxHp);

        // A C1 rocket that dives into the sea bursts there once and is hidden.
        var before = Main.Ins.ShotFolder.transform.Cast<Transform>().ToList();
        // Pointed down from height 3, the rocket reaches the sea almost at once; about 1 s of
        // frames is watched for new bursts.
        var rocket = Object.Instantiate(FinalPref("S1").GetComponent<C1SearchShot>().bullet, new Vector3(-40, 3, -40), Quaternion.LookRotation(Vector3.down), Main.Ins.ShotFolder.transform).GetComponent<C1Rocket>();
        rocket.TargetTransform = beside.transform;
        var bursts = new HashSet<GameObject>();
        for (int i = 0; i < 50; i++)
        {
            Host.Wait(0.02f);
            foreach (Transform s in Main.Ins.ShotFolder.transform) if (s.name == "ExplFX(Clone)" && !before.Contains(s)) bursts.Add(s.gameObject);
        }
        // Exactly one new burst, and the rocket's mesh is hidden.
        Assert.Single(bursts);
        Assert.False(rocket.MeshRocket.enabled);
        NoErrors();
    }

    [Fact]
    public void DeathLeavesItsWaveListOnceCountsItAndLowHornetsDrown()
    {
        Play();
        Cheat("F7");
        var stats = GameStats.Ins;
        var bee = Waves.Wav.AllBee.First();
        var bees = Main.Ins.Bees.Count;
        // Damaging twice checks that a death is removed and counted once.
        bee.Damage(1000);
        bee.Damage(1000);
        Assert.DoesNotContain(bee, Waves.Wav.AllBee);
        Assert.Equal(bees - 1, Main.Ins.Bees.Count);
        Assert.Equal(1, stats.DestroyedBees);

        var warBee = Waves.Wav.AllWarBee.Single();
        warBee.Damage(1000);
        Assert.Empty(Waves.Wav.AllWarBee);
        Assert.Equal(bees - 2, Main.Ins.Bees.Count);

        var cell = Waves.Wav.AllBuild.First(b => b.BuildCard.name == "Sota");
        cell.Damage(10000);
        Assert.DoesNotContain(cell, Waves.Wav.AllBuild);

        var dragonfly = Spawn(Waves.Wav.DragonFlyCloud, Waves.Wav.SpawnLocation[0].position);
        // A hornet held below height 2 takes 25 a second until it dies (100 hp).
        var hornet = Spawn(Waves.Wav.Hornet, new Vector3(30, 1, 30));
        // Kinematic keeps the hornet at height 1.
        hornet.GetComponent<Rigidbody>().isKinematic = true;
        Host.Wait(0.1f);
        Assert.Equal(2, Waves.Wav.AllEnemy.Count);
        dragonfly.Damage(10000);
        dragonfly.Damage(10000);
        // The dragonfly counts as an enemy but not as a hornet.
        Assert.Equal(1, stats.DestroyedEnemies);
        Assert.Equal(0, stats.DestroyedHornets);
        WaitUntil(() => hornet.Dead, 8, "the low hornet drowns");
        Assert.Empty(Waves.Wav.AllEnemy);
        Assert.Equal(2, stats.DestroyedEnemies);
        Assert.Equal(1, stats.DestroyedHornets);
        // The stats panel shows the counters; the bodies go after their time to die.
        stats.gameStats.SetActive(true);
        // Opens the stats panel so it shows the counter.
        stats.SwitchGameStats();
        Assert.Contains("DiedEnemies: 2", Host.Screen());
        // Unity's null check is true once each body is destroyed.
        WaitUntil(() => !hornet && !dragonfly && !bee && !warBee && !cell, 10, "the dead are removed");
        NoErrors();
    }

    [Fact]
    public void AHornetKilledBeforeItTakesATargetDiesOnceAndIsRemoved()
    {
        Play();
        var hornet = Spawn(Waves.Wav.Hornet, Waves.Wav.SpawnLocation[0].position);
        // Killed in the frame it spawns; the second hit must not count it again.
        hornet.Damage(1000);
        hornet.Damage(1000);
        Assert.True(hornet.Dead);
        Assert.Equal(1, GameStats.Ins.DestroyedHornets);
        WaitUntil(() => !hornet, 10, "the body is removed");
        NoErrors();
    }

    [Fact]
    public void DragonfliesAndBombersMayPickTheLastBuilding()
    {
        Play();
        var at = Waves.Wav.SpawnLocation[0].position;
        var dragonfly = Spawn(Waves.Wav.DragonFlyRocket, at).GetComponent<DragonflySearch>();
        var bomber = Spawn(Waves.Wav.Bomber, at + new Vector3(0, 10, 0)).GetComponent<BomberSearch>();
        var last = Waves.Wav.AllBuild.Last().transform;
        bool byDragonfly = false, byBomber = false;
        // 200 picks give the last building a chance to come up if the choice can reach it.
        for (int i = 0; i < 200; i++)
        {
            dragonfly.NewTarPos();
            bomber.NewTarPos();
            byDragonfly |= dragonfly.TarPos == last;
            byBomber |= bomber.TarPos == last;
        }
        Assert.True(byDragonfly && byBomber);
        NoErrors();
    }

    [Fact]
    public void ARetreatTurnsADragonflyHomeAtOnceAndItIsGoneThere()
    {
        Play();
        var dragonfly = Spawn(Waves.Wav.DragonFlyRocket, Waves.Wav.SpawnLocation[0].position);
        var fly = dragonfly.GetComponent<BeeFlyDragonfly>();
        Host.Wait(1);
        Assert.False(dragonfly.GetComponent<DragonflyAttack>().Regrouping);
        dragonfly.RetreatEnemy();
        Host.Wait(0.02f);
        var hive = Waves.Wav.EnemyHive.position;
        // The retreat target is the enemy hive's x and z at the dragonfly's own flight altitude.
        Assert.Equal(new Vector3(hive.x, fly.FlightAltitude, hive.z), fly.TarPos);
        WaitUntil(() => !dragonfly, 30, "it flies home and is gone");
        NoErrors();
    }

    [Fact]
    public void TheBreakTimerRollsOverNightFallsBeforeEveryFifthWaveAndTheDemoEndsAtWaveSeven()
    {
        Play();
        // Demo mode ends the game at wave seven.
        Waves.Wav.DemoMode = true;
        Assert.Equal(4, Waves.Wav.Min);
        Assert.InRange(Waves.Wav.Sec, 58, 59.5f);
        var sun = NightManager.Ins.SunRotation;
        for (int wave = 1; wave <= 7; wave++)
        {
            Host.Execute("press ButtonSkip");
            Host.Wait(0.1f);
            Assert.Equal(wave, Waves.Wav.WavesNumber);
            // A new break is 5 minutes long, 2 after the third wave; it waits for a clear field.
            Assert.Equal(wave > 3 ? 2 : 5, Waves.Wav.Min);
            if (wave == 7) break;
            // Four seconds into the wave the timer hasn't started, since a break waits for a clear
            // field.
            Host.Wait(4);
            Assert.Equal(wave > 3 ? 2 : 5, Waves.Wav.Min);
            KillAll();
            Host.Wait(0.1f);
            Assert.Empty(Waves.Wav.AllEnemy);
            // Night falls only after clearing wave 4, before the fifth wave, with the sun off and
            // the night light on.
            Assert.Equal(wave == 4, NightManager.Ins.Night);
            if (wave == 4)
            {
                Host.Wait(5);
                Assert.False(sun.gameObject.activeSelf);
                Assert.True(NightManager.Ins.NightLight.activeSelf);
            }
            if (wave == 5)
            {
                // After clearing wave 5 the sun is back and turns to about 41 degrees within 5 s.
                Assert.True(sun.gameObject.activeSelf);
                Host.Wait(5);
                Assert.InRange(sun.eulerAngles.x, 41, 42.5f);
            }
        }
        Host.Wait(1);
        Assert.Contains("EndPanelTL: " + Localisation.GetLocalisedValue("Gameoverdemo"), Host.Screen());
        // The demo's end panel has no continue option.
        Assert.False(MainMenuController.Ins.EndPanelContinue.activeSelf);
        NoErrors();
    }

    [Fact]
    public void WarBeesSeekTheNearestHornetBeforeOtherEnemiesAndKillIt()
    {
        Play();
        var camp = Build("Camp", "ColonyTab").GetComponent<HP>();
        Cheat("F7");
        var warBee = Waves.Wav.AllWarBee.Single();
        var search = warBee.GetComponent<DefenderSearch>();
        var p = warBee.transform.position;
        // The dragonfly is 10 units away and the hornet 40, yet the hornet is taken first.
        var dragonfly = Spawn(Waves.Wav.DragonFlyRocket, p + new Vector3(10, 0, 0));
        var hornet = Spawn(Waves.Wav.Hornet, p + new Vector3(0, 0, 40));
        WaitUntil(() => search.TarPos != null, 2, "the war bee finds a target");
        Assert.Same(hornet.transform, search.TarPos);
        WaitUntil(() => hornet.Dead, 30, "the war bee kills the hornet");
        Assert.True(warBee.hp > 0);
        // The dragonfly follows, and with no enemy left the bee rests at the camp.
        WaitUntil(() => search.TarPos == dragonfly.transform, 3, "then it takes the dragonfly");
        // With no enemy left it rests at its camp.
        dragonfly.Damage(10000);
        WaitUntil(() => warBee.GetComponent<ChillFly>().ChillPosition == camp, 5, "the war bee rests at the camp");
        NoErrors();
    }

    /// <summary>A war bee rests at a camp's (or bunker's) construction site; when the site is
    /// replaced by the finished building, the bee takes that as its rest place.</summary>
    [Fact]
    public void WarBeesRestingAtASiteMoveToTheBuildingThatReplacesIt()
    {
        Play();
        // Only F2 is sent, without F3, so the camp and bunker are placed as sites.
        Cheat("F2");
        Host.Execute("click right");
        PlaceFromMenu("ColonyTab", "Camp", 20);
        PlaceFromMenu("ColonyTab", "Bunker", 20);
        // A WarBee3 is added beside the one F7 brings.
        var bunkerBee = Main.Ins.Bes.First(b => b.Name == "WarBee3").Prefab;
        Object.Instantiate(bunkerBee, new Vector3(0, 8, 10), Quaternion.identity, Main.Ins.BeeFolder.transform);
        Cheat("F7");
        Host.Wait(0.1f);
        var chills = Waves.Wav.AllWarBee.Select(h => h.GetComponent<ChillFly>()).ToList();
        var sites = Object.FindObjectsOfType<BuildingScr>().ToList();
        Assert.Equal(2, sites.Count);
        WaitUntil(() => chills.All(c => sites.Any(s => c.ChillPosition == s.GetComponent<HP>())), 5, "the war bees rest at the sites");

        // Finishes each site into its final building.
        foreach (var s in sites) Main.Ins.Build(s.Base, s.transform, 3);
        // A bee is at its building when its rest place is no longer a site and is a Camp for
        // WarBee2 bees and a Bunker otherwise.
        bool AtBuilding(ChillFly c) => c.ChillPosition && !c.ChillPosition.GetComponent<BuildingScr>() && c.ChillPosition.BuildCard.name == (c.WarBee2 ? "Camp" : "Bunker");
        WaitUntil(() => chills.All(AtBuilding), 5, () => "the war bees rest at the finished buildings: " + string.Join(",", chills.Select(c => c.Name)));
        NoErrors();
    }

    [Fact]
    public void MedicsHealTheHurtQueenThenHurtBeesAndRestAtTheHospital()
    {
        Play();
        var hospital = Build("Hospital", "ColonyTab").GetComponent<HP>();
        var queen = Waves.Wav.Queen;
        // Both the queen and a bee are hurt; the medic must take the queen first, then the bee,
        // then rest at the hospital.
        queen.Damage(100);
        var bee = Waves.Wav.AllBee.First();
        bee.Damage(5);
        var medic = Main.Ins.Bes.First(b => b.Name == "Medicbee").Prefab;
        var m = Object.Instantiate(medic, new Vector3(0, 8, 10), Quaternion.identity, Main.Ins.BeeFolder.transform).GetComponent<MedicSearch>();
        WaitUntil(() => m.TarPos == queen.transform, 3, "the medic takes the queen first");
        WaitUntil(() => queen.hp == queen.MaxHp, 30, "the medic heals the queen");
        WaitUntil(() => bee.hp == bee.MaxHp, 30, "then it heals the bee");
        WaitUntil(() => m.Chill.ChillPosition == hospital, 5, "the medic rests at the hospital");
        NoErrors();
    }

    /// <summary>With the queen whole, a medic takes the nearest hurt war bee, though a farther one
    /// comes later in the list.</summary>
    [Fact]
    public void AMedicTakesTheNearestHurtWarBee()
    {
        Play();
        var warBee = Main.Ins.Bes.First(b => b.Name == "WarBee2").Prefab;
        // Two war bees are placed 60 apart; the medic starts just above the first one in the list.
        foreach (var z in new[] { 30, -30 }) Object.Instantiate(warBee, new Vector3(0, 8, z), Quaternion.identity, Main.Ins.BeeFolder.transform);
        Host.Wait(0.02f);
        var near = Waves.Wav.AllWarBee[0];
        foreach (var h in Waves.Wav.AllWarBee) h.Damage(5);
        var medic = Main.Ins.Bes.First(b => b.Name == "Medicbee").Prefab;
        var m = Object.Instantiate(medic, near.transform.position + Vector3.up, Quaternion.identity, Main.Ins.BeeFolder.transform).GetComponent<MedicSearch>();
        WaitUntil(() => m.TarPos != null, 3, "the medic takes a hurt war bee");
        Assert.Same(near.transform, m.TarPos);
        NoErrors();
    }

    [Fact]
    public void ARadarWidensTheTurretsRangeWhileItStands()
    {
        Play();
        var gun = Build("Machine gun").GetComponent<BoforsSearchShot>();
        Host.Wait(0.1f);
        // The gun's range is 50; a standing radar raises it to 75, and destroying the radar puts
        // it back to 50 at once.
        Assert.Equal(50, gun.ShootingDistance);
        var radar = Build("Radar").GetComponent<HP>();
        Host.Wait(0.1f);
        Assert.Equal(75, gun.ShootingDistance);
        radar.Damage(10000);
        Assert.Equal(50, gun.ShootingDistance);
        NoErrors();
    }

    [Fact]
    public void AbilityCooldownsCountDownToMinusOneMinuteAndTheCallsShareOne()
    {
        Play();
        var open = OpenResearchButton.ins;
        open.OpenHornetButton1 = open.OpenHornetButton2 = open.OpenRetreatEnemyButton = true;
        open.OpenButton();
        Host.Wait(0.1f);
        // The second call replaces the first on the HUD.
        Assert.Null(Host.FindUI("HornetButton1"));

        Host.Execute("press HornetButton2");
        Host.Execute("press RetreatEnemyButton");
        Host.Wait(0.1f);
        Assert.Equal(3, Waves.Wav.AllWarBee.Count(h => h.BeeCard.Name == "Peaceful3Hornet"));
        var calls = CallOfPeacefulHornets.Ins;
        Assert.False(calls.ButtonSpawn.interactable);
        Assert.False(calls.ButtonSpawn2.interactable);
        Host.Wait(10);
        var screen = Host.Screen();
        // Ten seconds after the presses both timers read 19 or 20, so each cooldown is about 30 s.
        Assert.Matches("HornetButton2/TimerText2: 00:(19|20)", screen);
        Assert.Matches("RetreatEnemyButton/TimerText: 00:(19|20)", screen);
        Assert.Contains("RetreatEnemyButton (not interactable)", screen);

        // Both counters must pass below zero within 22 more seconds, after which the timer texts
        // are gone and only the buttons remain.
        WaitUntil(() => calls.Min < 0 && RetreatEnemy.Ins.Min < 0, 22, "both cooldowns end");
        Host.Wait(0.1f);
        screen = Host.Screen();
        Assert.DoesNotContain("HornetButton2/TimerText2", screen);
        Assert.DoesNotContain("RetreatEnemyButton/TimerText", screen);
        Assert.Contains("Abilities/HornetButton2\n", screen.Replace("\r", ""));
        Assert.Contains("Abilities/RetreatEnemyButton\n", screen.Replace("\r", ""));
        NoErrors();
    }
}
