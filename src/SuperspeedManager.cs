/*
 * Runs a player-triggered slow-motion mode: activating ramps Time.timeScale down to
 * TargetTimeScale through TimeScaler coroutines, and deactivating ramps it back to normal. While
 * the mode is active, OnActivate scales the player's knock threshold, animation speed, sound pitch
 * and the current weapon's delays, and OnDeactivate divides them back, so the two must run in
 * pairs. A timer coroutine counts unscaled time while active, forces a deactivation past
 * MaxActivatingTime, drains back down while inactive and reports progress as TimerPercent. Player,
 * animator, weapon, death and stat events are subscribed in OnEnable or when player is assigned,
 * and removed in OnDisable.
 */
using UnityEngine;
using System.Collections;
using Game.Character.Stats;
using Game.Weapons;
using Game.Character.CharacterController;

public class SuperspeedManager : MonoBehaviour {
    [SerializeField]
    private Game.Character.CharacterController.Player _player;
    [SerializeField]
    private bool _timerActivating = true;
    /// <summary>
    /// Share of the allowed activation time used so far, kept within 0..1 by the TimerPercent
    /// setter.
    /// </summary>
    private float _timerPercent;
    private Game.Character.CharacterController.AnimationController _animationController;
    private Rigidbody _playerRigidbody;
    private Game.Weapons.WeaponController _weaponController;
    private const float shortTime = 0.2f, longTime = 1.0f;
    /// <summary>
    /// Non-null only while GravityMultiplierEnumerator runs; it is checked so that a second copy
    /// never starts.
    /// </summary>
    private Coroutine GravityMultiplierCoroutine;

    #region SlowMotion vars

    /// <summary>
    /// Defaults that hold until Awake calls UpdatePlayerState, which overwrites both from the
    /// player's stats.
    /// </summary>
    private float _maxActivatingTime = 5.0f, _targetTimeScale = 0.5f;

    public bool TimerActivating
    {
        get { return _timerActivating; }
        // Acts only while the component is enabled and its GameObject is active. Going from true
        // to false stops the timer coroutine, and going from false to true starts one if none is
        // running. The new coroutine begins with its timer at zero.
        set
        {
            var _prev = _timerActivating;
            _timerActivating = value;
            if (enabled && gameObject.activeSelf)
            {
                if (_prev && !value && TimerActivatingCoroutine != null)
                {
                    StopCoroutine(TimerActivatingCoroutine);
                    TimerActivatingCoroutine = null;
                }
                else if (!_prev)
                {
                    if (value && TimerActivatingCoroutine == null)
                    {
                        TimerActivatingCoroutine = StartCoroutine(TimerActivatingEnumerator());
                    }
                }
            }
        }
    }

    public float TimerPercent
    {
        get { return _timerPercent; }
        private set
        {
            // Out-of-range values are clamped, e.g. 1.3 is stored as 1 and -0.2 as 0.
            if (value < 0)
            {
                value = 0;
            }
            else if (value > 1)
            {
                value = 1;
            }
            _timerPercent = value;
        }
    }

    public float MaxActivatingTime
    {
        get
        {
            if (_timerActivating)
            {
                return _maxActivatingTime;
            }
            // With an infinite limit, `timer > MaxActivatingTime` is never true and timer /
            // MaxActivatingTime yields 0.
            return float.PositiveInfinity;
        }
        private set { _maxActivatingTime = value; }
    }

    public float TargetTimeScale
    {
        get { return _targetTimeScale; }
        private set { _targetTimeScale = value; }
    }

    #endregion

    #region property variables

    public AnimationController animationController
    {
        get
        {
            // Fetched lazily from _player on first use; this stays null while no player is
            // assigned.
            if (_animationController == null)
            {
                if (_player != null)
                {
                    _animationController = _player.GetComponent<AnimationController>();
                }
            }
            return _animationController;
        }
    }

    public Rigidbody PlayerRigidbody
    {
        get
        {
            if (_playerRigidbody == null)
            {
                if (_player != null)
                {
                    _playerRigidbody = _player.GetComponent<Rigidbody>();
                }
            }
            return _playerRigidbody;
        }
    }

    public WeaponController WeaponController
    {
        get
        {
            if (_weaponController == null)
            {
                if (_player != null)
                {
                    _weaponController = _player.GetComponent<WeaponController>();
                }
            }
            return _weaponController;
        }
    }

    #endregion

    #region Animator subscription

    void AnimatorSubscription()
    {
        if (animationController != null)
        {
            // Jumping and being in the air start gravity compensation, and landing stops it.
            animationController.JumpEvent += OnGravityMultiplier;
            animationController.InAirEvent += OnGravityMultiplier;
            animationController.OnGroundEvent += OffGravityMultiplier;
        }
    }

