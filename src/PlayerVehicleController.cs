/*
 * Drives a player-side vehicle each frame from an input controller. It fires the vehicle's weapons
 * and drones while input is down or held, moves its runner by the template's handling settings,
 * updates mission tags and adds travelled distance. Init subscribes to the chunk-passed,
 * zone-changed and transformation-spawned events, and CleanUp removes the same handlers, so the
 * two must stay paired. Activation depends on those events: a vehicle becomes active on passing a
 * chunk of its home zone.
 */
using DG.Tweening;
using UnityEngine;

public class PlayerVehicleController : BaseVehicleController
{
	/// <summary>
	/// SmoothDamp velocity state carried across ticks. handlingVelocity serves Fixed handling in
	/// both directions, positionVelocity serves Input handling in both, and distanceVelocity serves
	/// the horizontal distance follow.
	/// </summary>
	private float handlingVelocity;
	private float distanceVelocity;
	private float positionVelocity;
	/// <summary>
	/// Last drone count written to the mission tags; starting at -1 makes the first check differ
	/// from any count of zero or more.
	/// </summary>
	private int lastDroneCount = -1;

	public PlayerVehicleController(IInputController playerInput)
	{
		this.PlayerInput = playerInput;
	}

	public IInputController PlayerInput { get; private set; }

	/// <summary>
	/// A non-transformation starts inactive with no home zone and takes the session's active zone
	/// as home on the next passed chunk. A transformation with a forced zone change starts inactive
	/// with that zone as home; otherwise nothing is changed here.
	/// </summary>
	public override void Init(GameSessionModel gameSession, VehicleModel vehicle)
	{
		base.Init(gameSession, vehicle);

		this.GameSession.WorldBuilderStrategy.OnRoadChunkPassed.AddListener(this.OnRoadChunkPassed);
		this.GameSession.WorldBuilderStrategy.OnZoneChanged.AddListener(this.OnZoneChanged);

		this.GameSession.OnTransformationSpawned.AddListener(this.OnTransformationSpawned);

		if (!this.Model.IsTransformation)
		{
			this.Model.IsActive = false;
			this.Model.HomeZoneTemplate = null;
		}
		else if (this.Model.IsTransformation && this.Model.Template.forcedZoneChange != null)
		{
			this.Model.IsActive = false;
			this.Model.HomeZoneTemplate = this.Model.Template.forcedZoneChange;
		}
	}

	public override void CleanUp()
	{
		base.CleanUp();

		this.GameSession.WorldBuilderStrategy.OnRoadChunkPassed.RemoveListener(this.OnRoadChunkPassed);
		this.GameSession.WorldBuilderStrategy.OnZoneChanged.RemoveListener(this.OnZoneChanged);
		this.GameSession.OnTransformationSpawned.RemoveListener(this.OnTransformationSpawned);
	}

	/// <summary>
	/// Only transformations follow zone changes, and only Vehicle notifications; the Obstacle
	/// notification that HandleCollision fires for portals leaves the home zone alone.
	/// </summary>
	private void OnZoneChanged(com.torvinex.pangolin.config.ZoneTemplate zone, WorldBuilderStrategy.ZoneNotifyTypes notify)
	{
		if (this.Model.IsTransformation && notify == WorldBuilderStrategy.ZoneNotifyTypes.Vehicle)
		{
			this.Model.HomeZoneTemplate = zone;
		}
	}

	private void OnTransformationSpawned(VehicleModel model)
	{
		if (!this.Model.IsTransformation)
		{
			this.Model.IsActive = false;
		}
	}

	/// <summary>
	/// A non-transformation waits while a transformation is the session's active vehicle, and
	/// otherwise adopts the session's active zone as home. Any vehicle becomes active once a chunk
	/// from its home zone passes. For example, a transformation with forced zone Z stays inactive
	/// until a chunk whose Zone is Z goes by.
	/// </summary>
	private void OnRoadChunkPassed(RoadChunkModel chunk)
	{
		if (!this.Model.IsTransformation && this.GameSession.ActiveVehicle.IsTransformation)
		{
			return;
		}

		if (!this.Model.IsTransformation && this.Model.HomeZoneTemplate != this.GameSession.ActiveZoneTemplate)
		{
			this.Model.HomeZoneTemplate = this.GameSession.ActiveZoneTemplate;
		}

		if (chunk.Zone == this.Model.HomeZoneTemplate && !this.Model.IsActive)
		{
			this.Model.IsActive = true;
		}
	}

