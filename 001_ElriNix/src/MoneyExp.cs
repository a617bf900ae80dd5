/*
 * Pairs a cost with an experience amount, both set together.
 */
using UnityEngine;

public struct MoneyExp {
	public int cost;
	public int exp;
	public MoneyExp (int _cost, int _exp) {
		cost = _cost;
		exp = _exp;
	}
}
