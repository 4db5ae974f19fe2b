/*
 * Provides the EngineTest base and tests individual game scripts in isolation. Each test builds
 * bare GameObjects and adds one or two components. It fills private fields through Engine.Set,
 * then activates objects and steps Frames to check the results. The scripts checked are a
 * serializer, a main-thread queue, time scaling, lights, sound and the static AMenu helpers. Tests
 * run one at a time because the engine, time scale and several statics are process-wide.
 */
using System.Collections.Generic;
using System.Linq;
using Game.Character.CharacterController;
using Game.Factions;
using Game.GlobalComponent;
using Game.Managers;
using Game.Weapons;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>The engine is one process-wide loop, so each test starts from an empty one.</summary>
public abstract class EngineTest
{
    protected EngineTest()
    {
        // xUnit builds a new test class instance per test, so this reset runs before each one.
        Engine.Reset();
    }

    protected static void Frames(int count)
    {
        for (int i = 0; i < count; i++)
        {
            // A fixed 0.02 s step per frame, so Frames(25) is 0.5 s and Frames(15) is 0.3 s.
            Engine.Frame(0.02f);
        }
    }
}

public class ScriptTests : EngineTest
{
    public class Saved
    {
        public int Level;
        public string Name { get; set; }
        public List<float> Scores = new List<float>();
    }

    [Fact]
    public void MiamiSerializierReadsBackWhatItWrites()
    {
        var saved = new Saved { Level = 3, Name = "Miami", Scores = { 1.5f, 2f } };
        // The round trip covers a public field, a property and a list.
        Saved read = MiamiSerializier.JSONDeserialize<Saved>(MiamiSerializier.JSONSerialize(saved));
        Assert.Equal(3, read.Level);
        Assert.Equal("Miami", read.Name);
        Assert.Equal(new[] { 1.5f, 2f }, read.Scores);
        // The untyped overload is expected to parse an object holding an array.
        Assert.NotNull(MiamiSerializier.JSONDeserialize("{\"gems\":[1,2]}"));
    }

    [Fact]
    public void MainThreadExecuterRunsAtMostRunsPerFrameAndStaysSingle()
    {
        var executer = new GameObject("Executer").AddComponent<MainThreadExecuter>();
        int ran = 0;
        for (int i = 0; i < 7; i++)
        {
            executer.Run(() => ran++);
        }
        Frames(1);
        // Seven queued actions against a per-frame cap of five: five run on the first frame and
        // the remaining two on the next.
        Assert.Equal(5, ran);
        Frames(1);
        Assert.Equal(7, ran);

        // Runs queued from other threads while the main thread drains the queue are all kept.
        executer.RunsPerFrame = 100;
        // Queues 200000 actions from pool threads while the main loop drains up to 100 per frame.
        // Raising the cap afterwards drains the rest in one frame, for 7 + 200000 in total.
        var queuing = System.Threading.Tasks.Task.Run(() =>
            System.Threading.Tasks.Parallel.For(0, 200000, i => executer.Run(() => ran++)));
        while (!queuing.IsCompleted)
        {
            Frames(1);
        }
        executer.RunsPerFrame = int.MaxValue;
        Frames(1);
        Assert.Equal(200007, ran);

        var second = new GameObject("Second").AddComponent<MainThreadExecuter>();
        // A second executer destroys its own object, so the Unity null comparison is true and
        // Instance keeps the first.
        Assert.True(second.gameObject == null);
        Assert.Same(executer, MainThreadExecuter.Instance);
    }

