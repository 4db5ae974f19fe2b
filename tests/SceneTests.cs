/*
 * Drives a whole game scene through the test engine and checks superspeed and the menu calls
 * around it. Each test starts from the running scene that Running builds, then acts through
 * buttons, player calls or direct Superspeed calls. It advances Frames between steps and asserts
 * on shared static state. That state includes Time.timeScale, the AndroidJavaClass call log and
 * answers, PlayerInfoManager.Gems and GUI.Drawn. The EngineTest constructor resets the engine
 * before each test, so tests do not share a scene.
 */
using System;
using System.IO;
using Game.Character.CharacterController;
using Game.Character.Stats;
using Game.Data.Player;
using UnityEngine;
using Xunit;

public class SceneTests : EngineTest
{
    /// <summary>
    /// Hashed once so every GetBool check on the UI animator uses the same parameter id.
    /// </summary>
    static readonly int EffectHash = Animator.StringToHash("Effect");

    /// <summary>The example's scene with the player running on the ground.</summary>
    static Scene Running()
    {
        var scene = new Scene();
        // One frame after the move lets it take effect before a test triggers superspeed.
        scene.AnimationController.Move(1f, true, false);
        Frames(1);
        return scene;
    }

    [Fact]
    public void SuperspeedSlowsTimeWithItsEffectsAndUndoesThem()
    {
        Scene scene = Running();
        scene.SuperspeedButton.onClick.Invoke();
        // 25 frames of 0.02 give 0.5 s, enough for the ramp to settle at the target scale checked
        // below.
        Frames(25);
        // At half time scale every tuned value moves with it. Pistol delays halve from 0.5 to 0.25
        // and from 2 to 1, and the knocking threshold rises by 1.25 from 10 to 12.5.
        Assert.Equal(0.5f, Time.timeScale);
        Assert.Equal(8, scene.LightsOn);
        Assert.Equal(0.8f, scene.PitchSource.pitch, 5);
        Assert.True(scene.UIAnimator.GetBool(EffectHash));
        Assert.True(scene.BeginSound.isPlaying && scene.LoopSound.isPlaying);
        Assert.Equal(0.25f, scene.Pistol.AttackDelay);
        Assert.Equal(1f, scene.Pistol.RechargeDelay);
        Assert.Equal(12.5f, scene.Player.OnCollisionKnockingTreshold);
        Assert.Equal(1.25f, scene.AnimationController.AnimationMultiplier);

        // Triggering again while active turns superspeed off, and each value below must return to
        // its default.
        scene.Superspeed.TriggerActivating();
        Frames(25);
        Assert.Equal(1f, Time.timeScale);
        Assert.Equal(0, scene.LightsOn);
        Assert.Equal(1f, scene.PitchSource.pitch);
        Assert.False(scene.UIAnimator.GetBool(EffectHash));
        Assert.False(scene.BeginSound.isPlaying || scene.LoopSound.isPlaying);
        Assert.Equal(0.5f, scene.Pistol.AttackDelay);
        Assert.Equal(2f, scene.Pistol.RechargeDelay);
        Assert.Equal(10f, scene.Player.OnCollisionKnockingTreshold);
        Assert.Equal(1f, scene.AnimationController.AnimationMultiplier);

        // With the second Move flag false the player is no longer running, and Activate is then
        // refused.
        scene.AnimationController.Move(1f, false, false);
        scene.Superspeed.Activate(0.2f);
        Assert.False(scene.Superspeed.IsActivated);
    }

    [Fact]
    public void SuperspeedTimerEndsItRechargesAndCanBeSwitchedOff()
    {
        Scene scene = Running();
        scene.Superspeed.TriggerActivating();
        // 125 frames are 2.5 s, and the timer is expected half spent.
        Frames(125);
        Assert.Equal(0.5f, scene.Superspeed.TimerPercent, 1);
        Assert.Equal(0.5f, scene.Indicator.fillAmount, 1);
        // 130 more frames pass the timer's end, so superspeed has stopped itself and the percent
        // reads full before it recharges toward 0.8.
        Frames(130);
        Assert.False(scene.Superspeed.IsActivated);
        Assert.Equal(1f, scene.Superspeed.TimerPercent, 1);
        Frames(50);
        Assert.Equal(0.8f, scene.Superspeed.TimerPercent, 1);

        // With the timer switched off, 300 frames (6 s) pass without superspeed ending.
        scene.Superspeed.SwitchTimer();
        scene.Superspeed.TriggerActivating();
        Frames(300);
        Assert.True(scene.Superspeed.IsActivated);
    }

