/*
 * The base for pop-ups that PopUpsManager looks up by type; each subclass defines how it opens
 * through Show.
 */
using UnityEngine;

public abstract class PopUp : MonoBehaviour {

    public abstract void Show();
}
