// Stand-in for the PolyMesh script that builds a building tile's shape from its points: there is no mesh to build here.
using UnityEngine;

public class PolyMesh : MonoBehaviour
{
	public void BuildMesh()
	{
	}
}
