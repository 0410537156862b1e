/*
 * Track sets the target and offsets and places the object at once, and LateUpdate keeps it on the
 * target while one is set. LoseTracking places it one last time before dropping the target. With
 * LostLifetime 0 the object then stays where it is, still visible, until Release returns it to the
 * pool.
 */
using UnityEngine;
using com.torvinex.utils;

// Follows a world transform; after LoseTracking it stays put and hides after LostLifetime (if > 0).
public class WorldTrackingUI : MonoBehaviour
{
    [SerializeField]
    private float LostLifetime = 0f;

    private Transform target;
    private Vector2 screenOffset;
    private Vector3 worldOffset;
    /// <summary>
    /// Set only while a positive LostLifetime is counting down to the hide.
    /// </summary>
    private bool lost;
    private readonly Timer lostTimer = new Timer();

    public void Track(Transform target, Vector2 screenOffset, Vector3 worldOffset)
    {
        this.target = target;
        this.screenOffset = screenOffset;
        this.worldOffset = worldOffset;
        lost = false;
        UpdateTracking();
    }

    public void UpdateTracking()
    {
        if (target == null)
        {
            return;
        }

        // No camera: the UI shares world space.
        transform.position = target.position + worldOffset + new Vector3(screenOffset.x, screenOffset.y, 0);
    }

    public void LoseTracking()
    {
        UpdateTracking();
        target = null;
        lost = LostLifetime > 0f;
        lostTimer.Start(LostLifetime);
    }

    public void Release()
    {
        target = null;
        lost = false;
        GameObjectPool.Release(this);
    }

    protected void LateUpdate()
    {
        if (target != null)
        {
            UpdateTracking();
        }
        else if (lost && lostTimer.Finished)
        {
            lost = false;
            gameObject.SetActive(false);
        }
    }
}