    void AnimatorUnsubscribing()
    {
        if (animationController != null)
        {
            animationController.JumpEvent -= OnGravityMultiplier;
            animationController.InAirEvent -= OnGravityMultiplier;
            animationController.OnGroundEvent -= OffGravityMultiplier;
        }
    }

    void OnGravityMultiplier()
    {
        if (GravityMultiplierCoroutine == null)
        {
            GravityMultiplierCoroutine = StartCoroutine(GravityMultiplierEnumerator());
        }
    }

    void OffGravityMultiplier()
    {
        if (GravityMultiplierCoroutine != null)
        {
            StopCoroutine(GravityMultiplierCoroutine);
            GravityMultiplierCoroutine = null;
        }
    }

    /// <summary>
    /// Runs only while airborne: started by jump or in-air events and stopped by the on-ground
    /// event or OnDisable.
    /// </summary>
    IEnumerator GravityMultiplierEnumerator()
    {
        while (enabled)
        {
            if (Time.timeScale != 0f)
            {
                // Scales gravity by the inverse square of the time scale, e.g. 0.5 gives a
                // multiplier of 4. A time scale of 0 is skipped to avoid dividing by zero.
                animationController.gravityMultiplier =
                    1f / (Time.timeScale * Time.timeScale);
            }
            yield return null;
        }
    }

    #endregion

    #region player control

    public Game.Character.CharacterController.Player player
    {
        get { return _player; }
        set
        {
            // Handlers are removed from the old player before the swap so that they do not stay
            // attached to it. The new value must not be null, because its components are fetched
            // directly here rather than lazily.
            PlayerUnsubscribing();
            AnimatorUnsubscribing();
            _player = value;
            _animationController = _player.GetComponent<AnimationController>();
            _playerRigidbody = _player.GetComponent<Rigidbody>();
            _weaponController = _player.GetComponent<WeaponController>();
            AnimatorSubscription();
            PlayerSubscription();
        }
    }

    void PlayerSubscription()
    {
        if (_player != null)
        {
            _player.PlayerGetInOutVehicleEvent += VehicleDeactivate;
            _player.PlayerDisableEvent += beginGapTimeScaling;
            _player.PlayerEnableEvent += endGapTimeScaling;
            // A stat change re-reads TargetTimeScale or MaxActivatingTime through
            // UpdatePlayerState.
            _player.stats.OnUpdateState += UpdatePlayerState;
        }
        if (WeaponController != null)
        {
            WeaponController.OnChangeWeapon += ChangeWeapon;
        }
        if (PlayerDieManager.Instance != null)
        {
            PlayerDieManager.Instance.PlayerDiedEvent += PlayerDied;
        }
    }

    void PlayerUnsubscribing()
    {
        if (_player != null)
        {
            _player.PlayerGetInOutVehicleEvent -= VehicleDeactivate;
            _player.PlayerDisableEvent -= beginGapTimeScaling;
            _player.PlayerEnableEvent -= endGapTimeScaling;
            _player.stats.OnUpdateState -= UpdatePlayerState;
            _player.DiedEvent -= Deactivate;
        }
        if (WeaponController != null)
        {
            WeaponController.OnChangeWeapon -= ChangeWeapon;
        }
        if (PlayerDieManager.Instance != null)
        {
            PlayerDieManager.Instance.PlayerDiedEvent -= PlayerDied;
        }
    }

    public void TriggerActivating()
    {
        TriggerActivating(shortTime);
    }

    public void LongDeactivate()
    {
        Deactivate(longTime);
    }

    #endregion

    #region Timer / slow motion Activating

    public bool IsActivated { get; private set; }

    private float targetForce;   

    void Update()
    {
        if (IsActivated)
        {
            // The effect's Force follows the player's forward amount. It rises at once but falls
            // at forceAttenuation per unscaled second, and it never drops below the target.
            targetForce = animationController.GetForwardAmount();

            if (targetForce >= Effect.Force)
            {
                Effect.Force = targetForce;
            }
            else if (Time.timeScale != 0)
            {
                // Example: with Force 1.0, target 0.2 and a 0.5 s unscaled frame, the new Force is
                // 1.0 - 0.3 × 0.5 = 0.85.
                _tempForce = Effect.Force - forceAttenuation * Time.unscaledDeltaTime;

                if(_tempForce<targetForce)
                {
                    _tempForce = targetForce;
                }

                Effect.Force = _tempForce;
            }
        }
    }