	/// <summary>
	/// A buff's mission tag stays set on the player's stats while the buff is active. Ending a
	/// screenWipe buff also triggers the session's ScreenWipe with the Buffs.Piercing flag.
	/// </summary>
	protected override void OnBuffActivated(com.torvinex.pangolin.config.BuffTemplate buff)
	{
		base.OnBuffActivated(buff);
		this.GameSession.Player.Stats.AddTag(buff.missionTag);
	}

	protected override void OnBuffDeactivated(com.torvinex.pangolin.config.BuffTemplate buff)
	{
		base.OnBuffDeactivated(buff);

		if (buff.screenWipe)
		{
			this.GameSession.ScreenWipe(this.Model, Buffs.Piercing);
		}
		this.GameSession.Player.Stats.RemoveTag(buff.missionTag);
	}

	public override void Tick(float deltaTime)
	{
		base.Tick(deltaTime);

		// Inactive or controller-less vehicles stop here after the base tick, so they neither
		// move, set tags, add distance nor get destroyed below.
		if (!this.Model.IsActive || this.Model.Controller == null)
		{
			return;
		}

		// Shooting and drone tags run only while Playing and alive; the movement and bookkeeping
		// below run in any state.
		if (this.GameSession.State == GameSessionModel.GameState.Playing && this.Model.Health.IsAlive)
		{
			int count = this.Model.GetDroneCount();
			// Tags are rewritten only when the count changes; a count of 3 or more clears all
			// three.
			if (count != this.lastDroneCount)
			{
				this.GameSession.Player.Stats.SetTag(com.torvinex.pangolin.config.MissionTagType.NoDroneActive, count == 0);
				this.GameSession.Player.Stats.SetTag(com.torvinex.pangolin.config.MissionTagType.OneDroneActive, count == 1);
				this.GameSession.Player.Stats.SetTag(com.torvinex.pangolin.config.MissionTagType.TwoDroneActive, count == 2);
				this.lastDroneCount = count;
			}

			if (this.PlayerInput.InputState == PlayerInputController.InputStates.Down ||
				this.PlayerInput.InputState == PlayerInputController.InputStates.Held)
			{
				if (this.Model.Template.weaponSystem != null)
				{
					for (int i = 0; i < this.Model.Template.weaponSystem.weaponHardpoints.Length; i++)
					{
						// Non-transformations skip hardpoints whose upgrade is locked. The
						// hardpoint index and its upgrade level pick the weapon, and buffs apply
						// only to affectedByBuffs hardpoints.
						if (!this.Model.IsTransformation &&
							!this.Model.IsUpgradeUnlocked(this.Model.Template.weaponSystem.weaponHardpoints[i].upgradeRef))
						{
							continue;
						}

						int upgradeLevel = this.Model.GetUpgradeLevel(this.Model.Template.weaponSystem.weaponHardpoints[i].upgradeRef);

						Buffable buffs = this.Model.Template.weaponSystem.weaponHardpoints[i].affectedByBuffs ? this.Model.Buffs : null;
						this.Model.Weapons.TryShoot(this.GameSession, 
													this.Model.Template.weaponSystem.weaponHardpoints[i], 
													this.Model.Weapons.GetWeapon(i, upgradeLevel), 
													buffs, 
													this.Model.Runner.Distance, 
													this.Model.Runner.Position);
					}

					// Drones sit inside the weapon-system check, so a template without one also
					// silences its drones. Empty drone slots are skipped, and drone hardpoints use
					// the vehicle's buffs.
					for (int i = 0; i < this.Model.Drones.Length; i++)
					{
						DroneModel drone = this.Model.Drones[i];
						if (drone == null)
						{
							continue;
						}

						for (int j = 0; j < drone.Template.weaponHardpoints.Length; j++)
						{
							int upgradeLevel = drone.GetUpgradeLevel(drone.Template.weaponHardpoints[j].upgradeRef);

							Buffable buffs = drone.Template.weaponHardpoints[j].affectedByBuffs ? this.Model.Buffs : null;
							drone.Weapons.TryShoot(this.GameSession, 
													drone.Template.weaponHardpoints[j], 
													drone.Weapons.GetWeapon(j, upgradeLevel), 
													buffs, 
													drone.runner.Distance, 
													drone.runner.Position);
						}
					}
				}
			}
		}

		// Horizontal handling steers Position and eases Distance toward the input's distance over
		// 0.25 s. Fixed eases Position to handlingPosition. Input scales the input position by
		// handlingMultiplier and snaps to it when handlingDelay is 0; otherwise it smooths over
		// that delay.
		if (this.Model.Template.handlingDirection == com.torvinex.pangolin.config.HandlingDirection.Horizontal)
		{
			switch (this.Model.Template.handlingType)
			{
				case com.torvinex.pangolin.config.HandlingType.Fixed:
					this.Model.Runner.Position = Mathf.SmoothDamp(this.Model.Runner.Position, this.Model.Template.handlingPosition,
																ref this.handlingVelocity, 0.25f);
					break;
				case com.torvinex.pangolin.config.HandlingType.Input:
					float pos = this.PlayerInput.Runner.Position * this.Model.Template.handlingMultiplier;
					this.Model.Runner.Position = this.Model.Template.handlingDelay == 0f ? pos : Mathf.SmoothDamp(this.Model.Runner.Position, pos,
						ref this.positionVelocity, this.Model.Template.handlingDelay);

					this.Model.Runner.LateralSpeed = this.PlayerInput.Runner.LateralSpeed;
					break;
				default:
					break;
			}
			this.Model.Runner.Distance = Mathf.SmoothDamp(this.Model.Runner.Distance, this.PlayerInput.Runner.Distance, ref this.distanceVelocity, 0.25f);
		}
		else if (this.Model.Template.handlingDirection == com.torvinex.pangolin.config.HandlingDirection.Vertical)
		{
			// The input's normalised x becomes a distance: its offset from 0.5 is scaled by
			// handlingMultiplier, mapped onto 1600 units and shifted back by half the worldSize.
			// With x 0.75, multiplier 2 and worldSize 800, the result is 1.0 × 1600 − 400 = 1200;
			// with x 0.5 it is 400.
			Vector2 normalisedPosition = this.PlayerInput.Runner.Normalised;
			float multiplierCentered = (normalisedPosition.x - 0.5f) * this.Model.Template.handlingMultiplier + 0.5f;
			float targetDistance = multiplierCentered * 1600f - this.Model.Template.worldSize * 0.5f;

			switch (this.Model.Template.handlingType)
			{
				// Fixed pins Position to 0 and eases Distance to handlingPosition; Input drives
				// Distance from the target above and pins Position to playerDriveDistance.
				case com.torvinex.pangolin.config.HandlingType.Fixed:
					this.Model.Runner.Distance = Mathf.SmoothDamp(this.Model.Runner.Distance, this.Model.Template.handlingPosition, ref
							this.handlingVelocity, 0.25f);
					this.Model.Runner.Position= 0;
					break;
				case com.torvinex.pangolin.config.HandlingType.Input:
					 this.Model.Runner.Distance = this.Model.Template.handlingDelay == 0f ? targetDistance : Mathf.SmoothDamp(this.Model.Runner.Distance, targetDistance, ref this.positionVelocity, this.Model.Template.handlingDelay);
					this.Model.Runner.LateralSpeed = this.PlayerInput.Runner.LateralSpeed;
					this.Model.Runner.Position = this.Model.Template.playerDriveDistance;
					break;
				default:
					break;
			}
		}


		// Lanes -2 to 2 map to InLane01 to InLane05, so any other lane clears all five. Health of
		// exactly 0.5 counts as high.
		if (!this.Model.IsTransformation)
		{
			PlayerStats stats = this.GameSession.Player.Stats;
			int lane = this.Model.Runner.Lane;

			stats.SetTag(com.torvinex.pangolin.config.MissionTagType.InLane01, lane == -2);
			stats.SetTag(com.torvinex.pangolin.config.MissionTagType.InLane02, lane == -1);
			stats.SetTag(com.torvinex.pangolin.config.MissionTagType.InLane03, lane == 0);
			stats.SetTag(com.torvinex.pangolin.config.MissionTagType.InLane04, lane == 1);
			stats.SetTag(com.torvinex.pangolin.config.MissionTagType.InLane05, lane == 2);

			stats.SetTag(com.torvinex.pangolin.config.MissionTagType.LowHealth, this.Model.Health.HealthPercentage < 0.5f);
			stats.SetTag(com.torvinex.pangolin.config.MissionTagType.HighHealth, this.Model.Health.HealthPercentage >= 0.5f);
		}

		// Distance goes to the profile in steps of 10 once the accumulator passes 10, and the
		// remainder is kept. For example, 9 plus 3 gives 12, which awards 10 and leaves 2. At most
		// one step is awarded per tick, so a larger surplus carries over to later ticks.
		float travelled = this.FinalMoveSpeed * this.GameSession.FinalDifficultyModifier * deltaTime;
		this.GameSession.DistanceTravelled += travelled;
		this.GameSession.DeltaTravelledAccumulator += travelled;
		if (this.GameSession.DeltaTravelledAccumulator > 10f)
		{
			App.Instance.Profile.Stats.Add(com.torvinex.pangolin.config.StatType.DistanceTravelled, 10, null);
			this.GameSession.DeltaTravelledAccumulator -= 10f;
		}

		// A dead vehicle resets the input's timescale before the session destroys its model.
		if (!this.Model.Health.IsAlive)
		{
			this.PlayerInput.CleanTimescale();
			this.GameSession.DestroyVehicleModel(this.Model);
		}
	}

