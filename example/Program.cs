using System;
using Game.Data.Player;
using UnityEngine;

/// <summary>
/// Plays the engine's part: loads the scene, runs frames of 1/50 s and plays a user, printing
/// the game's state each second and each call to the Android side as it happens.
/// </summary>
public static class Program
{
    const float FrameTime = 0.02f;

    public static void Main()
    {
        var scene = new Scene();
        float forward = 0f;
        for (int frame = 0; frame <= 600; frame++)
        {
            bool jump = false;
            switch (frame)
            {
                case 10: User("starts running"); forward = 1f; break;
                case 25: User("presses the superspeed button"); scene.SuperspeedButton.onClick.Invoke(); break;
                case 100: User("jumps"); jump = true; break;
                case 150: User("presses pause"); scene.PauseButton.onClick.Invoke(); break;
                case 200: User("presses resume"); scene.ResumeButton.onClick.Invoke(); break;
                case 220: User("moves the sound slider to 0.4 and the music slider to 0.7"); scene.LocalSoundManager.SetSoundVolume(0.4f); scene.LocalSoundManager.SetMusicVolume(0.7f); break;
                case 240: User("asks to buy 1375 gems"); AMenu.mInstance.showDialogBuyGem("com.iap.money400"); break;
                case 260: User("presses restore purchases"); scene.RestoreButton.onClick.Invoke(); break;
                case 270: User("presses the rewarded-ad button"); scene.RewardedAdButton.onClick.Invoke(); break;
                case 400: User("stops"); forward = 0f; break;
            }
            // The ground check: the jump lands after 0.6 s.
            bool onGround = frame < 100 || frame >= 130;
            scene.AnimationController.Move(forward, onGround, jump);
            Engine.Frame(FrameTime);
            if (frame % 50 == 0)
            {
                Console.WriteLine($"t={frame * FrameTime:0}s timeScale={Time.timeScale:0.00} lights={scene.LightsOn}/{scene.Lights.Count} pitch={scene.PitchSource.pitch:0.00} fill={scene.Indicator.fillAmount:0.00} sound={AudioListener.volume:0.0} music={scene.Music.volume:0.0} gems={PlayerInfoManager.Gems}");
            }
        }
    }

    static void User(string action)
    {
        Console.WriteLine("> user " + action);
    }
}
