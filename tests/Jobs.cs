/*
 * Plays the game from Start through Scenes.Act, as a user would, and checks what the scenes show
 * and save. xUnit builds a new Jobs for each test, so the constructor points PlayerPrefs at an
 * empty temp file, seeds Random with 7 and loads Start. Engine, GameParameters and PlayerPrefs are
 * static and shared, so the tests must not run in parallel. Buy, Restart and Search are the steps
 * that most tests share.
 */
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Each test plays from the start, as a user does, through the scenes that example/ builds.
public class Jobs
{
    /// <summary>
    /// GetTempFileName creates the file empty, so PlayerPrefs finds it and reads no keys.
    /// </summary>
    readonly string store = Path.GetTempFileName();

    public Jobs()
    {
        PlayerPrefs.Open(store);
        // A fixed seed makes the random values, and so each test's run, repeat.
        UnityEngine.Random.InitState(7);
        Scenes.Load();
    }

    static void Act(params string[] lines) { foreach (var line in lines) Scenes.Act(line); }
    static GameObject Find(string name) => Engine.objects.Single(g => g.name == name);
    static bool Shown(string name) => Find(name).activeInHierarchy;
    static T Script<T>() where T : MScene => GameObject.FindObjectsOfType<T>()[0];
    static float GhostAlpha => Find("imgGhost").GetComponent<Image>().color.a;

    // Earns the item's price with videos in the Shop, buys it, and goes back to the menu.
    static void Buy(int item)
    {
        Act("BtnShop_Click");
        // Each BtnEarn_Click plays a video that AdsController finishes at once, worth ten coins,
        // so the loop presses once per ten of the price. For the radar at 50, the presses come at
        // 0, 10, 20, 30 and 40: five in all.
        for (int c = 0; c < Script<SC_Shop>().shopPrices[item]; c += 10) Act("BtnEarn_Click");
        Act("BtnBuyItem_Click " + item, "BtnBuy_Click", "OnBack_Click");
    }

    // Starts the game anew: only what was saved is read back.
    void Restart()
    {
        // Coins are static and survive a scene load, so they are zeroed to show that the balance
        // comes back from the saved prefs. Reopening also drops the values held in memory, so
        // anything set but not saved is lost.
        GameParameters.coins = 0;
        PlayerPrefs.Open(store);
        Scenes.Load();
    }

    // Tilts the phone slowly across its range until a ghost starts to fade in.
    static void Search()
    {
        Act("BtnSearchGhost_Click");
        // Steps of 0.0005 from -1 to 1 allow up to 4000 tilts of one frame each. The sweep stops
        // at the first frame where the ghost's alpha is above zero.
        for (float z = -1; GhostAlpha == 0 && z < 1; z += 0.0005f) Act("tilt " + z.ToString(CultureInfo.InvariantCulture));
    }

    [Fact]
    public void Menu_loads_the_balance_and_shows_the_bought_radar_and_VIP_background()
    {
        Buy(1);
        Buy(0);
        // Radar and VIP each use up exactly the coins earned for them, so this one extra video
        // leaves 10.
        Act("BtnShop_Click", "BtnEarn_Click", "OnBack_Click");
        Restart();
        Assert.Equal(10, GameParameters.coins);
        Assert.Equal("radarBought", Script<SC_Start>().btnRadar.sprite.name);
        Assert.Equal("backgroundVip", Script<SC_Start>().imgBackground.sprite.name);
    }

    [Fact]
    public void Play_opens_Game_and_Shop_opens_Shop_whose_back_returns()
    {
        Act("BtnShop_Click");
        Assert.Equal("Shop", Engine.scene);
        Act("OnBack_Click", "BtnPlay_Click");
        Assert.Equal("Game", Engine.scene);
    }

    [Fact]
    public void Radar_button_opens_the_buy_panel_until_the_radar_is_bought_then_the_Radar()
    {
        Act("BtnRadar_Click");
        Assert.True(Shown("pnlRadarBuy"));
        Act("BtnExitRadar_Click");
        Assert.False(Shown("pnlRadarBuy"));
        Buy(1);
        Act("BtnRadar_Click");
        Assert.Equal("Radar", Engine.scene);
    }

    [Fact]
    public void Exit_quits_once_the_video_ad_has_finished()
    {
        Act("BtnExit_Click");
        Assert.True(Engine.quit);
    }

    [Fact]
    public void Each_item_bought_sets_its_flag_takes_its_price_and_stays_locked_after_a_restart()
    {
        // Every price is a multiple of ten, so each Buy earns exactly what it spends and the
        // balance ends at zero.
        for (int i = 0; i < 6; i++) Buy(i);
        Restart();
        Act("BtnShop_Click");
        Assert.Equal(0, GameParameters.coins);
        Assert.All(new[] { "vip", "radar", "ghost_0", "ghost_1", "frmae_0", "frmae_1" }, key => Assert.Equal(1, PlayerPrefs.GetInt(key)));
        Assert.All(Engine.objects.Where(g => g.name.Contains("BtnBuyItem")), g => Assert.False(g.GetComponent<Button>().interactable));
    }