    void Awake()
    {
        // Resets the global time scale and pitch to normal, then loads both stats. Since player is
        // read here, _player must already be set in the inspector.
        TimeScaler.SetDefault();
        PitchSoundEffect.AllPitch = 1f;
        IsActivated = false;
        UpdatePlayerState(StatsList.AccelerationForce);
        UpdatePlayerState(StatsList.AccelerationTime);
        Effect.gameObject.SetActive(false);
        // Hashed once so that later SetBool calls avoid repeated string lookups.
        UIEffectHash = Animator.StringToHash("Effect");
        if (UI_Animator.gameObject.activeInHierarchy)
        {
            UI_Animator.SetBool(UIEffectHash, false);
        }
    }

    void OnEnable()
    {
        Game.UI.UIGame.Instance.OnResume += CheckValidateUIAnimator;
        AnimatorSubscription();
        PlayerSubscription();
        // The null check prevents a second timer coroutine if TimerActivating's setter already
        // started one.
        if (TimerActivatingCoroutine == null)
        {
            TimerActivatingCoroutine = StartCoroutine(TimerActivatingEnumerator());
        }
    }

    void OnDisable()
    {
        if (TimerActivatingCoroutine != null)
        {
            StopCoroutine(TimerActivatingCoroutine);
            TimerActivatingCoroutine = null;
        }
        Game.UI.UIGame.Instance.OnResume -= CheckValidateUIAnimator;
        AnimatorUnsubscribing();
        OffGravityMultiplier();
        // Gravity is restored here because the coroutine that kept it scaled has just been
        // stopped.
        animationController.gravityMultiplier = 1f;
        PlayerUnsubscribing();
        if (scalerCoroutine != null)
        {
            StopCoroutine(scalerCoroutine);
        }
        // Leaves the game at normal speed even if a ramp was in progress.
        TimeScaler.SetDefault();
    }

    public void TriggerActivating(float time)
    {
        if (IsActivated)
        {
            Deactivate(time);
        }
        else
        {
            Activate(time);
        }
    }

    [SerializeField]
    private LightingManager Effect;
    [SerializeField]
    private Animator UI_Animator;
    private int UIEffectHash;
    [SerializeField]
    private SoundEffect soundEffect;

    private const float animationMultiplier = 1.25f;
    private const float soundPitch = 0.8f;

    private float forceAttenuation = 0.3f;
    private float _tempForce;

    public void Activate(float time)
    {
        // Requests made while the player is not on the ground are ignored.
        if (animationController.AnimOnGround)
        {
            IsActivated = true;
            OnActivate();
            _activateFunction(time);
        }
    }

    private Coroutine scalerCoroutine;

    void OnActivate()
    {
        // Every value multiplied here is divided back in OnDeactivate. An unmatched Activate or
        // Deactivate leaves these values drifted, e.g. an AttackDelay of 1.0 becomes 0.5 with
        // TargetTimeScale 0.5.
        player.OnCollisionKnockingTreshold *= animationMultiplier;
        animationController.AnimationMultiplier = animationMultiplier;
        PitchSoundEffect.AllPitch = soundPitch;
        Effect.gameObject.SetActive(true);
        UI_Animator.SetBool(UIEffectHash, true);
        soundEffect.Begin();
        WeaponController.CurrentWeapon.AttackDelay *= TargetTimeScale;
        if (WeaponController.CurrentWeapon is RangedWeapon)
        {
            (WeaponController.CurrentWeapon as RangedWeapon).RechargeDelay *= TargetTimeScale;
        }
    }

    void beginGapTimeScaling()
    {
        if (IsActivated)
        {
            // IsActivated stays true while the player is disabled, so endGapTimeScaling can resume
            // slow motion on re-enable.
            _deactivateFunction(longTime);
        }
    }

    void endGapTimeScaling()
    {
        if (IsActivated)
        {
            _activateFunction(shortTime);
        }
    }

    void _activateFunction(float time)
    {
        // currentPercent is 1 at normal speed and 0 at full slow motion. Scaling the duration by
        // it makes a half-finished ramp take only the remaining share of the time: with
        // TargetTimeScale 0.5 and timeScale 0.75, currentPercent is 0.5.
        float currentPercent = (TargetTimeScale - Time.timeScale) / (TargetTimeScale - 1);
        if (gameObject.activeSelf)
        {
            // Stops the previous ramp so that two coroutines never write timeScale at once.
            if (scalerCoroutine != null) StopCoroutine(scalerCoroutine);
            scalerCoroutine = StartCoroutine(TimeScaler.SetTarget(TargetTimeScale, time * currentPercent));
        }
    }

    public void Deactivate(float time)
    {
        // This does not check IsActivated, so callers must do so. Otherwise OnDeactivate divides
        // values that were never multiplied.
        OnDeactivate();
        IsActivated = false;
        _deactivateFunction(time);
    }

