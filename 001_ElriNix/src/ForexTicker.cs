/*
 * Holds one Forex price and amount, created at random, from a given price, or from a Hashtable in
 * the form ToHashtable writes.
 */
using UnityEngine;
using System.Collections;

public class ForexTicker
{
	public float amount;
	public float price;

	public ForexTicker() 
	{
		float _forex_min_delta;
		float _forex_max_delta;

		if(TaskController.ControllerState == 0) {
			_forex_min_delta = Forex.forex_min_delta / 2;
			_forex_max_delta = Forex.forex_max_delta / 2;
		} else {
			_forex_min_delta = Forex.forex_min_delta;
			_forex_max_delta = Forex.forex_max_delta;
		}

		// The price is 1 plus or minus a delta, and Sign returns -1 for about 3 draws in 13; the
		// deltas are halved while ControllerState is 0.
		price = 1 + Mathf.Sign(Random.Range(-0.3f, 1.0f)) * Random.Range(_forex_min_delta, _forex_max_delta);
	}

	public ForexTicker(float _price)
	{
		price = _price;
	}

	public ForexTicker(Hashtable ticker)
	{
		amount = (float)(double)ticker["amount"];
		price = (float)(double)ticker["price"];

		if (amount == 0) {
			price = price + Random.Range(-Forex.forex_min_delta, Forex.forex_min_delta) * Forex.forex_min_delta;
		}
	}

	public Hashtable ToHashtable()
	{
		Hashtable ticker = new Hashtable();
		ticker["amount"] = (double)amount;
		ticker["price"] = (double)price;

		return ticker;
	}
}
