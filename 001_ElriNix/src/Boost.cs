/*
 * Holds one boost's fixed settings, which the constructor copies from its arguments, together with
 * state that changes later: whether it is in use, its timing counters and a partner boost. Picture
 * turns the boost's type into a GUI texture, and SetPairs links two boosts to each other.
 */
using System;
using UnityEngine;

public class Boost
{
	public BoostType type;
	public String name;
	public int useTime;
	public float factor;
	public Vector2 position;
	public int cost;
	public int count;
	public bool increaseEXP;
	public bool increaseMON;
	public bool silverBoost;
	
	public bool isUsing;
	public int startTime;
	public int dailyStartTime;
	public int usedToday;
	public Boost pair;
	
	public Boost(BoostType _type, String _name, int _useTime, float _factor, Vector2 _position, int _cost,
				 int _count, bool _increaseEXP, bool _increaseMon, bool _silverBoost)
	{
		type = _type;
		name = _name;
		useTime = _useTime;
		factor = _factor;
		position = _position;
		cost = _cost;
		count = _count;
		increaseEXP = _increaseEXP;
		increaseMON = _increaseMon;
		silverBoost = _silverBoost;
	}
	
	/// <summary>
	/// The boost's picture for the GUI dialogs, from the files UIDialog loads its boost sprites from.
	/// </summary>
	public Texture Picture
	{
		get
		{
			// Each of the six listed types loads its own texture from the boosts folder; any other
			// type falls through and returns null, so callers must allow for a missing picture.
			switch (type)
			{
				case BoostType.spade: return Core.loadTexture("GUI/buttons/boosts/shovelSilver");
				case BoostType.shovel: return Core.loadTexture("GUI/buttons/boosts/ShovelGold");
				case BoostType.oil_can: return Core.loadTexture("GUI/buttons/boosts/oil");
				case BoostType.big_can: return Core.loadTexture("GUI/buttons/boosts/can");
				case BoostType.brown_coal: return Core.loadTexture("GUI/buttons/boosts/bur");
				case BoostType.hard_coal: return Core.loadTexture("GUI/buttons/boosts/antracit");
			}
			return null;
		}
	}

	public void Use()
	{
		isUsing = true;
	}
	
	public void DoNotUse()
	{
		isUsing = false;
	}
	
	/// <summary>
	/// Links both boosts in one call, in both directions; a previous partner of either one still
	/// points back to it.
	/// </summary>
	public static void SetPairs(Boost b1, Boost b2)
	{
		b1.pair = b2;
		b2.pair = b1;
	}
}