    [Fact]
    public void TimeScalerRampsToTheTargetSnapsOnZeroAndRestores()
    {
        var host = new GameObject("Host").AddComponent<SoundEffect>();
        host.StartCoroutine(TimeScaler.SetTarget(0.5f, 0.2f));
        Frames(5);
        // 5 frames are 0.1 s of a 0.2 s ramp, so the scale sits between start and target. Fixed
        // delta tracks 0.02 times the scale, which gives 0.01 at 0.5.
        Assert.InRange(Time.timeScale, 0.51f, 0.99f);
        Assert.Equal(0.02f * Time.timeScale, Time.fixedDeltaTime, 5);
        Frames(20);
        Assert.Equal(0.5f, Time.timeScale);
        Assert.Equal(0.01f, Time.fixedDeltaTime, 5);

        host.StartCoroutine(TimeScaler.SetTarget(0.25f, 0f));
        // A zero duration sets the scale as soon as the coroutine starts, with no frame needed.
        Assert.Equal(0.25f, Time.timeScale);
        TimeScaler.SetDefault();
        Assert.Equal(1f, Time.timeScale);
        Assert.Equal(0.02f, Time.fixedDeltaTime, 5);

        // Ramps to a stop, and out of a pause, end in their time too.
        host.StartCoroutine(TimeScaler.SetTarget(0f, 0.2f));
        // 15 frames are 0.3 s, longer than the 0.2 s ramps.
        Frames(15);
        Assert.Equal(0f, Time.timeScale);
        host.StartCoroutine(TimeScaler.SetDefault(0.2f));
        Frames(15);
        Assert.Equal(1f, Time.timeScale);
    }

    /// <summary>An inactive object with ten child lights, to be activated by the test.</summary>
    static GameObject LightsObject(List<Transform> lights)
    {
        var go = new GameObject("Lights");
        // Kept inactive so private fields can be set before the components start.
        go.SetActive(false);
        for (int i = 0; i < 10; i++)
        {
            var light = new GameObject("Light" + i);
            light.transform.SetParent(go.transform);
            lights.Add(light.transform);
        }
        return go;
    }

    static int[] Lit(List<Transform> lights)
    {
        // Indices of the lights whose own active flag is set.
        return Enumerable.Range(0, lights.Count).Where(i => lights[i].gameObject.activeSelf).ToArray();
    }

    [Fact]
    public void LightingManagerLightsTheHighestShareAndTurnsThemWhileTimeRuns()
    {
        var lights = new List<Transform>();
        GameObject go = LightsObject(lights);
        var manager = go.AddComponent<LightingManager>();
        // Sets the private list of lights to manage before activation.
        Engine.Set(manager, "rotatables", lights);
        go.SetActive(true);

        manager.Force = 0.4f;
        // At 0.4 only the last two of the ten lights are lit. A force of 3 is clamped to 1 and
        // lights all ten.
        Assert.Equal(new[] { 8, 9 }, Lit(lights));
        manager.Force = 3f;
        Assert.Equal(1f, manager.Force);
        Assert.Equal(10, Lit(lights).Length);

        manager.Force = 0.4f;
        Frames(30);
        // After 30 frames only lit lights have turned. With time scale 0 a lit light stops
        // turning.
        Assert.NotEqual(default(Vector3), lights[9].eulerAngles);
        Assert.Equal(default(Vector3), lights[7].eulerAngles);
        Time.timeScale = 0f;
        Vector3 paused = lights[9].eulerAngles;
        Frames(30);
        Assert.Equal(paused, lights[9].eulerAngles);
    }

    [Fact]
    public void LightingMenuSetsItsForceAtStart()
    {
        var lights = new List<Transform>();
        GameObject go = LightsObject(lights);
        // The menu applies its Force at start, so one frame is stepped. The LightingManager used
        // here is the one found on the object after only LightingMenu was added.
        Engine.Set(go.AddComponent<LightingMenu>(), "Force", 0.4f);
        Engine.Set(go.GetComponent<LightingManager>(), "rotatables", lights);
        go.SetActive(true);
        Frames(1);
        Assert.Equal(new[] { 8, 9 }, Lit(lights));
    }

    [Fact]
    public void PitchSoundEffectScalesEnabledSourcesAndCatchesUpOnEnable()
    {
        var first = new GameObject("First").AddComponent<PitchSoundEffect>();
        var late = new GameObject("Late").AddComponent<PitchSoundEffect>();
        late.enabled = false;
        first.Pitch = 2f;
        PitchSoundEffect.AllPitch = 0.4f;
        // A source's pitch is its own Pitch times the static AllPitch: 2 × 0.4 = 0.8. The disabled
        // one keeps 1 until enabled, then gets 1 × 0.4.
        Assert.Equal(0.8f, first.m_AudioSource.pitch, 5);
        Assert.Equal(1f, late.m_AudioSource.pitch);
        late.enabled = true;
        Assert.Equal(0.4f, late.m_AudioSource.pitch, 5);
        // AllPitch is static, so it is put back to 1 for the tests that follow.
        PitchSoundEffect.AllPitch = 1f;
    }

