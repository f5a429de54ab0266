/*
 * Drives the player ball's physics and its basket detection. The ball starts kinematic and turns
 * dynamic on its first FirstImpulse or AddImpulse call. Each impulse clears velocity, mirrors the
 * horizontal force by direction and adds random spin. Trigger and collision callbacks track
 * whether the ball entered a hoop while falling and when it first hit a hoop panel, then report
 * the basket, perfect or not, to GameManager and AchievementManager. Burn state is forwarded to
 * the BallSkin that Awake fetches from the same GameObject.
 */
using UnityEngine;
using DG.Tweening;
using System;

public class Ball : MonoBehaviour
{
	[Serializable]
	public class EditorReferences
	{
		public bool overrideGameForce = false;
		public Rigidbody2D rigid2d;
		public Vector2 overrideFirstImpulse = Vector2.zero;
		public Vector2 overrideImpulse = Vector2.zero;

		public float perfectShotDelay = 0.3f;
		public Transform shadow;
	}

	[SerializeField]
	public EditorReferences references = new EditorReferences();

	/// <summary>
	/// Sign applied to horizontal force and spin. It is set through UpdateBallDirection and is -1
	/// until then.
	/// </summary>
	protected int direction = -1;

	protected float firstCollisionTime = 0;
	protected bool hasCollisionOccured = false;
	protected bool hasEnteredHoop = false;

	protected bool isBurning = false;
	protected Hoop lastHoop;

	protected BallSkin skin;
	protected Tween touchTween;

	public virtual void AddImpulse(Vector3 force)
	{
		if (references.rigid2d.bodyType == RigidbodyType2D.Kinematic)
			references.rigid2d.bodyType = RigidbodyType2D.Dynamic;

		Vector3 finalForce = force;
		if (references.overrideGameForce)
			finalForce = references.overrideImpulse;

		finalForce.x *= direction;
        // Spin is up to 500 in size, with a sign opposite to direction. FirstImpulse uses 50
        // instead.
        references.rigid2d.AddTorque(UnityEngine.Random.Range(0, -500 * direction));
		// Zeroing velocity before AddForce makes each tap's push independent of how the ball was
		// moving.
		references.rigid2d.velocity = Vector2.zero;

		references.rigid2d.AddForce(finalForce);

        if (!isBurning)
        {
            skin.Touch();

            // Killing the pending tween restarts the 0.2 s timer, so rapid taps keep the touch
            // effect on.
            if (touchTween != null)
                touchTween.Kill();

            touchTween = DOTween.Sequence().AppendInterval(0.2f).AppendCallback(() =>
            {
                skin.StopTouch();
            });
        }

		SoundManager.Instance.PlayAudio(SoundManager.Instance.ballTouch);
	}

    void Awake()
    {
        skin = GetComponent<BallSkin>();
        skin.InitSkin();
    }

	public virtual void FirstImpulse(Vector3 force)
	{
        if (references.rigid2d.bodyType == RigidbodyType2D.Kinematic)
            references.rigid2d.bodyType = RigidbodyType2D.Dynamic;

		Vector3 finalForce = force;
		if (references.overrideGameForce)
			finalForce = references.overrideFirstImpulse;

		finalForce.x *= direction;
        references.rigid2d.AddTorque(UnityEngine.Random.Range(0, -50 * direction));
		references.rigid2d.velocity = Vector2.zero;

		references.rigid2d.AddForce(finalForce);


		SoundManager.Instance.PlayAudio(SoundManager.Instance.startBall);
	}

	void OnCollisionEnter2D(Collision2D other)
	{
		if (other.collider.CompareTag("HoopPanel")) 
		{
			if (!hasCollisionOccured) 
			{
				hasCollisionOccured = true;
				firstCollisionTime = Time.time;
			}
		}
	}

	void OnTriggerEnter2D(Collider2D other)
	{
        if (other.CompareTag("HoopEnter"))
		{
			// Check if ball is going down when it enters hoop area
			if (references.rigid2d.velocity.y < 0)
				hasEnteredHoop = true;
		}
		
		// Entering the zone resets panel tracking, so a shot is timed only from panel hits after
		// this point.
		if (other.CompareTag("HoopZone")) 
		{
			firstCollisionTime = 0f;
			hasCollisionOccured = false;
		}
	}

