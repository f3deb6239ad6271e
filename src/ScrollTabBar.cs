/*
 * Slides a marker sprite to the newly selected tab before the base class handles the selection.
 */
using UnityEngine;

public class ScrollTabBar : TabBar
{
	public TweenPosition scrollSprite;
    
	public bool horizontal = true;

	protected override void OnToggleSelect (ToggleButton click)
	{
		// The check runs before the base call, so currentSelected is still the previous tab.
		if (currentSelected != click && scrollSprite != null) {
			scrollSprite.from = scrollSprite.transform.localPosition;
			if (horizontal) {
				scrollSprite.to = new Vector3 (click.transform.localPosition.x, scrollSprite.from.y, 0.0f);
			} else {
				scrollSprite.to = new Vector3 (scrollSprite.from.x, click.transform.localPosition.y, 0.0f);
			}
			scrollSprite.ResetToBeginning ();
			scrollSprite.PlayForward ();
		}
		base.OnToggleSelect (click);
	}
}