    [Fact]
    public void SuperspeedFollowsJumpsAndWeaponChanges()
    {
        Scene scene = Running();
        scene.Superspeed.TriggerActivating();
        Frames(25);
        scene.AnimationController.Move(1f, true, true);
        Frames(1);
        // During a jump under superspeed the gravity multiplier is expected at 4.
        Assert.Equal(4f, scene.AnimationController.gravityMultiplier, 3);
        scene.AnimationController.Move(1f, true, false);
        // A scale other than the 0.5 target must not change the multiplier. The scale is put back
        // at 89 so the weapon checks run at superspeed scale.
        Time.timeScale = 0.8f;
        Frames(1);
        Assert.Equal(4f, scene.AnimationController.gravityMultiplier, 3);
        Time.timeScale = 0.5f;

        // After the change, the pistol is back at its defaults and only the knife now equipped has
        // its attack delay scaled.
        scene.WeaponController.ChangeWeapon(scene.Knife);
        Assert.Equal(0.5f, scene.Pistol.AttackDelay);
        Assert.Equal(2f, scene.Pistol.RechargeDelay);
        Assert.Equal(0.25f, scene.Knife.AttackDelay);

        var other = new GameObject("Other");
        other.AddComponent<Animator>();
        var otherAnimation = other.AddComponent<AnimationController>();
        // Pointing superspeed's player field at another object makes that object's own
        // AnimationController the one whose jump gravity gets scaled.
        scene.Superspeed.player = other.AddComponent<Player>();
        otherAnimation.Move(1f, true, true);
        Frames(1);
        Assert.Equal(4f, otherAnimation.gravityMultiplier, 3);
    }

    [Fact]
    public void SuperspeedEndsOnVehicleAndDeath()
    {
        Scene scene = Running();
        scene.Superspeed.TriggerActivating();
        Frames(25);
        // Entering a vehicle or dying ends superspeed at once, with no frames in between, and
        // restores scale 1.
        scene.Player.GetInOutVehicle(true);
        Assert.False(scene.Superspeed.IsActivated);
        Assert.Equal(1f, Time.timeScale);

        scene.Superspeed.TriggerActivating();
        Frames(25);
        scene.Player.Die();
        Assert.False(scene.Superspeed.IsActivated);
        Assert.Equal(1f, Time.timeScale);
    }

    [Fact]
    public void SuperspeedFollowsPlayerStateStatsAndResume()
    {
        Scene scene = Running();
        GameObject hud = scene.UIAnimator.gameObject;
        // The HUD starts inactive so the Effect flag can be checked after it is shown again.
        hud.SetActive(false);
        scene.Superspeed.TriggerActivating();
        Frames(25);
        // While the player is disabled superspeed stays activated but time runs at 1. Re-enabling
        // brings back the 0.5 scale within 25 frames.
        scene.Player.enabled = false;
        Frames(100);
        Assert.Equal(1f, Time.timeScale);
        Assert.True(scene.Superspeed.IsActivated);
        scene.Player.enabled = true;
        Frames(25);
        Assert.Equal(0.5f, Time.timeScale);

        scene.Player.stats.SetPlayerStat(StatsList.AccelerationForce, 0.25f);
        // The target scale follows the AccelerationForce stat as soon as it is set.
        Assert.Equal(0.25f, scene.Superspeed.TargetTimeScale);

        hud.SetActive(true);
        // The re-shown HUD does not have the effect flag set. Pausing and resuming sets it again.
        Assert.False(scene.UIAnimator.GetBool(EffectHash));
        scene.UIGame.Pause();
        scene.ResumeButton.onClick.Invoke();
        Assert.True(scene.UIAnimator.GetBool(EffectHash));
    }

