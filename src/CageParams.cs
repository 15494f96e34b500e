/*
 * Serializable settings for one cage: type, position, velocity, X/Y limits, scarabs, extra-life
 * flag.
 */
using System;
using UnityEngine;

[Serializable]
public struct CageParams {
	public CageType type;
	public Vector3 position;
	public Vector3 velocity;
	public float minX;
	public float maxX;
	public float minY;
	public float maxY;
	public int scarabs;
	public bool allowExtraLife;
}
