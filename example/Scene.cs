using System.Collections.Generic;
using Game.Character.CharacterController;
using Game.GlobalComponent;
using Game.Managers;
using Game.UI;
using Game.Weapons;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The game's one scene, loaded as the engine loads a scene: every object is built inactive, its
/// serialized fields are set, then the roots are activated in order.
/// </summary>
public class Scene
{
    public readonly UIGame UIGame;
    public readonly Button PauseButton, ResumeButton, SuperspeedButton, RestoreButton, RewardedAdButton;
    public readonly Animator UIAnimator;
    public readonly Image Indicator;
    public readonly LocalSoundManager LocalSoundManager;
    public readonly AudioSource Music, PitchSource;
    public readonly Player Player;
    public readonly AnimationController AnimationController;
    public readonly WeaponController WeaponController;
    public readonly RangedWeapon Pistol;
    public readonly Weapon Knife;
    public readonly SuperspeedManager Superspeed;
    public readonly List<Transform> Lights = new List<Transform>();
    public readonly AudioSource BeginSound, LoopSound;

    public Scene()
    {
        var roots = new List<GameObject>();

        GameObject managers = Root("Managers", roots);
        SoundManager soundManager = managers.AddComponent<SoundManager>();
        Music = Child("Music", managers).AddComponent<AudioSource>();
        Engine.Set(soundManager, "music", Music);
        LocalSoundManager = managers.AddComponent<LocalSoundManager>();
        managers.AddComponent<MainThreadExecuter>();
        PlayerDieManager dieManager = managers.AddComponent<PlayerDieManager>();

        GameObject ui = Root("UIGame", roots);
        UIGame = ui.AddComponent<UIGame>();
        GameObject canvas = Child("Canvas", ui);
        GameObject hud = Child("HUD", canvas);
        UIAnimator = hud.AddComponent<Animator>();
        Indicator = hud.AddComponent<Image>();
        SuperspeedIndicator indicator = hud.AddComponent<SuperspeedIndicator>();
        Engine.Set(indicator, "image", Indicator);
        PauseButton = Child("Pause", hud).AddComponent<Button>();
        PauseButton.onClick.AddListener(UIGame.Pause);
        SuperspeedButton = Child("Superspeed", hud).AddComponent<Button>();
        ResumeButton = Child("Resume", Child("Buttons", Child("Pause", canvas))).AddComponent<Button>();
        ResumeButton.onClick.AddListener(UIGame.Resume);
        GameObject shop = Child("Shop", canvas);
        GameObject restore = Child("Restore", shop);
        RestoreButton = restore.AddComponent<Button>();
        RestoreButton.onClick.AddListener(restore.AddComponent<RestoreInAppButton>().Click);
        GameObject rewardedAd = Child("RewardedAds", shop);
        RewardedAdButton = rewardedAd.AddComponent<Button>();
        RewardedAdButton.onClick.AddListener(rewardedAd.AddComponent<RewardedAds>().Click);

        GameObject player = Root("Player", roots);
        Player = player.AddComponent<Player>();
        player.AddComponent<Rigidbody>();
        player.AddComponent<Animator>();
        AnimationController = player.AddComponent<AnimationController>();
        WeaponController = player.AddComponent<WeaponController>();
        Pistol = Child("Pistol", player).AddComponent<RangedWeapon>();
        Knife = Child("Knife", player).AddComponent<Weapon>();
        Engine.Set(WeaponController, "currentWeapon", Pistol);
        Engine.Set(dieManager, "player", Player);

        GameObject superspeed = Root("Superspeed", roots);
        Superspeed = superspeed.AddComponent<SuperspeedManager>();
        LightingManager effect = Lit(Child("Lights", superspeed), Lights);
        GameObject sound = Child("Sound", superspeed);
        SoundEffect soundEffect = sound.AddComponent<SoundEffect>();
        BeginSound = sound.AddComponent<AudioSource>();
        LoopSound = sound.AddComponent<AudioSource>();
        Engine.Set(soundEffect, "beginAudioSource", BeginSound);
        Engine.Set(soundEffect, "updateAudioSource", LoopSound);
        Engine.Set(Superspeed, "_player", Player);
        Engine.Set(Superspeed, "Effect", effect);
        Engine.Set(Superspeed, "UI_Animator", UIAnimator);
        Engine.Set(Superspeed, "soundEffect", soundEffect);
        indicator.superspeedManager = Superspeed;
        SuperspeedButton.onClick.AddListener(Superspeed.TriggerActivating);

        GameObject menu = Root("MenuLights", roots);
        menu.AddComponent<LightingMenu>();
        Lit(menu, new List<Transform>());

        PitchSource = Root("Engine", roots).AddComponent<PitchSoundEffect>().m_AudioSource;

        foreach (GameObject root in roots)
        {
            root.SetActive(true);
        }
    }

    /// <summary>Number of the superspeed lights that are on.</summary>
    public int LightsOn
    {
        get { return Lights.FindAll(light => light.gameObject.activeInHierarchy).Count; }
    }

    static GameObject Root(string name, List<GameObject> roots)
    {
        var go = new GameObject(name);
        go.SetActive(false);
        roots.Add(go);
        return go;
    }

    static GameObject Child(string name, GameObject parent)
    {
        var go = new GameObject(name);
        go.transform.SetParent(parent.transform);
        return go;
    }

    static LightingManager Lit(GameObject go, List<Transform> rotatables)
    {
        for (int i = 0; i < 8; i++)
        {
            rotatables.Add(Child("Light" + i, go).transform);
        }
        LightingManager lighting = go.GetComponent<LightingManager>() ?? go.AddComponent<LightingManager>();
        Engine.Set(lighting, "rotatables", rotatables);
        return lighting;
    }
}
