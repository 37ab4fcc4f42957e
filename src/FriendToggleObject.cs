/*
 * A friend-list entry that exposes its serialized UI Toggle as a read-write property.
 */
using UnityEngine;
using UnityEngine.UI;

public class FriendToggleObject : FriendObject {

	[SerializeField]
	private Toggle toggle;

	public Toggle Toggle {
		get {
			return toggle;
		}
		set {
			toggle = value;
		}
	}
}
