// The scenes as their scene files would build them: the objects that the scripts' fields point at, with their
// inspector values and blank placeholder sprites. Buttons are named after the line that presses them.
using System;
using System.Globalization;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Builds the four scenes and drives them from text lines. Load registers one builder per scene
/// name with Engine and opens Start. Each builder makes the scene's objects, which register
/// themselves in Engine.objects, and sets the fields of the scene's MScene script. This has to
/// happen inside the builder, because Engine.Load calls Awake right after it. Act turns a line into
/// a tilt, a wait or a reflective call on the active scene script, then steps frames; Show prints
/// the active objects as an indented tree.
/// </summary>
public static class Scenes
{
    // A frame's length in seconds.
    public const float Frame = 0.02f;

    // Registers the scenes, then loads Start and runs its first frame, as the engine does at launch.
    public static void Load()
    {
        Engine.scenes["Start"] = Start;
        Engine.scenes["Shop"] = Shop;
        Engine.scenes["Radar"] = Radar;
        Engine.scenes["Game"] = Game;
        Engine.quit = false;
        Engine.Load("Start");
        // The first frame runs the scripts' Start methods and first updates, so the first Show
        // already sees their effects.
        Engine.Step(Frame);
    }

    // One user's action, then a frame: "Name [argument]" presses a button, calling that public method of the
    // scene's script; "tilt Z" tilts the phone; "wait SECONDS" lets that much game time pass instead.
    public static void Act(string line)
    {
        // A count of two keeps everything after the first space as one argument, so
        // "BtnBuyItem_Click 5" gives the method name and "5". A blank line gives no words and
        // passes no frame.
        var words = line.Split(' ', 2, StringSplitOptions.RemoveEmptyEntries);
        if (words.Length == 0) return;
        var argument = words.Length > 1 ? words[1] : null;
        // Every action is followed by one frame. "wait 1.5" instead runs 1.5 / 0.02 = 75 frames.
        int frames = 1;
        if (words[0] == "tilt") Input.acceleration = new Vector3(0, 0, float.Parse(argument, CultureInfo.InvariantCulture));
        else if (words[0] == "wait") frames = (int)Math.Round(float.Parse(argument, CultureInfo.InvariantCulture) / Frame);
        else
        {
            // Each builder makes exactly one MScene script, so the first active one is the
            // scene's.
            var script = GameObject.FindObjectsOfType<MScene>()[0];
            // Only public methods match, by exact name. An unknown name throws, and Program prints
            // the message and goes on.
            var method = script.GetType().GetMethod(words[0]) ?? throw new ArgumentException("no button " + words[0]);
            // Every parameter gets the same argument converted to its type, e.g. "5" becomes int
            // 5. A method with no parameters ignores the argument.
            var arguments = method.GetParameters().Select(p => Convert.ChangeType(argument, p.ParameterType, CultureInfo.InvariantCulture));
            // DoNotWrapExceptions lets the script's own exception through instead of a
            // TargetInvocationException around it, so its message is the one printed.
            method.Invoke(script, BindingFlags.DoNotWrapExceptions, null, arguments.ToArray(), null);
        }
        // Frames stop as soon as one of them quits the game.
        for (int i = 0; i < frames && !Engine.quit; i++) Engine.Step(Frame);
    }

    // Prints the active objects, children under their parent, with their text, sprite, alpha, and whether a
    // button can be pressed.
    public static void Show()
    {
        Console.WriteLine($"[{Engine.scene}]");
        Show(null, "");
        if (Engine.quit) Console.WriteLine("The game has quit.");
    }

    static void Show(Transform parent, string indent)
    {
        // Objects with no parent form the top level. Children are reached only through a shown
        // parent, two spaces deeper.
        foreach (var g in Engine.objects.Where(o => o.activeSelf && o.transform.parent == parent))
        {
            var line = indent + g.name;
            foreach (var c in g.components)
                line += c switch
                {
                    Text t => $" \"{t.text}\"",
                    Image i => $" sprite {i.sprite?.name} alpha {i.color.a:0.##}",
                    RawImage r => $" {((r.texture as WebCamTexture)?.isPlaying == true ? "camera" : "blank")} alpha {r.color.a:0.##}",
                    Button b => b.interactable ? " [press]" : " [can't press]",
                    _ => ""
                };
            Console.WriteLine(line);
            Show(g.transform, indent + "  ");
        }
    }

    static GameObject Make(string name, GameObject parent = null, bool active = true)
    {
        var g = new GameObject(name);
        g.transform.SetParent(parent?.transform);
        g.SetActive(active);
        return g;
    }

    static T Add<T>(string name, GameObject parent = null) where T : Component, new() => Make(name, parent).AddComponent<T>();

    static Button MakeButton(string name, GameObject parent = null) => Add<Button>(name, parent);

    static Sprite Blank(string name) => new Sprite { name = name };

    static Sprite[] Blanks(string name) => new[] { Blank(name + " 0"), Blank(name + " 1") };

