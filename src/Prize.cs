using UnityEngine;

public class Prize : MonoBehaviour
{
	private void Start()
	{
	}

	private void Update()
	{
		// Does nothing until PrizeList assigns an entry. After that, every frame it redraws the
		// sprite and the count from the entry and hides the check mark.
		if (this.roulette_list == null)
		{
			return;
		}
		if (this.prizeSprite != null)
		{
			BuyDiamondWindow.SetSpriteName(this.prizeSprite, (BuyDiamondWindow.Category)this.roulette_list.e_cat, this.roulette_list.e_id, false);
		}
		if (this.prizeNumLabel != null)
		{
			this.prizeNumLabel.text = "x" + this.roulette_list.e_vol;
		}
		if (this.checkSprite != null)
		{
			this.checkSprite.alpha = 0f;
		}
	}

	[SerializeField]
	private UISprite prizeSprite;

	[SerializeField]
	private UILabel prizeNumLabel;

	[SerializeField]
	private UISprite checkSprite;

	public GachaTest.RouletteList roulette_list;
}
