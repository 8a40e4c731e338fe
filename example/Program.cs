using UnityEngine;

// The host's part: the objects of the first scene, then the frame loop.
public static class Program
{
	public static void Main(string[] args)
	{
		Host.Frames(1);
	}
}
