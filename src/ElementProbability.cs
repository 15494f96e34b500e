/*
 * Pairs a value of any enum type with a probability weight.
 */
using System;

[System.Serializable]
public class ElementProbability
{
	public Enum element;
	public float probability;

	public ElementProbability(Enum element, float probability)
	{
		this.element = element;
		this.probability = probability;
	}
}
