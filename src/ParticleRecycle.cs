/*
 * Recycles its own GameObject when RecycleParticle is called.
 */
using UnityEngine;

public class ParticleRecycle : MonoBehaviour {
	public void RecycleParticle()
	{
		gameObject.Recycle ();
	}
}
