/*
 * Implements a small map that keeps insertion order, using two parallel ArrayLists where a key's
 * index in keys is also its value's index in values. Lookups scan with IndexOf, so keys match by
 * Equals and cost grows with Count. Enumeration yields DictionaryEntry pairs in insertion order.
 */
using System;
using System.Collections;

public class ArrayHashtable : IEnumerable, ICloneable
{
	ArrayList keys = new ArrayList();
	ArrayList values = new ArrayList();

	public ArrayHashtable()
	{
		
	}

	public ArrayList Keys 
	{
		get
		{
			return keys;
		}
	} 
	
	public ArrayList Values 
	{
		get
		{
			return values;
		}
	}

	public int Count 
	{
		get
		{
			return Keys.Count;
		}
	}

	/// <summary>
	/// Reading a missing key returns null, which looks the same as a key stored with a null value.
	/// Writing replaces an existing value in place or appends a new pair at the end.
	/// </summary>
	public object this[ object key ]
    {
        get
	    {
			int idx = keys.IndexOf(key);
			if ( idx < 0 ) return null;
	        return values[idx];
	    }

        set
	    {
			int idx = keys.IndexOf(key);
			if ( idx >= 0 ) {
				values[idx] = value;
			} else {
				keys.Add(key);
				values.Add(value);
			}
	    }
    } 

    public bool Contains( object key )
    {
      return ContainsKey(key);
    }

    public bool ContainsKey( object key )
    {
		int idx = keys.IndexOf(key);
		return idx >= 0;
    }

    public bool ContainsValue( object value )
    {
		int idx = values.IndexOf(value);
		return idx >= 0;
    }

    /// <summary>
    /// Unlike the indexer, Add throws for a key that is already present.
    /// </summary>
    public void Add( object key, object value )
    {
		int idx = keys.IndexOf(key);
		if ( idx >= 0 ) {
			throw new ArgumentException();
		}
		keys.Add(key);
		values.Add(value);
	}

    public void Remove( object key )
    {
		int idx = keys.IndexOf(key);
		if ( idx >= 0 ) {
			// Both lists are cut at the same index, so the pairing stays aligned.
			keys.RemoveAt(idx);
			values.RemoveAt(idx);
		}
    }

    public void Clear()
    {
		keys.Clear();
		values.Clear();
    }

    public IEnumerator GetEnumerator() 
	{
		for (int i=0; i<keys.Count; i++) {
			yield return new DictionaryEntry( keys[i], values[i] );
		}
	}

	public object Clone()
	{
		ArrayHashtable tmp = new ArrayHashtable();
		tmp.keys = (ArrayList)keys.Clone();
		tmp.values = (ArrayList)values.Clone();
		return tmp;
	}

	public Hashtable ToHashtable()
	{
		Hashtable tmp = new Hashtable();
		for (int i=0; i<keys.Count; i++) {
			tmp.Add(keys[i], values[i]);
		}
		return tmp;
	}
}