	/// <summary>
	/// Only active vehicles score dodges, and only against vehicles or obstacles whose dodged stat
	/// is not None. The source's award delay is passed on.
	/// </summary>
	public override void HandleDodge(IDodgeable other, Vector3 position)
	{
		base.HandleDodge(other, position);

		if (!this.Model.IsActive) return;

		if (other is VehicleModel)
		{
			var vehicle = other as VehicleModel;
			if (vehicle.Template.DodgedStat != com.torvinex.pangolin.config.StatType.None)
				this.GameSession.AwardDodge(vehicle, vehicle.Template.DodgedStat, vehicle.Template.DodgeAwardDelay, position);
		}
		else if (other is ObstacleModel)
		{
			var obstacle = other as ObstacleModel;
			if (obstacle.Definition.DodgedStat != com.torvinex.pangolin.config.StatType.None)
				this.GameSession.AwardDodge(obstacle, obstacle.Definition.DodgedStat, obstacle.Definition.DodgeAwardDelay, position);
		}

	}

	/// <summary>
	/// Obstacles deal damage scaled by their damage modifier, add their on-hit buff, may fire a
	/// portal zone change and withdraw any pending dodge award. Contact with a vehicle here only
	/// withdraws its dodge award.
	/// </summary>
	public override void HandleCollision(ICollidable other)
	{
		base.HandleCollision(other);

		if (!this.Model.IsActive) return;

		if (other is PickupModel)
		{
			var pickup = other as PickupModel;
			this.CollectPickup(pickup);
		}
		else if (other is ObstacleModel)
		{
			var obstacle = other as ObstacleModel;
			this.Health.TakeDamage(obstacle.Definition.damage * obstacle.Buffs.DamageModifier, obstacle.GetDamageSource(), obstacle.Buffs.Piercing);
			this.Buffs.AddBuff(obstacle.Definition.onHitBuff);

			if (obstacle.Definition.portalDestination != null)
			{
				this.GameSession.WorldBuilderStrategy.OnZoneChanged.Fire(obstacle.Definition.portalDestination, WorldBuilderStrategy.ZoneNotifyTypes.Obstacle);
			}

			if (obstacle.Definition.DodgedStat != com.torvinex.pangolin.config.StatType.None)
				this.GameSession.UnawardDodge(obstacle);
		}
		else if (other is VehicleModel)
		{
			VehicleModel vehicle = other as VehicleModel;
			if (vehicle.Template.DodgedStat != com.torvinex.pangolin.config.StatType.None)
				this.GameSession.UnawardDodge(vehicle);
		}
	}
}