    [Fact]
    public void Picking_an_item_shows_its_price_and_the_balance_and_Buy_only_when_the_balance_covers_it()
    {
        Act("BtnShop_Click", "BtnEarn_Click", "BtnBuyItem_Click 5");
        Assert.True(Shown("frame 1") && !Shown("frame 0") && !Shown("panelShop"));
        var shop = Script<SC_Shop>();
        // One video gives 10 coins against frame 1's price of 20, so Buy stays locked until the
        // second video.
        Assert.Equal(("20", "10", false), (shop.txtPrice.text, shop.txtCoins.text, shop.btnBuy.interactable));
        Act("CancelBuy");
        Assert.True(Shown("panelShop") && !Shown("panelBuy"));
        Act("BtnEarn_Click", "BtnBuyItem_Click 5");
        Assert.True(shop.btnBuy.interactable);
    }

    [Fact]
    public void Buying_VIP_swaps_the_background_at_once_and_short_of_coins_nothing_changes()
    {
        Act("BtnShop_Click");
        // Nine videos give 90 coins, short of VIP's 100, so the buy changes nothing. The tenth
        // video makes 100, and the buy then leaves 0.
        for (int i = 0; i < 9; i++) Act("BtnEarn_Click");
        Act("BtnBuyItem_Click 0", "BtnBuy_Click");
        Assert.Equal((0, 90), (PlayerPrefs.GetInt("vip"), GameParameters.coins));
        Act("CancelBuy", "BtnEarn_Click", "BtnBuyItem_Click 0", "BtnBuy_Click");
        Assert.Equal((1, 0), (PlayerPrefs.GetInt("vip"), GameParameters.coins));
        Assert.Equal("backgroundVip", Script<SC_Shop>().imgBackground.sprite.name);
    }

    [Fact]
    public void A_finished_video_adds_ten_saved_coins()
    {
        // BtnEarn_Click and Function each play a finished video worth 10 coins, and the 20 coins
        // survive a restart.
        Act("BtnShop_Click", "BtnEarn_Click", "Function");
        Restart();
        Assert.Equal(20, GameParameters.coins);
    }

    [Fact]
    public void Earn_panel_opens_and_social_and_banner_rewards_close_it()
    {
        Act("BtnShop_Click", "btnShowBanner_Click");
        Assert.True(Shown("pnlEarn") && Shown("pnlFollow") && Shown("pnlSharing"));
        // CoinsForSocial gives 5 and the banner 10, for 15 in all; HideEarnPanel only closes the
        // panel.
        Act("CoinsForSocial");
        Assert.Equal((false, 5), (Shown("pnlEarn"), GameParameters.coins));
        Act("btnShowBanner_Click", "OpenBannerAppsgeyser");
        Assert.Equal((false, 15), (Shown("pnlEarn"), GameParameters.coins));
        Act("btnShowBanner_Click", "HideEarnPanel");
        Assert.Equal((false, 15), (Shown("pnlEarn"), GameParameters.coins));
    }

    [Theory]
    [InlineData(false, "FollowFB", "ShareFB")]
    [InlineData(true, "FollowVK", "ShareVK")]
    public void Earn_panel_hides_what_was_done_on_the_players_network(bool ru, string follow, string share)
    {
        Act("BtnShop_Click");
        // The network is set after the Shop loads and before the earn panel opens, so the panel
        // reads it when it opens.
        Script<SC_Shop>().socBtn.ru = ru;
        PlayerPrefs.SetInt(follow, 1);
        PlayerPrefs.SetInt("ShareG", 1);
        Act("btnShowBanner_Click");
        Assert.True(!Shown("pnlFollow") && Shown("pnlSharing"));
        PlayerPrefs.SetInt(share, 1);
        Act("btnShowBanner_Click");
        Assert.False(Shown("pnlSharing"));
    }

    [Fact]
    public void Radar_blips_show_the_detected_button_until_none_is_left_and_back_returns()
    {
        Buy(1);
        Act("BtnRadar_Click");
        var detected = Find("TakePhoto_Click");
        Assert.False(detected.activeSelf);
        // The test waits up to 10 s, in 0.1 s steps, for a blip to show the detected button. It
        // then waits up to 100 s for every blip, each living 3 s, to expire and hide it.
        for (int i = 0; i < 100 && !detected.activeSelf; i++) Act("wait 0.1");
        for (int i = 0; i < 1000 && detected.activeSelf; i++) Act("wait 0.1");
        Assert.False(detected.activeSelf || GameObject.FindObjectsOfType<RadarPipka>().Any());
        Act("OnBack_Click");
        Assert.Equal("Start", Engine.scene);
    }

