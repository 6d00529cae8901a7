using UnityEngine;

/// <summary>
/// Manages automatic rotation to always face a target object, with methodology, rotation based on any axis, etc.
/// </summary>
public class LookAt : MonoBehaviour
{
    public Transform target;  

    public LookAtTiming timing = LookAtTiming.LateUpdate;

    /// <summary>
    /// Will cause the object to move away from the target instead of facing it.
    /// </summary>
    public bool isInverted = false;

    public enum LookAtTiming
    {
        FixedUpdate,
        Update,
        LateUpdate
    }

    void LateUpdate()
    {
        if(timing == LookAtTiming.LateUpdate)
        {
            DoLookAt();
        }
    }

    void Update()
    {
        if(timing == LookAtTiming.Update)
        {
            DoLookAt();
        }
    }

    void FixedUpdate()
    {
        if(timing == LookAtTiming.FixedUpdate)
        {
            DoLookAt();
        }
    }

    void DoLookAt()
    {
        if(isInverted)
        {
            // The target position mirrored through this object is 2p - t, so the object faces
            // straight away from the target.
            transform.LookAt(2 * transform.position - target.position);
        }
        else
        {
            transform.LookAt(target);
        }
    }
}