    /// <summary>
    /// Names the script's object after its class and gives it the normal and VIP backgrounds that
    /// MScene.Awake chooses between.
    /// </summary>
    static T Scene<T>() where T : MScene, new()
    {
        var script = Add<T>(typeof(T).Name);
        script.imgBackground = Add<Image>("background");
        script.imgBackground.sprite = Blank("background");
        script.backVip = Blank("backgroundVip");
        return script;
    }

    static void Start()
    {
        var start = Scene<SC_Start>();
        // These buttons sit in no field; their names only tell the user which line presses them.
        MakeButton("BtnPlay_Click");
        MakeButton("BtnShop_Click");
        start.btnRadar = MakeButton("BtnRadar_Click").gameObject.AddComponent<Image>();
        start.btnRadar.sprite = Blank("radar");
        start.radarBought = Blank("radarBought");
        MakeButton("BtnExit_Click");
        // Built hidden; a button shows it.
        start.pnlRadarBuy = Make("pnlRadarBuy", null, false);
        MakeButton("BtnExitRadar_Click", start.pnlRadarBuy);
    }

    static void Shop()
    {
        var shop = Scene<SC_Shop>();
        string[] items = { "VIP", "radar", "ghost 0", "ghost 1", "frame 0", "frame 1" };
        shop.panelShop = Make("panelShop");
        // Act calls BtnBuyItem_Click with the index, so an item's button, panel, price and field
        // all share that index. The range 2..4 takes indices 2 and 3, and 4.. takes 4 and 5.
        var buttons = items.Select((item, i) => MakeButton($"{item}: BtnBuyItem_Click {i}", shop.panelShop)).ToArray();
        shop.itemVIP = buttons[0];
        shop.itemRadar = buttons[1];
        shop.itemsGhosts = buttons[2..4];
        shop.itemsFrames = buttons[4..];
        foreach (var b in new[] { "BtnEarn_Click", "Function", "btnShowBanner_Click", "OnBack_Click" }) MakeButton(b, shop.panelShop);
        shop.panelBuy = Make("panelBuy", null, false);
        shop.shopElements = items.Select(item => Make(item, shop.panelBuy)).ToArray();
        shop.shopPrices = new[] { 100, 50, 30, 30, 20, 20 };
        shop.txtPrice = Add<Text>("price", shop.panelBuy);
        shop.txtCoins = Add<Text>("coins", shop.panelBuy);
        shop.btnBuy = MakeButton("BtnBuy_Click", shop.panelBuy);
        MakeButton("CancelBuy", shop.panelBuy);
        shop.pnlEarn = Make("pnlEarn", null, false);
        shop.socBtn = Add<SocialButtons>("socialButtons", shop.pnlEarn);
        shop.pnlFollow = Make("pnlFollow", shop.pnlEarn);
        shop.pnlSharing = Make("pnlSharing", shop.pnlEarn);
        foreach (var b in new[] { "CoinsForSocial", "OpenBannerAppsgeyser", "HideEarnPanel" }) MakeButton(b, shop.pnlEarn);
    }

    static void Radar()
    {
        var radar = Scene<SC_Radar>();
        radar.radar = Make("radar").transform;
        radar.btnDetected = MakeButton("TakePhoto_Click").gameObject;
        MakeButton("OnBack_Click");
        radar.prefPipka = new GameObject("blip");
        radar.prefPipka.AddComponent<Image>().sprite = Blank("blip");
        radar.prefPipka.AddComponent<RadarPipka>();
        // Kept out of Engine.objects, the template never updates and is never found. Only its
        // clones, which the GameObject constructor registers, act as blips.
        Engine.objects.Remove(radar.prefPipka); // a prefab is an asset, not an object of the scene
    }

    static void Game()
    {
        var game = Scene<GameController>();
        game.canv = Add<Canvas>("canvas");
        game.canv.scaleFactor = 1.5f;
        game.imgCam = Add<RawImage>("imgCam");
        // The camera and ghost images start at alpha 0, so the game can fade them in.
        game.imgCam.color = new Color(1, 1, 1, 0);
        game.imgGhost = Add<Image>("imgGhost");
        game.imgGhost.color = new Color(1, 1, 1, 0);
        game.imgBorder = Add<Image>("imgBorder");
        game.photoRect = Add<Image>("photoRect");
        // The photo area is 400 by 600, placed at the screen's centre, 360 by 640.
        game.photoRect.rectTransform.rect = new Rect(-200, -300, 400, 600);
        game.photoRect.transform.localPosition = new Vector3(Screen.width / 2, Screen.height / 2, 0);
        game.gosts = Blanks("ghost").ToList();
        game.boughtGhosts = Blanks("bought ghost");
        game.borders = Blanks("frame").ToList();
        game.boughtFrames = Blanks("bought frame");
        game.lampStatus = new[] { Blank("lamp off"), Blank("lamp on") };
        game.lampBelt = Make("lampBelt", null, false);
        game.lamps = Enumerable.Range(0, 10).Select(i => Add<Image>("lamp " + i, game.lampBelt)).ToArray();
        game.dummy = Make("dummy", null, false);
        foreach (var b in new[] { "BtnSearchGhost_Click", "NextBorder", "TakeScreenshot_Click", "OnBack_Click" }) MakeButton(b);
    }
}
