/*
 * Builds a graph of hexagonal board cells from a list of screen positions and keeps every created
 * cell in a shared static dictionary keyed by exact position. The constructor creates and links
 * neighbors recursively, so building from one position reaches every position connected to it
 * through the six direction offsets. FindNearest and ResetVisits then work on that graph.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Object = UnityEngine.Object;

public class MG8_Cell
{
	/// <summary>
	/// Six direction offsets. Entries 0/3, 1/4 and 2/5 are exact negatives of each other, and the
	/// index is the direction used by neighbors and GetNext.
	/// </summary>
	public static Vector3[] _deltas = new[] {
	                                        new Vector3(29f, 63f), new Vector3(129f, 30f), 
	                                        new Vector3(99, -33), new Vector3(-29, -63), 
	                                        new Vector3(-129, -30), new Vector3(-99, 33),
	                                       };
	public static Dictionary<Vector3, MG8_Cell> fillPositions = new Dictionary<Vector3, MG8_Cell>();
	public Component Cap;
	public bool isVisit;
	public Vector3 position; 
	public MG8_Cell[] neighbors = new MG8_Cell[_deltas.Length];
	public Color color = Color.grey;

	public MG8_Cell(Vector3[] positions, int index)
	{
		position = positions[index];
		// The cell registers itself before searching for neighbors. A recursive neighbor that
		// looks back then finds this cell in the dictionary instead of creating a duplicate, which
		// ends the recursion.
		fillPositions.Add(position, this);

		for(int i = 0; i < positions.Length; ++i)
		{
			if(i == index)
				continue;
			for(int j = 0; j < _deltas.Length; ++j)
			{
				if (neighbors[j] != null)
					continue;
				// positions[i] is neighbor j when it lies about one offset away. For example, own
				// position (143,334) with offset (29,63) matches (172,397).
				if (isSame(positions[i] - _deltas[j], position))
				{					
					if(!fillPositions.ContainsKey(positions[i]))
						neighbors[j] = new MG8_Cell(positions, i);
					else
						neighbors[j] = fillPositions[positions[i]];
				}
			}
		}
	}

	/// <summary>
	/// True when both the x and y differences are below eps. z is dropped by the Vector2
	/// conversion.
	/// </summary>
	public static bool isSame(Vector2 v1, Vector2 v2, float eps = 10f)
	{
		if(Mathf.Max(v1.x, v2.x) - Mathf.Min(v1.x, v2.x) < eps && Mathf.Max(v1.y, v2.y) - Mathf.Min(v1.y, v2.y) < eps)
			return true;
		return false;
	}

	public MG8_Cell GetNext(int index)
	{
		return neighbors[index];
	}

	public MG8_Cell FindNearest(Vector3 clickPos)
	{
		Vector3 key = new Vector3(-99999, -99999, clickPos.z);
		// Scans every registered cell, not only those linked to this one. The start key is far
		// off, so the first real position wins the first comparison.
		foreach (KeyValuePair<Vector3, MG8_Cell> pair in fillPositions)
		{
			if ((pair.Key - clickPos).magnitude < (key - clickPos).magnitude)
				key = pair.Key;
		}
		return fillPositions[key];
	}

	public void ResetVisits()
	{
		isVisit = false;
		// The flag is cleared before recursing, so a cycle back to this cell stops there.
		for (int i = 0; i < neighbors.Length; ++i)
		{
			if(neighbors[i] != null && neighbors[i].isVisit)
				neighbors[i].ResetVisits();
		}
	}
}
