/*
 * Forwards this object's collision and trigger callbacks to objectToNotify as matching OnRemote
 * messages, each gated by its own flag. Each message carries a ColliderNotifyData naming this
 * object and the other collider. With objectToNotify unset nothing is sent, and because
 * DontRequireReceiver is used, a receiver without the method causes no error.
 */
using UnityEngine;

public class ColliderNotify : MonoBehaviour {
	public GameObject objectToNotify;

	/// <summary>
	/// By default only collision enter is forwarded; the other five callbacks must be switched on.
	/// </summary>
	public bool notifyOnCollisionEnter = true;
	public bool notifyOnCollisionStay = false;
	public bool notifyOnCollisionExit = false;

	public bool notifyOnTriggerEnter = false;
	public bool notifyOnTriggerStay = false;
	public bool notifyOnTriggerExit = false;

	void OnCollisionEnter(Collision other)
	{
		if (objectToNotify  &&  notifyOnCollisionEnter)
		{
			ColliderNotifyData cnd;
			cnd.source = gameObject;
			// Collision callbacks get a Collision, so its collider is taken; the trigger callbacks
			// below pass their Collider directly.
			cnd.incomingCollider = other.collider;
			
			objectToNotify.SendMessage ("OnRemoteCollisionEnter", cnd, SendMessageOptions.DontRequireReceiver);
		}
	}
	void OnCollisionStay(Collision other)
	{
		if (objectToNotify  &&  notifyOnCollisionStay)
		{
			ColliderNotifyData cnd;
			cnd.source = gameObject;
			cnd.incomingCollider = other.collider;
			
			objectToNotify.SendMessage ("OnRemoteCollisionStay", cnd, SendMessageOptions.DontRequireReceiver);
		}
	}
	void OnCollisionExit (Collision other)
	{
		if (objectToNotify  &&  notifyOnCollisionExit)
		{
			ColliderNotifyData cnd;
			cnd.source = gameObject;
			cnd.incomingCollider = other.collider;
			
			objectToNotify.SendMessage ("OnRemoteCollisionExit", cnd, SendMessageOptions.DontRequireReceiver);
		}
	}

	void OnTriggerEnter(Collider other)
	{
		if (objectToNotify  &&  notifyOnTriggerEnter)
		{
			ColliderNotifyData cnd;
			cnd.source = gameObject;
			cnd.incomingCollider = other;
			
			objectToNotify.SendMessage ("OnRemoteTriggerEnter", cnd, SendMessageOptions.DontRequireReceiver);
		}
	}
	void OnTriggerStay(Collider other)
	{
		if (objectToNotify  &&  notifyOnTriggerStay)
		{
			ColliderNotifyData cnd;
			cnd.source = gameObject;
			cnd.incomingCollider = other;
			
			objectToNotify.SendMessage ("OnRemoteTriggerStay", cnd, SendMessageOptions.DontRequireReceiver);
		}
	}
	void OnTriggerExit (Collider other)
	{
		if (objectToNotify  &&  notifyOnTriggerExit)
		{
			ColliderNotifyData cnd;
			cnd.source = gameObject;
			cnd.incomingCollider = other;
			
			objectToNotify.SendMessage ("OnRemoteTriggerExit", cnd, SendMessageOptions.DontRequireReceiver);
		}
	}
	
	/// <summary>
	/// The single SendMessage argument, so a receiving method takes it as its only parameter.
	/// </summary>
	public struct ColliderNotifyData
	{
		public GameObject source;
		public Collider incomingCollider;
	}
}
