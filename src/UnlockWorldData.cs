/*
 * Holds a world and level pair, parsed from and written back as "world:level" text.
 */
using UnityEngine;

public class UnlockWorldData
{
	public int world = 0;

	public int level = 0;
	
	public UnlockWorldData (string input)
	{
		// For example, "2:5" gives world 2 and level 5.
		world = int.Parse(input.Split(':') [0]);
		level = int.Parse(input.Split(':') [1]);
	}

	public UnlockWorldData(int world, int level)
	{
		this.world = world;
		this.level = level;
	}

	public override string ToString ()
	{
		return world + ":" + level;
	}
}
