/*
 * Holds one peg's disks as a stack and maps each disk to a fixed slot by a weight read from the
 * last digit of its name. A disk is accepted only above a lighter one, and each accepted disk
 * carries a tower_ref back to its tower.
 */
using UnityEngine;
using System.Collections.Generic;

public class MG26_Tower
{
	private Stack<Sprite> _stack = new Stack<Sprite>();
	private Vector3[] _poses = new Vector3[5];

	public MG26_Tower(Vector3[] poses)
	{
		_poses = poses;
	}

	public bool TryAddDisk(Sprite disk)
	{
		// An empty tower takes any disk, and equal weight is refused, so a disk never lands on
		// itself; clearing userInfo drops any other entries.
		if (_stack.Count == 0 || GetDiskWeight(_stack.Peek()) < GetDiskWeight(disk))
		{
			disk.userInfo.Clear();
			disk.userInfo.Add("tower_ref", this);
			_stack.Push(disk);
			return true;
		}

		return false;
	}

	public Vector3 GetLastDiskPos()
	{
		if (_stack.Count == 0)
			return Vector3.zero;

		// The slot comes from the top disk's weight, e.g. weight 3 gives _poses[2]; an empty tower
		// gives Vector3.zero.
		return _poses[GetDiskWeight(_stack.Peek()) - 1];
	}

	public void RemoveLastDisk()
	{
		_stack.Pop();
	}

	public bool IsLastDisk(Sprite disk)
	{
		return _stack.Count > 0 && _stack.Peek() == disk;
	}

	private int GetDiskWeight(Sprite disk)
	{
		// A name ending in 4 gives 4; a non-digit ending makes int.Parse throw.
		return int.Parse(disk.name[disk.name.Length - 1].ToString());
	}

	public bool isFull()
	{
		if (_stack.Count > 4)
			return true;
		return false;
	}
	
	public Sprite PopDisk()
	{
		return _stack.Pop();
	}
	
	public void Clear()
	{
		_stack.Clear();
	}
}