    [Fact]
    public void ChannelMenuSetsReviewModeBannerAndPauseInterstitials()
    {
        Scene scene = Running();
        Assert.True(AMenu.mInstance.isReview());
        // By default the scene is in review mode and no banner is set up.
        Assert.DoesNotContain(AndroidJavaClass.Calls, call => call.Contains("initBanner"));
        scene.PauseButton.onClick.Invoke();
        Assert.Equal(0f, Time.timeScale);
        scene.ResumeButton.onClick.Invoke();
        Assert.Equal(1f, Time.timeScale);
        Assert.Contains("com.ads.AdManger.showIAd(6, 0)", AndroidJavaClass.Calls);

        // Reset clears the call log and answers. With the stubbed answer 2 a new scene leaves
        // review mode and sets up a banner.
        Engine.Reset();
        AndroidJavaClass.Answers["com.lanvaVia.decode.getNumber"] = 2;
        new Scene();
        Assert.False(AMenu.mInstance.isReview());
        Assert.Contains("com.ads.AdManger.initBanner(1, 0)", AndroidJavaClass.Calls);
    }

    [Fact]
    public void GemShopAsksTheSdkToPayAndRewardsOnlyItsSuccess()
    {
        Running();
        AMenu menu = AMenu.mInstance;
        menu.showDialogBuyGem("com.iap.money800");
        Assert.Contains("com.ads.SDKManager.pay(com.iap.money800, 30, 4875钻石)", AndroidJavaClass.Calls);
        Assert.Equal(0, PlayerInfoManager.Gems);

        // A failure and a cancel each record their own ad call and grant nothing. Only
        // onPaySuccess adds the 4875 gems.
        menu.onPayFailed("com.iap.money800");
        menu.onPayCancelled("com.iap.money800");
        Assert.Contains("com.ads.AdManger.showIAd(2, 0)", AndroidJavaClass.Calls);
        Assert.Contains("com.ads.AdManger.showIAd(2, 1)", AndroidJavaClass.Calls);
        Assert.Equal(0, PlayerInfoManager.Gems);
        menu.onPaySuccess("com.iap.money800");
        Assert.Equal(4875, PlayerInfoManager.Gems);
        Assert.Contains("com.ads.SDKManager.showToast(获得4875钻石)", AndroidJavaClass.Calls);
    }

    [Fact]
    public void AdRewardGivesFreeGemsOnlyForItsType()
    {
        Running();
        // Only the reward string with 1 in its second field grants the 25 free gems, after which
        // the free gem is no longer available.
        AMenu.mInstance.onAdReward("0,2,0");
        Assert.Equal(0, PlayerInfoManager.Gems);
        Assert.True(AMenu.IsFreeGemAevalible());
        AMenu.mInstance.onAdReward("0,1,0");
        Assert.Equal(25, PlayerInfoManager.Gems);
        Assert.False(AMenu.IsFreeGemAevalible());
    }

    [Fact]
    public void RestoreAndRewardedAdButtonsReachTheirServices()
    {
        Scene scene = Running();
        scene.RestoreButton.onClick.Invoke();
        Assert.Equal(1, IAPManager.Instance.RestoreRequests);
        scene.RewardedAdButton.onClick.Invoke();
        // The rewarded ad service is expected to report one Failed result.
        Assert.Equal(new[] { AdsResult.Failed }, AdsManager.Results);
    }

    [Fact]
    public void RewardButtonIsDrawnAndClickedOnlyWhileShown()
    {
        Running();
        Assert.True(File.Exists(Application.streamingAssetsPath + "/mywzssm/libao.png"));
        TextWriter console = Console.Out;
        var output = new StringWriter();
        // Console output is captured because a click is observed only by the text it prints.
        Console.SetOut(output);
        try
        {
            AMenu.showLibao = true;
            Frames(1);
            Assert.Contains("奖励", GUI.Drawn);
            GUI.Click("奖励");
            Frames(1);
            Assert.Contains("DrawTranslator - clicked", output.ToString());
            AMenu.showLibao = false;
            Frames(1);
            Assert.DoesNotContain("奖励", GUI.Drawn);
        }
        finally
        {
            AMenu.showLibao = false;
            Console.SetOut(console);
        }
    }
}
