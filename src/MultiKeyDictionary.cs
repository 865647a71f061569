/*
 * A two-level dictionary: each outer key maps to an inner dictionary, with a two-key presence
 * check.
 */
using System.Collections.Generic;

public class MultiKeyDictionary<T1, T2, T3> : Dictionary<T1, Dictionary<T2, T3>>
{
	/// <summary>
	/// Reading a missing key adds an empty inner dictionary, so plain lookups grow the map.
	/// </summary>
	public new Dictionary<T2, T3> this [T1 key] {
		get {
			if (!base.ContainsKey (key)) {
				base.Add (key, new Dictionary<T2, T3> ());
			}
			
			Dictionary<T2, T3> value;
			base.TryGetValue (key, out value);

			return value;
		}
	}

	public bool ContainsKey (T1 key1, T2 key2)
	{
		Dictionary<T2, T3> value;
		base.TryGetValue (key1, out value);

		if (value == null) {
			return false;
		}
		return value.ContainsKey (key2);
	}
}