    [Fact]
    public void SoundEffectPlaysAndStopsBothSources()
    {
        var go = new GameObject("Sound");
        var effect = go.AddComponent<SoundEffect>();
        var begin = go.AddComponent<AudioSource>();
        var update = go.AddComponent<AudioSource>();
        // Both sources are private fields, set before Begin so it plays each.
        Engine.Set(effect, "beginAudioSource", begin);
        Engine.Set(effect, "updateAudioSource", update);
        effect.Begin();
        Assert.True(begin.isPlaying && update.isPlaying);
        effect.End();
        Assert.False(begin.isPlaying || update.isPlaying);
    }

    [Fact]
    public void LocalSoundManagerAppliesStoredVolumesAndKeepsNewOnes()
    {
        // Stored values are set before the manager exists, so the first frame applies them.
        PlayerPrefs.SetFloat("SoundValue", 0.3f);
        PlayerPrefs.SetFloat("MusicValue", 0.6f);
        var go = new GameObject("Sound");
        go.SetActive(false);
        var music = go.AddComponent<AudioSource>();
        var manager = go.AddComponent<SoundManager>();
        Engine.Set(manager, "music", music);
        var local = go.AddComponent<LocalSoundManager>();
        go.SetActive(true);
        Frames(1);
        Assert.Equal(0.3f, AudioListener.volume);
        Assert.Equal(0.6f, music.volume);

        // New values reach the listener and music at once and are read back from the SoundManager.
        local.SetSoundVolume(0.2f);
        local.SetMusicVolume(0.9f);
        Assert.Equal(0.2f, AudioListener.volume);
        Assert.Equal(0.9f, music.volume);
        Assert.Equal(0.2f, manager.GetSoundValue());
        Assert.Equal(0.9f, manager.GetMusicValue());
    }

    [Fact]
    public void AMenuNamesDamageAndAmmoTypes()
    {
        Assert.Equal("近战伤害", AMenu.GetDamageTypeStr(DamageType.MeleeHit));
        Assert.Equal("跟踪火箭弹", AMenu.GetAmmoTypeStr(AmmoTypes.HomingRocket));
        // A type with no name gives an empty string.
        Assert.Equal("", AMenu.GetAmmoTypeStr(AmmoTypes.None));
    }

    [Fact]
    public void AMenuPricesListedAndUnknownItems()
    {
        var menu = new GameObject("AMenu").AddComponent<AMenu>();
        Assert.Equal("1375钻石", menu.getHint("com.iap.money400"));
        Assert.Equal(10, menu.getPrice("com.iap.money400"));
        Assert.Equal("298元", menu.getPriceStr("com.iap.money1600"));
        Assert.Equal(4875, menu.getGemNum("com.iap.money800"));
        // Unknown items get no hint but default to price 6 and 25 gems.
        Assert.Null(menu.getHint("unknown"));
        Assert.Equal(6, menu.getPrice("unknown"));
        Assert.Equal(25, menu.getGemNum("unknown"));
    }

    [Fact]
    public void AMenuAttackIsUsefulOnlyOnPlayerOrTargetInReviewMode()
    {
        var menu = new GameObject("AMenu").AddComponent<AMenu>();
        var entity = new GameObject("Entity").AddComponent<HitEntity>();
        // With ads_ctr set, only the player faction or the chosen target faction counts, and null
        // never does. With it cleared, a neutral entity counts too.
        menu.setTargetFaction(Faction.Enemy);
        AMenu.ads_ctr = true;
        entity.Faction = Faction.Player;
        Assert.True(menu.attackUseful(entity));
        entity.Faction = Faction.Enemy;
        Assert.True(menu.attackUseful(entity));
        entity.Faction = Faction.Neutral;
        Assert.False(menu.attackUseful(entity));
        Assert.False(menu.attackUseful(null));
        AMenu.ads_ctr = false;
        Assert.True(menu.attackUseful(entity));
    }
}
