using System;

/// <summary>
/// Centres a grid's children and tells onIndexUpdate the centred index and the count of places;
/// the constraints are the places at each end that are never centred.
/// </summary>
public class UICenterOnChildExt : UICenterOnChild
{
	public Action<int, int> onIndexUpdate;
	public int leftConstraint;
	public int rightConstraint;
}
