/*
 * Shop screen that spends and earns the coins held in GameParameters.coins and saved under the
 * "coins" key. Choosing an item stores its index in buingItem and opens a buy panel for that
 * shopElements entry and price. Confirming writes the purchase flag that the game and start
 * screens read, deducts the price and disables owned items. Rewarded video, banner and social
 * actions add coins, each saving the total at once.
 */
using UnityEngine;
using UnityEngine.UI;

public class SC_Shop : MScene {
    const int coins4Social = 5;
    const int coins4Banner = 10;

    public Button[] itemsGhosts;
    public Button[] itemsFrames;
    public Button itemRadar;
    public Button itemVIP;

    [Header("SHOP:")]
    public GameObject[] shopElements;
    public int[] shopPrices;
    public GameObject panelShop;
    public GameObject panelBuy;
    public Text txtPrice;
    public Text txtCoins;
    public Button btnBuy;

    public SocialButtons socBtn;
    public GameObject pnlEarn;
    public GameObject pnlSharing;
    public GameObject pnlFollow;
    int buingItem;

    protected override void Awake()
    {
        base.Awake();
        RefreshBought();
    }

    /// <summary>
    /// Disables buttons for items already owned, using the same keys BtnBuy_Click writes, including
    /// "frmae_".
    /// </summary>
    void RefreshBought()
    {
        for (int i = 0; i < 2; i++ )
        {
            if (PlayerPrefs.GetInt("frmae_" + i, 0) == 1)
            {
                itemsFrames[i].interactable = false;
            }
        }
        for (int i = 0; i < 2; i++)
        {
            if (PlayerPrefs.GetInt("ghost_" + i, 0) == 1)
            {
                itemsGhosts[i].interactable = false;
            }
        }
        if (PlayerPrefs.GetInt("radar", 0) == 1)
        {
            itemRadar.interactable = false;
        }
        if (PlayerPrefs.GetInt("vip", 0) == 1)
        {
            itemVIP.interactable = false;
        }
    }

    public void BtnBuyItem_Click(int index)
    {
        BuyItem(index);
    }

    public override void OnBack_Click()
    {
        Application.LoadLevel("Start");
    }

    void BuyItem(int index)
    {
        buingItem = index;
        ShopItemShow();
    }

    /// <summary>
    /// Shows only the chosen preview; Buy is enabled only when coins cover the price, e.g. 8 coins
    /// against a price of 10 disables it.
    /// </summary>
    void ShopItemShow()
    {
        panelShop.SetActive(false);
        foreach (GameObject g in shopElements)
        {
            g.SetActive(false);
        }
        shopElements[buingItem].SetActive(true);
        txtPrice.text = shopPrices[buingItem].ToString();
        txtCoins.text = GameParameters.coins.ToString();
        btnBuy.interactable = GameParameters.coins >= shopPrices[buingItem];
        panelBuy.SetActive(true);
    }

    public void CancelBuy()
    {
        CloseShop();
    }

    void CloseShop()
    {
        panelBuy.SetActive(false);
        panelShop.SetActive(true);
    }

    public void BtnBuy_Click()
    {
        // Coins are checked again before any purchase is written.
        if (GameParameters.coins >= shopPrices[buingItem])
        {
            // Indexes map as 0 VIP, 1 radar, 2–3 ghosts 0–1, 4–5 frames 0–1, so shopElements and
            // shopPrices must follow this order.
            switch (buingItem)
            {
                case 0: //vip
                    PlayerPrefs.SetInt("vip", 1);
                    imgBackground.sprite = backVip;
                    break;
                case 1: //radar
                    PlayerPrefs.SetInt("radar", 1);
                    break;
                case 2:
                case 3: //ghosts
                    PlayerPrefs.SetInt("ghost_" + (buingItem - 2), 1);
                    break;
                case 4:
                case 5: //frames
                    PlayerPrefs.SetInt("frmae_" + (buingItem - 4), 1);
                    break;
            }
            GameParameters.coins -= shopPrices[buingItem];
            PlayerPrefs.SetInt("coins", GameParameters.coins);
            PlayerPrefs.Save();
            RefreshBought();
            CloseShop();
        }
    }

    public void BtnEarn_Click()
    {
        // The callback is set before the video is requested, so VideoFinished adds coins4Banner
        // (10) when playback ends.
        AdsController.Instance().onVideoFinished = VideoFinished;
        AdsController.Instance().TryToShowVideoBanner();
    }

    public void Function()
    {
        AdsController.Instance().TryToShowLargeBanner();
        AdsController.Instance().onVideoFinished = VideoFinished;
        AdsController.Instance().TryToShowVideoBanner();
    }

    public void VideoFinished()
    {
        GameParameters.coins += coins4Banner;
        PlayerPrefs.SetInt("coins", GameParameters.coins);
        PlayerPrefs.Save();
    }

    void ShowEarnPanel()
    {
        // socBtn.ru picks which network's flags count; each panel shows only while its action is
        // unrecorded, and sharing also shows while "ShareG" is unset.
        pnlFollow.SetActive((socBtn.ru && PlayerPrefs.GetInt("FollowVK", 0) == 0) || (!socBtn.ru && PlayerPrefs.GetInt("FollowFB", 0) == 0));
        pnlSharing.SetActive((PlayerPrefs.GetInt("ShareG", 0) == 0) || (socBtn.ru && PlayerPrefs.GetInt("ShareVK", 0) == 0) || (!socBtn.ru && PlayerPrefs.GetInt("ShareFB", 0) == 0));
        pnlEarn.SetActive(true);
    }

    public void btnShowBanner_Click()
    {
        ShowEarnPanel();
    }

    public void HideEarnPanel()
    {
        pnlEarn.SetActive(false);
    }

    /// <summary>
    /// Grants coins4Social (5) and closes the earn panel without setting any follow or share flag.
    /// </summary>
    public void CoinsForSocial()
    {
        HideEarnPanel();
        GameParameters.coins += coins4Social;
        PlayerPrefs.SetInt("coins", GameParameters.coins);
        PlayerPrefs.Save();
    }

    public void OpenBannerAppsgeyser(string msg)
    {
        // msg is not used; the reward is coins4Banner (10).
        GameParameters.coins += coins4Banner;
        PlayerPrefs.SetInt("coins", GameParameters.coins);
        PlayerPrefs.Save();
        HideEarnPanel();
    }
}
