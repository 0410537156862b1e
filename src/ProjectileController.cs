/*
 * Steers, moves and expires one pooled projectile per tick and tracks its hits. Init binds a
 * session and model, InitModel binds the input that Input targeting reads, and PoolReset clears
 * all of this for reuse. Tick picks a direction by target type and moves along it at the
 * definition's speed. Hits come through CollisionEventFromView, which forwards enemy contacts to
 * the session, and OnCollision, which records each target and counts hits.
 */
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;

public class ProjectileController : IPoolableModel, IController, ICollidable, IIdentifiable, ITickable
{
	public GameSessionModel GameSession;
	public ProjectileModel Model;

	private Vector3 directionVelocity;

	/// <summary>
	/// Instance ids of targets already hit; CollisionEventFromView ignores any vehicle listed here.
	/// </summary>
	private List<uint> registeredHitTargets = new List<uint>();

	public ProjectileController()
	{
	}

	public IInputController PlayerInput
	{
		get;
		private set;
	}

	public VehicleModel TargetModel
	{
		get;
		private set;
	}

	public uint InstanceId { get; set; }

	public void InitModel(IInputController playerInput)
	{
		this.PlayerInput = playerInput;
	}

	public void PoolReset()
	{
		this.GameSession = null;
		this.Model = null;
		this.PlayerInput = null;
		this.TargetModel = null;
		this.directionVelocity = new Vector3();
		this.registeredHitTargets.Clear();
	}

	public void Init(GameSessionModel gameSession, ProjectileModel bullet)
	{
		this.GameSession = gameSession;
		this.Model = bullet;
	}

	public virtual void CleanUp()
	{
		this.registeredHitTargets.Clear();
	}

	public void Tick(float deltaTime)
	{
		// Dropping a dead target lets the homing modes below pick a new one in this same tick.
		if (this.TargetModel != null && !this.TargetModel.Health.IsAlive)
		{
			this.TargetModel = null;
		}

		switch (this.Model.TargetType)
		{
			case com.torvinex.pangolin.config.TargetType.Fixed:
			{
				break;
			}
			case com.torvinex.pangolin.config.TargetType.Input:
			{
				// Pushes forward by team: Friendly goes up and others go down. The lateral offset
				// toward the input position replaces x, and the vector is normalised after.
				Vector3 desiredDirection = this.Model.Definition.speed * 0.5f * (this.Model.Team == Teams.Friendly ? Vector3.up : -Vector3.up);
				desiredDirection.x = this.PlayerInput.Runner.Position - this.Model.Runner.Position;

				// Example: speed 10 and a lateral offset of 5 give (5, 5, 0), normalised to about
				// (0.71, 0.71, 0).
				this.Model.Direction = Vector3.SmoothDamp(this.Model.Direction, desiredDirection.normalized, ref this.directionVelocity, 0.15f);
				// Angle is 0 when heading straight up and positive when turning left; a heading of
				// (1, 0) gives -90.
				this.Model.Angle = Mathf.Rad2Deg * Mathf.Atan2(-this.Model.Direction.x, this.Model.Direction.y);
				break;
			}
			case com.torvinex.pangolin.config.TargetType.HomingNearest:
			{
				// Homing modes choose a target once and keep it until it dies; steering toward it
				// happens after the switch.
				if (this.TargetModel == null)
				{
					this.TargetModel = this.FindNearestTarget();
				}
				break;
			}
			case com.torvinex.pangolin.config.TargetType.HomingFurthest:
			{
				if (this.TargetModel == null)
				{
					this.TargetModel = this.FindFurthestTarget();
				}
				break;
			}
			case com.torvinex.pangolin.config.TargetType.HomingRandom:
			{
				if (this.TargetModel == null)
				{
					this.TargetModel = this.FindRandomTarget();
				}
				break;
			}
			case com.torvinex.pangolin.config.TargetType.Random:
			{
				Vector3 desiredDirection = this.Model.Definition.speed * 0.5f * (this.Model.Team == Teams.Friendly ? Vector3.up : -Vector3.up);

				// RandomNumber is scaled by half the road width to give the lateral aim point.
				var aimPosition = this.Model.RandomNumber * PlayerInputController.RoadWidth * 0.5f;
				// Example: a RandomNumber of 0.5 and a road width of 4 aim at lateral position 1.
				desiredDirection.x = aimPosition - this.Model.Runner.Position;

				this.Model.Direction = Vector3.SmoothDamp(this.Model.Direction, desiredDirection.normalized, ref this.directionVelocity, 0.15f);
				this.Model.Angle = Mathf.Rad2Deg * Mathf.Atan2(-this.Model.Direction.x, this.Model.Direction.y);
				break;
			}
		}

		// Steers straight at the target's position and distance with the same 0.15 s smoothing;
		// with no enemy found, the direction is left as it was.
		if (this.TargetModel != null && this.TargetModel.Health.IsAlive)
		{
			Vector3 targetDirection = Vector3.zero;
			targetDirection.x = this.TargetModel.Runner.Position - this.Model.Runner.Position;
			targetDirection.y = this.TargetModel.Runner.Distance - this.Model.Runner.Distance;

			this.Model.Direction = Vector3.SmoothDamp(this.Model.Direction, targetDirection.normalized, ref this.directionVelocity, 0.15f);
			this.Model.Angle = Mathf.Rad2Deg * Mathf.Atan2(-this.Model.Direction.x, this.Model.Direction.y);
		}

		// Direction is eased toward unit vectors, so each step approaches speed times deltaTime;
		// Fixed projectiles keep their initial direction.
		this.Model.Runner.Position = this.Model.Runner.Position + this.Model.Direction.x * this.Model.Definition.speed * deltaTime;
		this.Model.Runner.Distance = this.Model.Runner.Distance + this.Model.Direction.y * this.Model.Definition.speed * deltaTime;
		this.Model.Duration += deltaTime;
		// Lifetime limit: once Duration passes 2.5, the projectile is destroyed regardless of
		// hits.
		if (this.Model.Duration > 2.5f)
		{
			this.GameSession.DestroyProjectileModel(this.Model, true);
		}
	}

