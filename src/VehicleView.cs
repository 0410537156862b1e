/*
 * Presents one vehicle from its VehicleModel and keeps the scene in step with it. MakeView
 * resolves the prefab, which an event can override, takes a pooled instance and runs Init. It then
 * applies the event decal, records the prefab collider size and spawns weapon and armor views.
 * Init scales the sprite, subscribes to model, health, buff and session events, and creates
 * trackers, destruction overlays and the shield. Those events drive hit flashes, the health bar,
 * destruction levels, buff effects and the score popup. Tick copies position, tilt and collider
 * scale and ticks weapons, and OnPoolSleep releases pooled children and unsubscribes.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using com.torvinex.pangolin.config;
using com.torvinex.utils;

public class VehicleView : MonoBehaviour, ITickable, IPoolableGameObject
{
    [SerializeField]
    private bool                                IsBoss                              = false;
    [SerializeField]
    private bool                                FlashOnHit                          = false;
    [SerializeField]
    private Color                               FlashColor                          = Color.red;
    [SerializeField]
    private bool                                ShowLateralMovement                 = true;

    /// <summary>
    /// MakeView places this from the weapon system's mount position and distance divided by 100.
    /// </summary>
    public Transform                            WeaponMountSprite                   = null;

    /// <summary>
    /// Tick resizes this each frame from BaseColliderSize times the buff collision modifier.
    /// </summary>
    [SerializeField]
    private BoxCollider2D                       DamageCollider                      = null;
    [SerializeField]
    public SpriteRenderer                   LeagueDecal                         = null;

    //concealed gameobjects
    private ProgressBar                         HealthProgress                      = null;
    private WorldTrackingUI                     HealthBarWorldTracker               = null;
    private Text                                ScoreText                           = null;
    private WorldTrackingUI                     ScoreWorldTracker                   = null;

    /// <summary>
    /// Holds one pooled effect per buff template; it is emptied on death and on pool sleep.
    /// </summary>
    private Dictionary<BuffTemplate, PooledGameObject>
                                                BuffEffectsCache                    = new Dictionary<BuffTemplate, PooledGameObject>();

    private List<WeaponView>                    Weapons                             = new List< WeaponView >();

    /// <summary>
    /// SmoothDamp state for the visual tilt; the velocity field must persist between Ticks for the
    /// smoothing to work.
    /// </summary>
    private float                               LateralAngle                        = 0;
    private float                               LateralAngleVelocity                = 0;

    /// <summary>
    /// Read from the prefab rather than this instance, so a collider already scaled by Tick on a
    /// reused instance does not compound the modifier.
    /// </summary>
    private Vector2                             BaseColliderSize;
    /// <summary>
    /// Font size captured when the score tracker is created; crit popups scale from it, not from
    /// the previous popup's size.
    /// </summary>
    private float                               ScoreFontSize;

    /// <summary>
    /// Rebuilt in InitDestruction on every Init, index-aligned with the template's destruction
    /// levels, which OnHealthChanged relies on.
    /// </summary>
    public List<GameObject>                     DestructionLevels                   = new List<GameObject>();


    //if we have a object that has an associated shield - use this
    private PooledGameObject                    ShieldInstance                      = null;


    public VehicleModel Model { get; private set; }

    public GameObjectPool Pool { get; private set; }

    public PooledGameObject PooledObject { get; private set; }

    public SpriteRenderer Sprite { get; private set; }

    public ArmorView ArmorView { get; private set; }

    //This is used to keep track if we re-used a pooled object after its been returned to the pool. Returning the pool and reusing it will cause issues between hookups
    // if its returned (for whatever reason) like someone clearing the pool (nexus), or object pool being cleared due to memory.
    // Whats likely happening is we are getting the wrong object and will cause mutliple chaos
    private uint                                modelInstanceId                     = 0;
    public bool                                 ModelValid
    {
        get
        {
            // VehicleCollisionEvent checks this before reporting a hit.
            return Model != null && Model.InstanceId == modelInstanceId;
        }
    }

    //Delegates
    private Action<BuffTemplate>                buffActivated;
    /// <summary>
    /// Together with buffActivated, these are created on first Init and reused after, so
    /// RemoveListener in OnPoolSleep gets the same delegate instances that were added.
    /// </summary>
    private Action<BuffTemplate>                buffDeactivated;
    private Action<float, float>                onHealthChanged;
    private Action<DamageSource>                onDeath;
    private Action                              onShieldActivated;
    private Action                              onShieldDepleted;
    private Action<bool>                        onActiveChanged;
    private Action<GameSessionModel.GameState>  onStateChanged;

    #region Statics
    public static VehicleView MakeView(VehicleModel model, GameObject parent, GameObjectPool pool)
    {
        string prefabPath           = model.Template.prefab;
        // With an event override, the prefab comes from the active event profile instead of the
        // template.
        bool isEventOverride        = model.Template.eventPrefabOverride != EventPrefabOverrideType.None;
        if(isEventOverride)
        {
            prefabPath              = App.Instance.Profile.Events.GetEventPrefabPath(model.Template.eventPrefabOverride);
        }

        VehicleView prefab          = ResourceCache.Load<VehicleView>(prefabPath);
		if(prefab == null)
		{
			Debug.LogError("FAILED to load " + model.Template.prefab);
			return null;
		}
        
        // The instance is parented before Init so transform-relative setup in Init works under the
        // final parent.
        PooledGameObject instance   = pool.TryGet(prefab.gameObject, null);

        instance.transform.SetParent(parent.transform, false);

        VehicleView view            = instance.gameObject.GetComponent<VehicleView>();
        view.Init(model, pool);

        // Runs after Init because Init sets LeagueDecal to the league gang icon, and the event
        // decal must replace it.
        if(isEventOverride)
        {
            OverrideEventVehicleLook(instance);
        }

        // Set after Init, so the first Tick can resize the collider.
        view.BaseColliderSize       = prefab.DamageCollider.size;

        if(view.WeaponMountSprite != null)
        {
            view.WeaponMountSprite.localPosition            = (new Vector3(model.Template.weaponSystem.MountPosition, model.Template.weaponSystem.MountDistance)) / 100;
        }

        // Only player vehicles that are not transformations skip hardpoints whose upgrade is
        // locked. Index i is still passed to GetWeapon, so hardpoint and weapon slot stay aligned.
        if(model.Template.weaponSystem != null)
        {
            for(int i = 0; i < model.Template.weaponSystem.weaponHardpoints.Length; i++)
            {
                //filter out the weapons that are not unlocked yet
                if(model.IsPlayer && !model.IsTransformation && !model.IsUpgradeUnlocked(model.Template.weaponSystem.weaponHardpoints[i].upgradeRef))
                {
                    continue;
                }

                int upgradeLevel            = model.GetUpgradeLevel(model.Template.weaponSystem.weaponHardpoints[i].upgradeRef);
                WeaponTemplate equippedWpn  = model.Weapons.GetWeapon(i, upgradeLevel);

                if(equippedWpn != null)
                {
                    // Weapon views are parented to this vehicle's instance, collected in Weapons,
                    // ticked from Tick and released in OnPoolSleep.
                    WeaponView weaponView       = WeaponView.MakeView(model.Weapons, model.Template.weaponSystem.weaponHardpoints[i], equippedWpn, instance.gameObject, pool);
                    if(weaponView != null)
                    {
                        view.Weapons.Add(weaponView);
                    }
                }                
            }
        }

        if(!string.IsNullOrEmpty(model.Template.armorPrefab))
        {
            // global:: is needed because the ArmorView property shadows the ArmorView type name
            // here.
            view.ArmorView          = global::ArmorView.MakeView(model, view.gameObject, pool);
        }

        return view;
    }

    /// <summary>
    /// Uses the active event's decal sprite and optional hex tint. The decal is hidden when the
    /// event has no decal sprite, and nothing happens if the prefab has no LeagueDecal.
    /// </summary>
    private static void OverrideEventVehicleLook(PooledGameObject vehicleInstance)
    {
        EventTemplate et = GameConfigHandler.Instance.Data.GetEventDatabaseById(App.Instance.Profile.Events.ActiveEvent.ActiveEvent);
        VehicleView v = vehicleInstance.gameObject.GetComponent<VehicleView>();

        if( v.LeagueDecal != null)
        {
            if(!string.IsNullOrEmpty(et.DecalSprite))
            {
                v.LeagueDecal.sprite = ResourceCache.Load<Sprite>(et.DecalSprite);
                v.LeagueDecal.gameObject.SetActive(true);
                if( !String.IsNullOrEmpty( et.DecalTint ) )
                {
                    v.LeagueDecal.color = UnityStringUtils.GetColorFromHexString(et.DecalTint);
                }
            }
            else
            {
                v.LeagueDecal.gameObject.SetActive(false);
            }
        }
    }
    #endregion

    #region ITickable
    public virtual void Init(VehicleModel model, GameObjectPool pool)
    {
        Model = model;
        // The model's InstanceId is captured so ModelValid can later detect a different model on
        // this reused instance.
        modelInstanceId = model.InstanceId;
        Pool = pool;

        Sprite = GetComponent<SpriteRenderer>();

        // Scale the unit reletive to the world size
        float finalScale = ViewManager.CalculateWorldScale(Model.Template.worldSize, Sprite.sprite.bounds.size.y);
        transform.localScale = new Vector3(finalScale, finalScale, 1);
        
        // The ?? assignment creates each handler delegate once per component; later Inits reuse
        // it.
        Model.Buffs.OnBuffActivatedEvent.AddListener(buffActivated ?? (buffActivated = BuffActivated));
        Model.Buffs.OnBuffDeactivatedEvent.AddListener(buffDeactivated ?? (buffDeactivated = BuffDeactivated));
		Model.Health.OnHealthChanged.AddListener(onHealthChanged ?? (onHealthChanged = OnHealthChanged));
        Model.Health.OnDeath.AddListener(onDeath ?? (onDeath = OnDeath));
        Model.Health.OnShieldActivated.AddListener(onShieldActivated ?? (onShieldActivated = OnShieldActivated));
        Model.Health.OnShieldDepleted.AddListener(onShieldDepleted ?? (onShieldDepleted = OnShieldDepleted));
        Model.OnActiveChanged.AddListener(onActiveChanged ?? (onActiveChanged = OnActiveChanged));
        Model.GameSession.OnStateChanged.AddListener(onStateChanged ?? (onStateChanged = OnStateChanged));

        // Trackers and destruction overlays are rebuilt on every Init, because a pooled instance
        // may carry state from its previous vehicle.
        InitTrackers();
        InitDestruction();

        // The shield is placed half the vehicle's world size above it and stays hidden until
        // OnShieldActivated.
        if (!string.IsNullOrEmpty(Model.Template.shieldPrefab))
        {
            var shieldPrefab = ResourceCache.Load<GameObject>(Model.Template.shieldPrefab);
            if (shieldPrefab != null)
            {
                ShieldInstance = Pool.TryGet(shieldPrefab, transform);
                ShieldInstance.transform.position = transform.position + new Vector3(0, Model.Template.worldSize * 0.5f, 0);
                ShieldInstance.transform.localScale = shieldPrefab.transform.localScale;
                ShieldInstance.gameObject.SetActive(false);
            }
        }

        // Applies the skin and livery colours from the vehicle definition to the sprite.
        VehicleSpriteUtil.SetupColours(Sprite, Model.Template, Model.Definition.CurrentSkin, Model.Definition.CurrentLivery);

        // Objects have to be activated AFTER Model hookup as view controller lifecycle handles the calling of View.Init()
        gameObject.SetActive(Model.IsActive);

        if (!string.IsNullOrEmpty(Model.Template.SFXLoop))
        {
            // The loop sound started here is stopped in OnPoolSleep.
            App.Instance.Sound.Play(Model.Template.SFXLoop);
        }

        if(LeagueDecal != null)
        {
            // Every vehicle with a decal shows the profile's current league gang icon, unless an
            // event override replaces it afterward.
            LeagueRoomTemplate league = GameConfigHandler.Instance.GetLeagueRoom(App.Instance.Profile.LeagueTier);
            LeagueDecal.sprite = ResourceCache.Load<Sprite>(league.GangIcon);
        }
    }


    private void OnStateChanged(GameSessionModel.GameState state)
    {
        if (Model.IsPlayer && state == GameSessionModel.GameState.StageComplete)
        {
            // Do a nice rotation anim
            ShowLateralMovement = false;
            // Tilts to -50 degrees over 1.15 s after a 0.4 s delay; with ShowLateralMovement off,
            // Tick no longer overwrites the rotation.
            transform.DORotate(new Vector3(0, 0, -50), 1.15f).SetDelay(0.4f).SetEase(Ease.InOutQuad);
        }
        else if (Model.IsPlayer && state == GameSessionModel.GameState.Playing)
        {
            // The next stage: Tick turns the vehicle back with its lateral tilt.
            ShowLateralMovement = true;
        }
    }

    private void OnActiveChanged(bool active)
    {
        gameObject.SetActive(active);
    }

    /// <summary>
    /// Destroys overlays left from this instance's previous use, then creates one inactive overlay
    /// per destruction level. OnHealthChanged switches them on by health.
    /// </summary>
    private void InitDestruction()
    {
        if (DestructionLevels.Count > 0)
        {
            for (int i = 0; i < DestructionLevels.Count; i++)
            {
                UnityEngine.Object.DestroyObject(DestructionLevels[i]);
            }
            DestructionLevels.Clear();
        }

        if (Model.Template.destruction != null)
        {            
            foreach (DestructionItem item in Model.Template.destruction.destructionLevels)
            {
                var instance = Instantiate(ResourceCache.Load<GameObject>(item.prefab));
                instance.transform.SetParent(transform, false);
                instance.SetActive(false);
                DestructionLevels.Add(instance);
            }
        }
    }

    /// <summary>
    /// Non-player vehicles get a health bar from the root UI pool, hidden until first damage. A
    /// score tracker is made only while the session has an active vehicle, is kept across pool
    /// reuse, and is retargeted and hidden on each Init.
    /// </summary>
    private void InitTrackers()
    {
        if (HealthBarWorldTracker == null && !Model.IsPlayer)
        {
            WorldTrackingUI prefab = ResourceCache.Load<WorldTrackingUI>(IsBoss ? "UIPrefabs/HealthBarPrefabBoss" : "UIPrefabs/HealthBarPrefab");
            
            HealthBarWorldTracker = App.Instance.RootUI.Pool.TryGetC<WorldTrackingUI>(prefab, App.Instance.RootUI.BottomLayer);
            HealthBarWorldTracker.transform.localScale = new Vector3(1, 1, 1);
            HealthBarWorldTracker.Track(transform, Vector2.zero, Vector3.zero);

            HealthProgress = HealthBarWorldTracker.GetComponentInChildren<ProgressBar>();
        }

        if (HealthBarWorldTracker != null)
        {
            HealthBarWorldTracker.gameObject.SetActive(false);
        }

        if (Model.GameSession.ActiveVehicle != null)
        {
            if (ScoreWorldTracker == null)
            {
                WorldTrackingUI prefab = ResourceCache.Load<WorldTrackingUI>("UIPrefabs/ScorePrefab");
                ScoreWorldTracker = Pool.TryGetC<WorldTrackingUI>(prefab, App.Instance.RootUI.BottomLayer);
                ScoreWorldTracker.transform.localScale = new Vector3(1, 1, 1);

                ScoreText = ScoreWorldTracker.GetComponentInChildren<Text>();
                ScoreFontSize = ScoreText.fontSize;
            }

            ScoreWorldTracker.Track(transform, Vector2.zero, Vector3.zero);
            ScoreWorldTracker.gameObject.SetActive(false);
        }
    }

    private void OnDeath(DamageSource damageSource)
    {
        // Score is pointsValue times the active vehicle's score modifier, truncated: 150 points at
        // 1.5 gives 225, and 0 when there is no active vehicle.
        long score = Model.GameSession.ActiveVehicle == null ? 0 : (long)(Model.Template.pointsValue * (double)Model.GameSession.ActiveVehicle.Buffs.ScoreModifier);

        if (ScoreText != null && score > 0)
        {
            ScoreWorldTracker.gameObject.SetActive(true);
            bool isCrit = Model.GameSession.ActiveVehicle.Buffs.Critical;
            ScoreText.color = isCrit ? new Color32(76, 202, 255, 255) : new Color32(255, 255, 255, 255);
            // A crit popup is 1.35 times the captured font size, so 20 becomes 27, and uses a
            // different colour; otherwise the base size and white are restored.
            ScoreText.fontSize = isCrit ? Mathf.RoundToInt(ScoreFontSize * 1.35f) : Mathf.RoundToInt(ScoreFontSize);
            ScoreText.text = string.Format("+{0}", ScoreTracker.GetCommaShortenedScore(score, false));
            ScoreWorldTracker.LoseTracking();
        }

        // Buff effects are released at death rather than waiting for pool sleep.
        foreach (KeyValuePair<BuffTemplate, PooledGameObject> buff in BuffEffectsCache)
        {
            if (buff.Value != null)
            {
                buff.Value.Release();
            }
        }
        BuffEffectsCache.Clear();
    }

	private void OnHealthChanged(float newHealth, float change)
	{
		// Take damage
		if (change > 0f)
        {
            if(FlashOnHit)
            {
                // Flash sprite to the flash colour on hit
                Sprite.color = Color.white;
                // From() tweens from FlashColor back to the white set just above over 0.15 s.
                Sprite.DOColor(FlashColor, 0.15f).SetEase(Ease.InOutQuad).From();
            }
		}

        // The health bar shows only once health drops below full and then follows each change.
        if (Model.Health.HealthPercentage < 1f && HealthBarWorldTracker != null)
        {
            HealthBarWorldTracker.gameObject.SetActive(true);
            HealthBarWorldTracker.UpdateTracking();
            HealthProgress.Value           = Model.Health.HealthPercentage;
        }

        // A level is active when health is above its minimum and at most its maximum. With levels
        // 0.5 to 1.0 and 0 to 0.5, health 0.5 shows only the second.
        if (Model.Template.destruction != null)
        {
            for (int i = 0; i < Model.Template.destruction.destructionLevels.Length; i++)
            {
                float healthPercent = Model.Health.HealthPercentage;
                DestructionItem item  = Model.Template.destruction.destructionLevels[i];
                DestructionLevels[i].SetActive(healthPercent > item.minHealthThreshold && healthPercent <= item.maxHealthThreshold);
            }
        }
	}

    private void BuffActivated(BuffTemplate buff)
    {
        // A non-single-use buff that already has an effect is skipped. Each single-use activation
        // spawns a new effect, and the cache keeps the newest.
        if (buff.lifeTimeType != BuffLifetimeType.SingleUse && BuffEffectsCache.ContainsKey(buff))
        {
            return;
        }

        if (!string.IsNullOrEmpty(buff.effect))
        {
            GameObject prefab = ResourceCache.Load<GameObject>(buff.effect);

            if (prefab == null)
            {
                return;
            }

            PooledGameObject instance = Pool.TryGet(prefab, transform);

            if (instance == null)
            {
                return;
            }

            instance.transform.localScale = prefab.transform.localScale;
            // The effect sits on the vehicle's centre line, offset by a fraction of its world
            // size.
            instance.transform.localPosition = new Vector3(0, Model.Template.worldSize * 0.005f, 0);

            BuffEffectsCache[buff] = instance;
        }
    }

    private void BuffDeactivated(BuffTemplate buff)
    {
        if (!BuffEffectsCache.ContainsKey(buff))
        {
            return;
        }

        // With more than one stack left, the effect stays, so only the last stack's removal
        // releases it.
        if (Model.Buffs.GetStackCount(buff) > 1)
        {
            // Keep effect while has multiple stacks
            return;
        }

        BuffEffectsCache[buff].Release();
        BuffEffectsCache.Remove(buff);
    }

    public void Tick(float deltaTime)
    {
        // Hack. Fixes bug where weapons try to tick when the views are released from the pool
        if ((this == null) || (transform == null) || (Model == null) || (Model.Runner == null))
        {
            return;
        }

        // Runner Position maps to x and Distance to y.
        transform.position = new Vector3(Model.Runner.Position, Model.Runner.Distance, 0);

        if(ShowLateralMovement)
        {
            // Target tilt is lateral speed / 15, clamped to ±1, times 5 degrees: speed 7.5 targets
            // 2.5 degrees, approached with a 0.05 s smooth time.
            LateralAngle = Mathf.SmoothDamp(LateralAngle, Mathf.Clamp(Model.Runner.LateralSpeed / 15, -1, 1) * 5, ref LateralAngleVelocity, 0.05f);
            transform.rotation = Quaternion.Euler(0, 0, LateralAngle);
        }

        if (DamageCollider != null && Model.Buffs != null)
        {
            // The collider is sized from BaseColliderSize and the current buff collision modifier.
            DamageCollider.size = BaseColliderSize * Model.Buffs.CollisionScaleModifier;
        }

        if(Weapons != null)
        {
            for (int i = 0; i < Weapons.Count; i++)
            {
                var weapon = Weapons[i];
                if (weapon == null)
                    continue;

                weapon.Tick(deltaTime);
            }
        }
    }

    /// <summary>
    /// Spawns the explosion unparented at the vehicle's position so it is not released with the
    /// vehicle. The sound plays only when the prefab loaded.
    /// </summary>
    public void Explode()
    {
        if (string.IsNullOrEmpty(Model.Template.explosionPrefab))
        {
            // No explosion
            return;
        }

        var prefab = ResourceCache.Load<GameObject>(Model.Template.explosionPrefab);

		if(prefab == null)
		{
			Debug.LogError("FAILED to load explosion " + Model.Template.explosionPrefab);
		}
		else
		{
			var instance = Pool.TryGet(prefab, null);
			instance.transform.position = transform.position;

            if (!string.IsNullOrEmpty(Model.Template.explosionSfx))
            {
                App.Instance.Sound.Play(Model.Template.explosionSfx);
            }
		}
    }
    #endregion

    #region IPoolableGameObject
    public void OnPoolAwake()
    {
        if(PooledObject == null)
        {
            PooledObject = GetComponent<PooledGameObject>();
        }
    }

    /// <summary>
    /// Weapons, shield, buff effects, listeners and the health bar are released here; the score
    /// tracker is kept for reuse and only released in OnDestroy.
    /// </summary>
    public void OnPoolSleep()
    {
        // Weapon views are returned to the pool here; MakeView creates new ones for the next use.
        foreach (WeaponView weapon in Weapons)
        {
            weapon.PooledObject.Release();
        }

        Weapons.Clear();

        ReleaseHealthTracker();

        if (ShieldInstance != null)
        {
            ShieldInstance.Release();
            ShieldInstance = null;
        }

        foreach (PooledGameObject effect in BuffEffectsCache.Values)
        {
            effect.Release();
        }
        BuffEffectsCache.Clear();

        // Stops the loop sound started in Init.
        if (!string.IsNullOrEmpty(Model.Template.SFXLoop))
        {
            App.Instance.Sound.Stop(Model.Template.SFXLoop);
        }

        // Model unhook
        Model.Buffs.OnBuffActivatedEvent.RemoveListener(buffActivated);
        Model.Buffs.OnBuffDeactivatedEvent.RemoveListener(buffDeactivated);
        Model.Health.OnHealthChanged.RemoveListener(onHealthChanged);
		Model.Health.OnDeath.RemoveListener(onDeath);
        Model.Health.OnShieldActivated.RemoveListener(onShieldActivated);
        Model.Health.OnShieldDepleted.RemoveListener(onShieldDepleted);
        Model.GameSession.OnStateChanged.RemoveListener(onStateChanged);
        Model.OnActiveChanged.RemoveListener(onActiveChanged);
        // Clearing Model makes ModelValid false and makes Tick return early until the next Init.
        Model = null;
    }

    private void OnDestroy()
    {
        // The score tracker survives pool reuse, so it is released only when the object is
        // destroyed.
        ReleaseHealthTracker();
        ReleaseScoreTracker();
    }

    private void ReleaseScoreTracker()
    {
        if (ScoreWorldTracker)
        {
            ScoreWorldTracker.Release();
            ScoreWorldTracker = null;
        }
    }

    private void ReleaseHealthTracker()
    {
        if (HealthBarWorldTracker != null)
        {
            HealthBarWorldTracker.Release();
            HealthBarWorldTracker = null;
        }
    }
    #endregion

    private void OnShieldDepleted()
    {
        // Both shield handlers do nothing when the template had no shield prefab or it failed to
        // load.
        if (ShieldInstance != null)
        {
            ShieldInstance.gameObject.SetActive(false);
        }
    }

    private void OnShieldActivated()
    {
        if (ShieldInstance != null)
        {
            ShieldInstance.gameObject.SetActive(true);
        }
    }

    #region IPoolableGameObject impl
    /// <summary>
    /// Explicit interface member that exposes this component's GameObject to the pool.
    /// </summary>
    GameObject IPoolableGameObject.gameObject
    {
        get { return this.gameObject; }
    }
    #endregion
}
