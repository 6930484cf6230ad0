/*
 * Each frame, this prices an upgrade button from its bonus level, then enables or dims the button
 * depending on whether the player's gold covers that price.
 */
using UnityEngine;

public class CheckBonusUpgrade : MonoBehaviour
{
    public UILabel txt_price; 
    private int price;

    public CheckBonusUpgrade()
    {
    }

    private void Update()
    {
        switch (gameObject.name) 
        {
            case "btn_AttackUpgrade":
                // Each level adds 1000, so level 2 costs 5000. Object names outside these three
                // keep the previous price.
                this.price = 3000 + SoloModeShop.soloShop.BonusAttackLv * 1000;
                break;
            case "btn_DefenceUpgrade":
                this.price = 3000 + SoloModeShop.soloShop.BonusDefenceLv * 1000;
                break;
            case "btn_HPUpgrade":
                this.price = 3000 + SoloModeShop.soloShop.BonusHealthLv * 1000;
                break;
        }
        // When gold is below the price, the button stops reacting, fades to half and shows its
        // price in red.
        if (GameEngine.Gold < this.price)
        {
            base.GetComponent<UIButton>().enabled = false;
            base.GetComponent<UISprite>().alpha = 0.5f;
            this.txt_price.color = new Color(1f, 0f, 0f);
        }
        else
        {
            base.GetComponent<UIButton>().enabled = true;
            base.GetComponent<UISprite>().alpha = 1f;
            this.txt_price.color = new Color(1f, 1f, 1f);
        }

        this.txt_price.text = this.price.ToString();
    }
}
