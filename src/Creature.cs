/*
 * Serializable records describing a creature kind: its type, score value, enemy flag, effect
 * colours and death sounds, with the sounds taken as a trailing variable list.
 */
using UnityEngine;

[System.Serializable]
public class Creature 
{
	public CreatureType creatureType;
	public int score;
	public bool isEnemy;

	public CreatureFXColors FXColors;

	//-- Sounds --//
	public AudioClip[] deathSound;

	public Creature(CreatureType creatureType, int score, bool isEnemy, CreatureFXColors fXColors, params AudioClip[] deathSound)
	{
		this.creatureType = creatureType;
		this.score = score;
		this.isEnemy = isEnemy;
		this.FXColors = fXColors;
		this.deathSound = deathSound;
	}
}

[System.Serializable]
public class CreatureFXColors
{
	public Color _spawn;
	public Color _burst;
	public Color _ghost;
	public Color _text;
	
}
