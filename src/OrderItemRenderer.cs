/*
 * Unity component whose public grid and item prefab fields are assignable in the editor.
 */
using UnityEngine;

public class OrderItemRenderer : MonoBehaviour
{
    public UIGrid grid;
    public GameObject itemPrefab;

    public void SetData()
    {
    }
}