	// When ball is leaving hoop area
	void OnTriggerExit2D(Collider2D other)
	{
        if (other.CompareTag("HoopEnter"))
		{
			// Check if ball has activated Hoop move
			if (hasEnteredHoop)
			{
				// Check if ball is going down
				if (references.rigid2d.velocity.y < 0)
				{
					Hoop currentHoop = other.GetComponentInParent<Hoop>();
					// Skipping the hoop that was just scored stops the same hoop from counting
					// twice in a row.
					if (currentHoop != lastHoop)
					{
						// Send Basket to AchievementManager
						{
							AchievementManager.instance.IncrementPersistentData(AchievementKeys.BasketScored, 1);
						}

						// A shot is perfect when the panel was hit less than perfectShotDelay ago,
						// or not hit at all. For example, with a 0.3 s delay, a hit at 10.0 s and
						// an exit at 10.2 s is perfect, but an exit at 10.4 s is not.
						if (Time.time - firstCollisionTime < references.perfectShotDelay || firstCollisionTime < Mathf.Epsilon) // no panel collision counts as a perfect
						{
							GameManager.instance.OnBallEnterHoop(this, currentHoop, true);

							if (IsBurning ())
								skin.OnSwish();

							// Send Basket in Perfect to AchievementManager
							AchievementManager.instance.IncrementPersistentData(AchievementKeys.PerfectScored, 1);
						}
						else
							GameManager.instance.OnBallEnterHoop(this, currentHoop, false);
						lastHoop = currentHoop;
					}
				}
			}
			// Cleared on every exit, so a ball that rose out of the area must fall in again to
			// score.
			hasEnteredHoop =  false;
		}

		if (other.CompareTag("HoopZone"))
		{
			hasCollisionOccured = false;
		}
	}

    public void PauseBurn()
    {
        if (isBurning)
        {
            skin.references.burnParticles.Stop();
        }
    }

    public void SoftBurn()
    {
        skin.SoftBurn();
    }

    void Start()
	{
		references.rigid2d.bodyType = RigidbodyType2D.Kinematic;
		references.rigid2d.velocity = Vector2.zero;

	}

    public void StartBurn()
    {
        if (!isBurning)
        {
            isBurning = true;
            skin.StartBurn();
        }
    }

    public void StopBurn()
    {
        if (isBurning)
        {
            isBurning = false;
            skin.StopBurn();
        }
    }

    public void StopSoftBurn()
    {
        skin.StopSoftBurn();
    }

    public void TeleportTo(Vector3 position)
    {
        // A teleport restarts the no-teleport scoring streak at 0.
        AchievementManager.instance.SetTemporaryData(AchievementKeys.ScoreWithoutTeleport, 0);

        transform.position = position;

        if (isBurning)
            PauseBurn ();

        // Net collision stays off for 0.1 s after the move. Burn particles pause for the same span
        // and resume only if the ball is still burning.
        HoopsManager.instance.SetNetCollision (false);
        DOTween.Sequence().AppendInterval(0.1f).AppendCallback(() =>
        {
            HoopsManager.instance.SetNetCollision (true);
            if (isBurning)
                UnpauseBurn ();
        });
    }

    public void UnpauseBurn()
    {
        if (isBurning)
        {
            skin.references.burnParticles.Play();
        }
    }

	void Update()
	{
		Vector3 shaPos = transform.position;
		shaPos.y = -25;
		references.shadow.position = shaPos;
		references.shadow.rotation = Quaternion.identity;

		// The shadow is pinned at y = -25 and shrinks with height: scale 2 at the floor and 0.7 at
		// 10 units above it. Lerp clamps beyond that.
		Vector3 shaScale = Vector3.Lerp (new Vector3 (2, 2, 2), new Vector3 (0.7f, 0.7f, 0.7f), Vector3.Distance (transform.position, references.shadow.position) / 10);
		references.shadow.localScale = shaScale;
	}

    public void UpdateBallDirection(int d)
    {
        direction = d;
        skin.UpdateDirection(direction);
    }

    public bool IsBurning ()
    {
        return this.isBurning;
    }
}