    void OnDeactivate()
    {
        player.OnCollisionKnockingTreshold /= animationMultiplier;
        animationController.AnimationMultiplier = 1f;
        // Example: at timeScale 0.25 the velocity is multiplied by 0.5.
        PlayerRigidbody.velocity *= Mathf.Sqrt(Time.timeScale);
        PitchSoundEffect.AllPitch = 1f;
        Effect.gameObject.SetActive(false);
        soundEffect.End();
        UI_Animator.SetBool(UIEffectHash, false);
        WeaponController.CurrentWeapon.AttackDelay /= TargetTimeScale;
        if (WeaponController.CurrentWeapon is RangedWeapon)
        {
            (WeaponController.CurrentWeapon as RangedWeapon).RechargeDelay /= TargetTimeScale;
        }
    }

    void _deactivateFunction(float time)
    {
        float currentPercent = (TargetTimeScale - Time.timeScale) / (TargetTimeScale - 1);
        if (gameObject.activeSelf)
        {
            if (scalerCoroutine != null) StopCoroutine(scalerCoroutine);
            // Uses the remaining distance back to 1: with TargetTimeScale 0.5 and timeScale 0.5,
            // currentPercent is 0 and the ramp takes the full time.
            scalerCoroutine = StartCoroutine(TimeScaler.SetDefault(time * (1 - currentPercent)));
        }
    }

    void UpdatePlayerState(StatsList stat)
    {
        // Stats other than these two are ignored.
        switch (stat)
        {
            case StatsList.AccelerationForce:
                TargetTimeScale = player.stats.GetPlayerStat(StatsList.AccelerationForce);
                break;
            case StatsList.AccelerationTime:
                MaxActivatingTime = player.stats.GetPlayerStat(StatsList.AccelerationTime);
                break;
            default:
                return;
        }
    }

    #endregion

    #region Coroutine

    IEnumerator TimerActivatingEnumerator()
    {
        float timer = 0f;
        // Example: with a 5 s limit, 2 s of active time gives TimerPercent 0.4. After
        // deactivation, the timer drains at the same unscaled rate. While timeScale is 0, the
        // timer freezes.
        while (enabled && gameObject.activeSelf)
        {
            if (TimerActivating && Time.timeScale != 0f)
            {
                if (IsActivated)
                {
                    timer += Time.unscaledDeltaTime;
                    if (timer > MaxActivatingTime)
                    {
                        // The timer is not reset here, so the next activation starts from the
                        // remaining budget as it drains.
                        Deactivate(shortTime);
                    }
                }
                else
                {
                    if (timer > 0)
                    {
                        timer -= Time.unscaledDeltaTime;
                        if (timer < 0)
                        {
                            timer = 0;
                        }
                    }
                }
                TimerPercent = timer / MaxActivatingTime;
            }
            yield return new WaitForEndOfFrame();
        }
    }

    #endregion

    #region Player events

    void VehicleDeactivate(bool InOutStatus)
    {
        // Entering or leaving a vehicle with a true flag ends slow motion instantly, with a
        // zero-length ramp.
        if (InOutStatus)
        {
            if (IsActivated)
            {
                Deactivate();
            }
        }
    }

    private Coroutine TimerActivatingCoroutine;

    void PlayerDied(float timeOfDeath)
    {
        if (IsActivated)
        {
            Deactivate();
        }
    }

    void Deactivate()
    {
        Deactivate(0);
    }

    void ChangeWeapon(Weapon oldWeapon, Weapon newWeapon)
    {
        if (IsActivated)
        {
            // Moves the slow-motion scaling from the old weapon to the new one, so that only the
            // current weapon carries it.
            oldWeapon.AttackDelay /= TargetTimeScale;
            if (oldWeapon is RangedWeapon)
            {
                (oldWeapon as RangedWeapon).RechargeDelay /= TargetTimeScale;
            }
            newWeapon.AttackDelay *= TargetTimeScale;
            if (newWeapon is RangedWeapon)
            {
                (newWeapon as RangedWeapon).RechargeDelay *= TargetTimeScale;
            }
        }
    }

    void CheckValidateUIAnimator()
    {
        // On resume, the UI animator's flag is resynced with IsActivated, but only if the animator
        // is active in the hierarchy.
        if (UI_Animator.gameObject.activeInHierarchy)
        {
            UI_Animator.SetBool(UIEffectHash, IsActivated);
        }
    }

    #endregion

    #region GUI button

    public void SwitchTimer()
    {
        TimerActivating = !TimerActivating;
    }

    #endregion
}
