/*
 * Start screen that loads the saved coin total and the inspector's level and score switches into
 * GameParameters, then routes to the game, shop or radar scenes. The radar button opens the Radar
 * scene only when the "radar" flag is saved, otherwise it shows a buy panel.
 */
using UnityEngine;
using UnityEngine.UI;

public class SC_Start : MScene {
    [SerializeField]
    private bool isLevelsAvaliable;
    [SerializeField]
    private bool isScoresAvaliable;

    public Sprite radarBought;
    public Image btnRadar;
    bool radar;

    public GameObject pnlRadarBuy;

    protected override void Awake()
    {
        base.Awake();
        GameParameters.useLevels = isLevelsAvaliable;
        GameParameters.useScores = isScoresAvaliable;

        GameParameters.coins = PlayerPrefs.GetInt("coins", 0);
        if (PlayerPrefs.GetInt("radar", 0) == 1)
        {
            btnRadar.sprite = radarBought;
            radar = true;
        }
    }

    public void BtnPlay_Click()
    {
        SC_Loading.StartLoadingScene("Game");
    }

    public void BtnExit_Click()
    {
        // Exit first tries a video ad; the app quits only from VideoFinished, so only when that
        // callback fires.
        AdsController.Instance().onVideoFinished = VideoFinished;
        AdsController.Instance().TryToShowVideoBanner();
    }

    public void VideoFinished()
    {
        Application.Quit();
    }

    /// <summary>
    /// Back does nothing on the start screen.
    /// </summary>
    public override void OnBack_Click()
    {
        
    }

    public void BtnShop_Click()
    {
        Application.LoadLevel("Shop");
    }

    public void BtnRadar_Click()
    {
        if (radar)
        {
            Application.LoadLevel("Radar");
        }
        else
        {
            pnlRadarBuy.SetActive(true);
        }
    }

    public void BtnExitRadar_Click()
    {
        pnlRadarBuy.SetActive(false);
    }
}
