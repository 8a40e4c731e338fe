/*
 * Sets one progress block's look from its enabled, current and last flags.
 */
using UnityEngine;

public class CampaignProgressControlBlock : MonoBehaviour
{
	public GameObject enabled;

	public GameObject disabled;

	public GameObject current;

	public GameObject star;

	public void SetData(bool isEnabled, bool isCurrent, bool isLast)
	{
		// The current state overrides enabled or disabled, so exactly one of these three objects
		// is active.
		this.enabled.SetActive(isEnabled && !isCurrent);
		this.disabled.SetActive(!isEnabled && !isCurrent);
		this.current.SetActive(isCurrent);
		this.star.SetActive(isLast);
	}
}
