/*
 * Weighted random picker. The constructor sums the weights once. Each draw scales a uniform value
 * by that total and walks the elements, subtracting weights until one covers the remainder.
 */
using UnityEngine;
using System;

public class Probability {
	float total;
	ElementProbability[] element;

	public Probability (params ElementProbability[] list) {
		element = list;
		total = 0;
		for (int i = 0; i < element.Length; i++) {
			total += element[i].probability;
		}
	}

	int GetRandomElement() {
		float rnd = UnityEngine.Random.value * total;
		for (var i = 0; i < element.Length; i++) {
			// For example, weights 1, 1 and 2 give a total of 4. A draw of 2.5 passes the first
			// two elements (leaving 0.5) and picks the third. The final return catches a remainder
			// left over from float rounding.
			if (rnd <= element[i].probability) {
				return Convert.ToInt32(element[i].element);
			}
			rnd -= element[i].probability;
		}
		return Convert.ToInt32(element[element.Length - 1].element);
	} 

	public CreatureType RandomCreature() {
		return (CreatureType)GetRandomElement();
	}

	public CartSize RandomCart() {
		return (CartSize)GetRandomElement();
	}
}
