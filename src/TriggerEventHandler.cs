/*
 * Relays Unity physics callbacks on this object's collider to UnityEvents set in the inspector,
 * one event per collision or trigger phase. Awake creates any event left null. Only trigger enter
 * is filtered by targetCollider; every other callback fires for any contact.
 */
using UnityEngine;
using UnityEngine.Events;

/// <summary>
/// Unity sends these callbacks only when a Collider is present, and it also needs a Rigidbody on
/// one of the two objects.
/// </summary>
[RequireComponent(typeof(Collider))]
public class TriggerEventHandler : MonoBehaviour
{
    public CollisionType collisionType;

    public Collider targetCollider;

    public UnityEvent OnCollisionEnterEvent;
    public UnityEvent OnCollisionExitEvent;
    public UnityEvent OnCollisionStayEvent;

    public UnityEvent OnTriggerEnterEvent;
    public UnityEvent OnTriggerExitEvent;
    public UnityEvent OnTriggerStayEvent;

    private void Awake()
    {
        // Collision
        if (OnCollisionEnterEvent == null)
            OnCollisionEnterEvent = new UnityEvent();

        if (OnCollisionExitEvent == null)
            OnCollisionExitEvent = new UnityEvent();

        if (OnCollisionStayEvent == null)
            OnCollisionStayEvent = new UnityEvent();

        // Trigger
        if (OnTriggerEnterEvent == null)
            OnTriggerEnterEvent = new UnityEvent();

        if (OnTriggerExitEvent == null)
            OnTriggerExitEvent = new UnityEvent();

        if (OnTriggerStayEvent == null)
            OnTriggerStayEvent = new UnityEvent();
    }

    void Start ()
    {
		
	}

    /// <summary>
    /// The Collision data is not passed on, so listeners learn only that a contact happened.
    /// </summary>
    private void OnCollisionEnter(Collision collision)
    {
        if (OnCollisionEnterEvent != null)
            OnCollisionEnterEvent.Invoke();
    }

    private void OnCollisionStay(Collision collision)
    {
        if (OnCollisionStayEvent != null)
            OnCollisionStayEvent.Invoke();
    }

    private void OnCollisionExit(Collision collision)
    {
        if (OnCollisionExitEvent != null)
            OnCollisionExitEvent.Invoke();
    }

    private void OnTriggerEnter(Collider other)
    {
        // Enter fires only when the entering collider is targetCollider itself; if targetCollider
        // is unassigned, no real collider matches, so the event never fires.
        if (other != targetCollider)
            return;

        if (OnTriggerEnterEvent != null)
            OnTriggerEnterEvent.Invoke();
    }

    private void OnTriggerStay(Collider other)
    {
        if (OnTriggerStayEvent != null)
            OnTriggerStayEvent.Invoke();
    }

    private void OnTriggerExit(Collider other)
    {
        if (OnTriggerExitEvent != null)
            OnTriggerExitEvent.Invoke();
    }
}
