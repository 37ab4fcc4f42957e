/*
 * Serializable base data for power-up definitions, extended by the magnet, shield, turbo and
 * umbrella types.
 */
using UnityEngine;

[System.Serializable]
public class PowerUpType {
	public string name;
	public int ID;
	public int level;
	public Sprite sprite;
	public float baseDuration;
	public float upgradeDuration;
	public Color tintColor;
	public PowerUpKinds kind;
}