	/// <summary>
	/// Picks the enemy vehicle with the smallest squared distance, which ranks candidates like true
	/// distance without a square root; null when there is none.
	/// </summary>
	private VehicleModel FindNearestTarget()
	{
		VehicleModel result = null;
		float shortestRange = float.MaxValue;

		foreach (VehicleModel candidate in this.GameSession.Vehicles)
		{
			if (candidate.Team != this.Model.Team)
			{
				float currentRange = (candidate.Runner.Location - this.Model.Runner.Location).sqrMagnitude;

				if (currentRange < shortestRange)
				{
					shortestRange = currentRange;
					result = candidate;
				}
			}

		}

		return result;
	}

	private VehicleModel FindFurthestTarget()
	{
		VehicleModel result = null;
		// Starting from float.MinValue lets the first enemy always be taken; the result is null if
		// there are none.
		float longestRange = float.MinValue;

		foreach (VehicleModel candidate in this.GameSession.Vehicles)
		{
			if (candidate.Team != this.Model.Team)
			{
				float currentRange = (candidate.Runner.Location - this.Model.Runner.Location).sqrMagnitude;

				if (currentRange > longestRange)
				{
					longestRange = currentRange;
					result = candidate;
				}
			}
		}

		return result;
	}

	private VehicleModel FindRandomTarget()
	{
		List<VehicleModel> candidates = this.GameSession.Vehicles.FindAll(s => s.Team != this.Model.Team);

		if (candidates.Count == 0)
		{
			return null;
		}

		// Unity's integer Random.Range excludes its upper bound, so the index stays within the
		// list.
		int randomIndex = Random.Range(0, candidates.Count);
		return candidates[randomIndex];
	}

	public virtual void CollisionEventFromView(VehicleModel vehicle, Vector3 point)
	{
		// Only enemy vehicles not already hit are forwarded; recording the hit is left to
		// OnCollision.
		if (vehicle != null && vehicle.Team != this.Model.Team)
		{
			if (this.registeredHitTargets.Contains(vehicle.InstanceId))
			{
				return;
			}
            
			this.GameSession.CollisionBulletHitsVehicle(Model, vehicle, point);
		}
	}

    public DamageSource GetDamageSource()
    {
        // id is the weapon's id, or null when the model or its weapon is missing.
        return new DamageSource { type = "projectile", id = this.Model != null && this.Model.Weapon != null ? this.Model.Weapon.id : null };
    }

    public void OnCollision(ICollidable other)
	{
		this.registeredHitTargets.Add(other.InstanceId);
		this.Model.HitsRegistered++;

		// An allowedHits of -1 means unlimited; with allowedHits 2, the second registered hit
		// destroys the projectile.
		if (this.Model.Definition.allowedHits != -1 && this.Model.HitsRegistered >= this.Model.Definition.allowedHits)
		{
			this.GameSession.DestroyProjectileModel(this.Model, true);
		}
	}
}
