/*
 * Draws a row of progress blocks for a campaign. Set adds one block per step under the grid,
 * marking steps up to the current one as enabled, the current one separately, and the last with a
 * star. Once the grid has laid the blocks out, a selection marker moves to the current block. An
 * enabled line then spans from the first block to it, and a disabled line spans from it to the
 * last block.
 */
using UnityEngine;

public class CampaignProgressControl : MonoBehaviour
{
	public GameObject blockPrefab;

	public UISprite currentSelection;

	public UISprite lineEnabled;

	public UISprite lineDisabled;

	public UIGrid grid;

	public void Set(int to, int currentIdex)
	{
		GameObject currentGo = null;
		for (int i = 1; i <= to; i++)
		{
			GameObject blockObject = NGUITools.AddChild(this.grid.gameObject, this.blockPrefab);
			CampaignProgressControlBlock block = blockObject.GetComponent<CampaignProgressControlBlock>();
			// For example, with to=5 and currentIdex=3, blocks 1–2 are enabled, 3 is current, 4–5
			// are disabled, and 5 gets the star.
			block.SetData(i <= currentIdex, i == currentIdex, i >= to);

			if (i == currentIdex)
			{
				currentGo = blockObject;
			}
		}
		// Block positions are known only after the grid lays them out, so placing the selection
		// waits for the reposition callback.
		this.grid.onReposition = delegate
		{
			this.SelectCurrent(currentGo);
		};
		this.grid.Reposition();
	}

	private void SelectCurrent(GameObject go)
	{
		currentSelection.transform.localPosition = new Vector3(go.transform.localPosition.x, this.currentSelection.transform.localPosition.y, go.transform.localPosition.z);
		lineEnabled.transform.localPosition = this.grid.transform.GetChild(0).localPosition;
		// The enabled line starts at the grid's first child, and its width is the distance from
		// there to the current block.
		lineEnabled.width = (int)(lineEnabled.transform.localPosition - go.transform.localPosition).magnitude;
		lineDisabled.transform.localPosition = go.transform.localPosition;
		// The disabled line starts at the current block, and its width is the distance to the
		// grid's last child.
		lineDisabled.width = (int)(lineDisabled.transform.localPosition - this.grid.transform.GetChild(this.grid.transform.childCount - 1).localPosition).magnitude;
	}
}