    [Fact]
    public void Take_photo_opens_Game_with_a_ghost_fading_in_over_three_tenths_of_a_second()
    {
        Buy(1);
        // "wait 0.2" is ten frames. The test expects the ghost part way from 0 to 0.8 at that
        // point, and at 0.8 once 0.35 s have passed.
        Act("BtnRadar_Click", "TakePhoto_Click", "wait 0.2");
        Assert.InRange(GhostAlpha, 0.3f, 0.79f);
        Act("wait 0.15");
        Assert.Equal(0.8f, GhostAlpha);
        Assert.Equal(1, GameParameters.changeTime);
    }

    [Fact]
    public void Game_starts_the_camera_fading_in_and_back_stops_it_and_returns_to_Start()
    {
        Act("BtnPlay_Click");
        var cam = Script<GameController>().imgCam;
        var texture = (WebCamTexture)cam.texture;
        Assert.True(texture.isPlaying);
        // The camera image starts at alpha 0. The test expects it near half after 1.5 s and full
        // after 3 s.
        Act("wait 1.5");
        Assert.InRange(cam.color.a, 0.4f, 0.6f);
        Act("wait 1.5");
        Assert.Equal(1, cam.color.a);
        Act("OnBack_Click");
        Assert.Equal((false, null, "Start"), (texture.isPlaying, cam.texture, Engine.scene));
    }

    [Fact]
    public void Tilting_onto_the_target_lights_the_belt_and_fades_a_ghost_in_then_hides_the_belt()
    {
        Act("BtnPlay_Click");
        var game = Script<GameController>();
        Search();
        Assert.All(game.lamps, lamp => Assert.Equal("lamp on", lamp.sprite.name));
        Assert.Contains(game.imgGhost.sprite, game.gosts);
        Act("wait 1");
        Assert.Equal(0.8f, GhostAlpha);
        Assert.True(game.lampBelt.activeSelf);
        Act("wait 1.1");
        Assert.False(game.lampBelt.activeSelf);
    }

    [Fact]
    public void Next_frame_wraps_from_none_and_cycles_the_bought_frame_and_bought_ghosts_join_the_pool()
    {
        Buy(4);
        Buy(3);
        Act("BtnPlay_Click");
        var game = Script<GameController>();
        var shown = new List<string>();
        for (int i = 0; i < 4; i++)
        {
            Act("NextBorder");
            shown.Add(game.imgBorder.sprite.name);
        }
        // Item 4 is frame 0 and item 3 is ghost 1. The expected cycle starts from no frame, runs
        // through the two default frames and the bought one, then wraps; only the bought ghost
        // joins the two default ghosts.
        Assert.Equal(new[] { "frame 0", "frame 1", "bought frame 0", "frame 0" }, shown);
        Assert.Equal(new[] { "ghost 0", "ghost 1", "bought ghost 1" }, game.gosts.Select(s => s.name));
    }

    [Fact]
    public void A_photo_pays_a_coin_only_once_the_ghost_has_faded_in_and_shares_the_cut_out_area()
    {
        // The console is captured so that the message the Sharing class prints can be checked.
        var console = new StringWriter();
        System.Console.SetOut(console);
        Act("BtnPlay_Click");
        Search();
        int textures = Engine.textures;
        // The first shot comes while the ghost is only starting to fade in, and it pays nothing.
        // After a second the ghost has faded in, and the second shot pays the one coin that is
        // read back at the end.
        Act("TakeScreenshot_Click", "wait 1", "TakeScreenshot_Click");
        Assert.True(Shown("dummy"));
        Act("wait 0.5");
        Assert.False(Shown("dummy"));
        // 600 by 900 is the 400 by 600 photoRect scaled by the canvas's factor of 1.5.
        Assert.Equal((600, 900), (GameParameters.photo.width, GameParameters.photo.height));
        Assert.Equal(textures + 1, Engine.textures); // only the last photo stays in memory
        Assert.Contains("Sharing a screenshot", console.ToString());
        Restart();
        Assert.Equal(1, GameParameters.coins);
    }

    [Fact]
    public void VIP_fades_the_ghost_in_half_a_second_to_full_alpha()
    {
        Buy(0);
        Act("BtnPlay_Click");
        Search();
        // With VIP the test expects a fade to alpha 1 within about half a second: part way at 0.3
        // s and full at 0.6 s.
        Act("wait 0.3");
        Assert.InRange(GhostAlpha, 0.5f, 0.99f);
        Act("wait 0.3");
        Assert.Equal(1, GhostAlpha);
    }
}
