/*
 * Rebuilds the game's scene from code. Build starts a fresh world, lays out the table's physics
 * objects, builds the UI windows, and then lets Fill give every script's empty public fields a
 * value by reflection before the scene is started and one frame runs. The static Game, UI, Table
 * and Rules fields hold the controllers that Program and the builders reach into. Every UI object
 * is registered by name in named, and ParentFor combines that registry with the Parents prefix
 * table to place later objects inside windows that already exist. That is why windows are made
 * before their elements. Fill reuses the scene's single instance of a type through Single and
 * otherwise creates a named placeholder through New.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Builds what the game's scene held: the table, the balls, every controller wired to the others
/// and the UI objects the scripts name. Art and sound are named blank placeholders.
/// </summary>
public static class Scene
{
    /// <summary>
    /// Build assigns these four controllers, and they refer to the current world until the next
    /// Build.
    /// </summary>
    public static GameController Game;
    public static UIController UI;
    public static TableController Table;
    public static RuleController Rules;

    // Play area (inside the cushions) and pockets; the table lies along x.
    const float HalfLength = 5.6f, HalfWidth = 2.8f, Radius = 0.17f;

    /// <summary>Windows and holders the scene keeps hidden until a script shows them.</summary>
    static readonly HashSet<string> Hidden = new HashSet<string>
    {
        "main_Screen", "main_TournamentBtnGO", "main_1vs1BtnGO", "main_cuesBtnGO", "main_TrophyHolder", "main_luckyWheelHolder",
        "inGameUI_Screen", "inGameUI_TopBar", "inGameUI_LeftBar", "inGameUI_RightBar", "inGameUI_TopBarLeftSide",
        "inGameUI_TopBarRightSide", "inGameUI_PauseFader", "map_Screen", "map_img", "_1vs1_Screen", "comEl_moneyBar",
        "comEl_pauseBtn", "comEl_settingsBtn", "comeEl_cuesBtn", "comEl_backBtn", "winWindow", "lostWindow", "cueShop_Screen",
        "cueShop_Window", "tourWind_Window", "tourWind_fader", "infoWindow_Window", "pauseWindow_Window", "luckyWheel_Window",
        "settingsWin_Window", "settingsWin_fader", "trophyWindow_Window", "aboutWindow_Window", "instrWindow_Window",
        "instAboutFader", "rewardWindow_Window", "quitWindow_Window", "avSel_window", "main_bgSplash", "dallefenLogoImg"
    };

    /// <summary>Which window a named UI element sits in, by the prefix of its field name.</summary>
    static readonly (string prefix, string parent)[] Parents =
    {
        ("mm_tournamentBtnText", "main_TournamentBtnGO"), ("mm_1vs1BtnText", "main_1vs1BtnGO"), ("mm_cuesBtnText", "main_cuesBtnGO"),
        ("mm_luckyWheelText", "main_luckyWheelHolder"), ("mm_trophiesText", "main_TrophyHolder"), ("luckyWheel_TimerText", "luckyWheel_TimerBg"),
        ("luckyWheel_", "main_luckyWheelHolder"), ("comEl_moneyBarText", "comEl_moneyBar"), ("shine", "main_TournamentBtnGO"),
        ("game_", "inGameUI_TopBar"), ("inGameUI_", "inGameUI_TopBar"), ("ingGameUI_", "inGameUI_TopBar"), ("left", "inGameUI_TopBarLeftSide"),
        ("right", "inGameUI_TopBarRightSide"), ("topLeft", "inGameUI_TopBarLeftSide"), ("topRight", "inGameUI_TopBarRightSide"),
        ("map_", "map_img"), ("tw_enterBtnText", "tourWind_EnterButton"), ("tourWind_PlayButtonText", "tourWind_PlayButton"),
        ("tw_nextRoundText", "tourWind_nextOponentHolder"), ("tourWind_nextAvatarNameText", "tourWind_nextOponentHolder"),
        ("tourWind_winLostText", "tourWind_WLTournamentTextsHolder"), ("tourWind_rewardTextHolder", "tourWind_WLTournamentTextsHolder"),
        ("tw_youWinText", "tourWind_rewardTextHolder"), ("tw_claim", "tourWind_rewardTextHolder"), ("tourWind_claimRewardText", "tourWind_rewardTextHolder"),
        ("tourWind_rewardToClaimValueText", "tourWind_rewardTextHolder"), ("tourWind_", "tourWind_Window"), ("tourWin_", "tourWind_Window"), ("trophyShine", "tourWind_Window"),
        ("tw_", "tourWind_Window"), ("winWindow_", "winWindow"), ("ww_", "winWindow"), ("lwd_", "lostWindow"),
        ("infoWindow_", "infoWindow_Window"), ("pauseWindow_", "pauseWindow_Window"), ("pw_", "pauseWindow_Window"),
        ("lw_", "luckyWheel_Window"), ("sett_instructionsBtnPause", "settingsWin_HOLDER0"), ("sett_aboutBtnPause", "settingsWin_HOLDER0"),
        ("sett_", "settingsWin_HOLDER1"), ("settingsWin_", "settingsWin_Window"),
        ("trophyWindow_", "trophyWindow_Window"), ("cs_", "trophyWindow_Window"), ("aboutWindow_", "aboutWindow_Window"),
        ("abt_", "aboutWindow_Window"), ("instrWindow_", "instrWindow_Window"), ("ins_", "instrWindow_Window"),
        ("rewardWind_", "rewardWindow_Window"), ("rew_", "rewardWindow_Window"), ("quitWindow_", "quitWindow_Window"),
        ("avSel_", "avSel_window"), ("avatarSel_", "avSel_window"), ("cueShop_", "cueShop_Window"), ("cueWd_", "cueShop_Window"),
        ("_1vs1_", "_1vs1_Screen")
    };

    /// <summary>
    /// Maps each name made by UIObject to the last object created under it, so a repeated name
    /// replaces the earlier entry. ParentFor looks parents up here.
    /// </summary>
    static readonly Dictionary<string, GameObject> named = new Dictionary<string, GameObject>();
    /// <summary>
    /// Root of every UI object, and the parent ParentFor falls back to.
    /// </summary>
    static Transform canvas;

    public static GameObject Find(string nameOrPath)
    {
        // An exact path match wins over a bare-name match. For a bare name that several objects
        // share, the first one in GameObject.All order is returned.
        return GameObject.All.FirstOrDefault(g => Path(g) == nameOrPath) ?? GameObject.All.FirstOrDefault(g => g.name == nameOrPath);
    }

    public static string Path(GameObject g)
    {
        // Joins names from the root down with slashes, for example game/cueBall/ball1Touch for a
        // touch area under a ball.
        return g.transform.parent == null ? g.name : Path(g.transform.parent.gameObject) + "/" + g.name;
    }

    static GameObject Make(string name, Transform parent, Vector3 position, params Type[] types)
    {
        var go = new GameObject(name, types);
        // The parent is set without keeping the world position, and the position argument then
        // becomes local to the parent. A pocket placed at local (5.75, 2.95) under the game root
        // at y -12 therefore ends up at world y -9.05.
        go.transform.SetParent(parent, false);
        go.transform.localPosition = position;
        return go;
    }

    static T Add<T>(string name, Transform parent, Vector3 position) where T : Component
    {
        return Make(name, parent, position).AddComponent<T>();
    }

    /// <summary>A new world with the scene built, awake and started, as the engine leaves it after loading.</summary>
    public static void Build(string prefsPath)
    {
        // A new world and an emptied registry ensure that objects from an earlier Build can never
        // become parents of new ones.
        Host.NewWorld();
        named.Clear();
        // The preferences path is set before any game script is added.
        PlayerPrefs.FilePath = prefsPath;
        for (int layer = 0; layer < 32; layer++)
        {
            // Layers 5, 11, 13 and 14 ignore collisions with every one of the 32 layers, including
            // each other and themselves.
            foreach (int ignored in new[] { 5, 11, 13, 14 }) Physics2D.IgnoreLayerCollision(ignored, layer);
        }
        // The camera sits at z -10 facing the z 0 plane, and Program.Mouse projects world points
        // through it.
        Make("Main Camera", null, new Vector3(0, 0, -10)).AddComponent<Camera>();
        Game = Add<GameController>("GameController", null, Vector3.zero);
        UI = Add<UIController>("UIController", null, Vector3.zero);
        Add<TextManager>("TextManager", null, Vector3.zero);
        Rules = Add<RuleController>("RuleController", null, Vector3.zero);
        Table = Add<TableController>("TableController", null, Vector3.zero);
        SoundManager sound = Add<SoundManager>("SoundManager", null, Vector3.zero);
        sound.clips = new[] { "ballHitBall", "ballHitTable", "ballPotted", "cueHitBall" }.Select(n => new AudioClip(n)).ToArray();
        sound.musicSource = Add<AudioSource>("music", sound.transform, Vector3.zero);
        sound.musicSource.clip = new AudioClip("backgroundMusic");
        sound.effectsSource = Add<AudioSource>("effects", sound.transform, Vector3.zero);
        canvas = Make("canvas", null, Vector3.zero, typeof(RectTransform)).transform;
        canvas.gameObject.AddComponent<Canvas>();

        BuildTable();
        BuildUI();
        // The component list is taken as a snapshot because Fill creates objects while the loop
        // runs; components created by Fill are not filled in turn. Fill only sets fields that are
        // null, empty or destroyed, so values wired by BuildTable and BuildUI are kept.
        foreach (Component c in GameObject.All.SelectMany(g => g.GetComponents<MonoBehaviour>()).ToList())
        {
            Fill(c);
        }
        // Captions the scene held as fixed text; TextManager never rewrites them.
        TextManager texts = Game.textManager;
        (texts.tw_claimRewardText.text, texts.lwd_lostText.text) = ("CLAIM YOUR PRIZE", "BETTER LUCK NEXT TIME");
        // Once every field is set, the scene is started and one frame is advanced.
        Host.StartScene();
        Host.Frame();
    }

    static void BuildTable()
    {
        // The game root sits at (0, -12) and starts inactive; UI.game_OutV3 records that same
        // point.
        GameObject game = Make("game", null, new Vector3(0, -12, 0));
        game.SetActive(false);
        UI.game = game;
        UI.game_OutV3 = new Vector3(0, -12, 0);
        Transform t = game.transform;
        UI.tableSpriteSR = Make("tableSprite", t, Vector3.zero).AddComponent<SpriteRenderer>();
        UI.tableLogoSR = Make("tableLogo", t, Vector3.zero).AddComponent<SpriteRenderer>();

        // Six cushions with gaps at the pockets, and walls behind the pockets, all on the Cushion layer.
        float hx = HalfLength, hy = HalfWidth, gap = 0.5f;
        // With side 1, the top cushion is centred at x 2.95, y 3.05 and is 4.5 wide, spanning x
        // 0.7 to 5.2. This leaves openings at the middle and corner pockets. The end cushions at x
        // 5.85 are 4.6 tall, spanning y -2.3 to 2.3.
        var cushions = new List<SpriteRenderer>();
        foreach (float side in new[] { 1f, -1f })
        {
            cushions.Add(Box("cushionTop" + (side > 0 ? "Right" : "Left"), t, new Vector2(side * (hx / 2 + gap / 2 - 0.1f), hy + 0.25f), new Vector2(hx - gap - 0.6f, 0.5f), 9));
            cushions.Add(Box("cushionBottom" + (side > 0 ? "Right" : "Left"), t, new Vector2(side * (hx / 2 + gap / 2 - 0.1f), -hy - 0.25f), new Vector2(hx - gap - 0.6f, 0.5f), 9));
            cushions.Add(Box("cushion" + (side > 0 ? "Right" : "Left"), t, new Vector2(side * (hx + 0.25f), 0), new Vector2(0.5f, 2 * hy - 1f), 9));
        }
        // Take(6) keeps all six cushions in the order TopRight, BottomRight, Right, TopLeft,
        // BottomLeft, Left.
        UI.tableCushionSR = cushions.Take(6).ToArray();
        // The walls lie 0.9 beyond the play edge, behind the pockets, so a ball passing through a
        // pocket gap still stops.
        Box("wallTop", t, new Vector2(0, hy + 0.9f), new Vector2(2 * hx + 2, 0.5f), 9);
        Box("wallBottom", t, new Vector2(0, -hy - 0.9f), new Vector2(2 * hx + 2, 0.5f), 9);
        Box("wallLeft", t, new Vector2(-hx - 0.9f, 0), new Vector2(0.5f, 2 * hy + 2), 9);
        Box("wallRight", t, new Vector2(hx + 0.9f, 0), new Vector2(0.5f, 2 * hy + 2), 9);
        // The cushion lines the AI casts at.
        foreach (var (name, pos, size) in new[] { ("extendedTop", new Vector2(0, hy + 0.25f), new Vector2(2 * hx, 0.5f)),
            ("extendedBottom", new Vector2(0, -hy - 0.25f), new Vector2(2 * hx, 0.5f)), ("extendedLeft", new Vector2(-hx - 0.25f, 0), new Vector2(0.5f, 2 * hy)),
            ("extendedRight", new Vector2(hx + 0.25f, 0), new Vector2(0.5f, 2 * hy)) })
        {
            // These unbroken lines along each cushion, with no pocket gaps, are triggers on layer
            // 14, a layer that Build set to collide with nothing.
            Box(name, t, pos, size, 14).GetComponent<BoxCollider2D>().isTrigger = true;
        }

        // Pockets (triggers with an exit below the table), the AI's aim spots just inside them.
        string[] corners = { "TopLeft", "TopMiddle", "TopRight", "BottomLeft", "BottomMiddle", "BottomRight" };
        var holes = new Transform[6];
        var spots = new Transform[6];
        for (int i = 0; i < 6; i++)
        {
            // i % 3 - 1 gives the columns -1, 0 and 1, so corner pockets sit at x ±5.75 and middle
            // pockets at x 0. Corners sit 2.95 from the centre line and middles 3.1, for example
            // TopRight at (5.75, 2.95).
            float x = (i % 3 - 1) * (hx + 0.15f), y = i < 3 ? 1 : -1;
            bool middle = i % 3 == 1;
            GameObject pocket = Make("pocket" + corners[i], t, new Vector3(x, y * (hy + (middle ? 0.3f : 0.15f)), 0));
            pocket.layer = 12;
            CircleCollider2D trigger = pocket.AddComponent<CircleCollider2D>();
            trigger.radius = 0.4f;
            trigger.isTrigger = true;
            Pocket p = pocket.AddComponent<Pocket>();
            // The exit point is a child at local z 2, off the z 0 plane the balls roll on.
            p.pocketExit = Make("pocketExit" + corners[i], pocket.transform, new Vector3(0, 0, 2));
            holes[i] = pocket.transform;
            // Aim spots sit inside the pockets: corners at (±5.45, ±2.65) and middles at (0,
            // ±2.7). Their index order matches holes.
            spots[i] = Make("aimSpot" + corners[i], t, new Vector3(middle ? 0 : (i % 3 - 1) * (hx - 0.15f), y * (hy - (middle ? 0.1f : 0.15f)), 0)).transform;
        }

        // Balls: the cue ball and fifteen numbered balls, each with a touch area.
        var balls = new Ball[15];
        for (int n = 0; n < 16; n++)
        {
            // Balls start in a row from x -3 in steps of 0.4, so the cue ball is at -3 and ball 15
            // at 3.
            GameObject go = Make(n == 0 ? "cueBall" : "ball" + n, t, new Vector3(-3 + n * 0.4f, 0, 0));
            go.layer = 8;
            Rigidbody2D body = go.AddComponent<Rigidbody2D>();
            body.mass = 1.2f;
            body.drag = 0.9f;
            go.AddComponent<CircleCollider2D>().radius = Radius;
            go.AddComponent<SpriteRenderer>().sprite = new Sprite(go.name);
            Ball ball = go.AddComponent<Ball>();
            ball.ballNumber = n;
            // Number 0 is the cue ball, 1 to 7 are full, 8 is black and 9 to 15 are striped.
            ball.ballType = n == 0 ? Utils.CUE_BALL : n == 8 ? Utils.BLACK_BALL : n < 8 ? Utils.FULL_BALL : Utils.STRIPED_BALL;
            if (n == 0)
            {
                Table.cueBall = ball;
                Table.cueRigidbody2D = body;
                continue;
            }
            // balls[0] holds ball 1, because the cue ball is kept separately on Table.
            balls[n - 1] = ball;
            // Only numbered balls get a touch child. It is their first child, on layer 11, and the
            // loop further down reaches it through GetChild(0).
            GameObject touch = Make(go.name + "Touch", go.transform, Vector3.zero);
            touch.layer = 11;
            CircleCollider2D area = touch.AddComponent<CircleCollider2D>();
            area.radius = 0.3f;
            area.isTrigger = true;
            touch.AddComponent<BallTouchHandler>().ball = ball;
        }
        Table.balls = balls;
        // The rigidbody array stays index-aligned with Table.balls.
        Table.ballRigidBodies = balls.Select(b => b.GetComponent<Rigidbody2D>()).ToArray();
        // The head and foot spots sit halfway along each half of the table, at x -2.8 and 2.8.
        Table.headSpot = Make("headSpot", t, new Vector3(-hx / 2, 0, 0)).transform;
        Table.footSpot = Make("footSpot", t, new Vector3(hx / 2, 0, 0)).transform;
        CueBallController cueBall = Table.cueBall.gameObject.AddComponent<CueBallController>();
        cueBall.ball = Table.cueBall;

        // The cue, its guide lines and the hand for ball in hand.
        GameObject cue = Make("cue", t, Vector3.zero);
        UI.inGame_cue = cue.AddComponent<SpriteRenderer>();
        Game.cue = cue;
        cueBall.cue = cue.transform;
        foreach (string line in new[] { "cueBallGhostBallLR", "reflectionLR", "reflectionLR_BG", "cueReflectionLR", "circleLR" })
        {
            GameObject go = Make(line, t, Vector3.zero);
            go.SetActive(false);
            // Each guide line object starts inactive. CueBallController must expose public fields
            // named after the line and after the line plus _GO; otherwise GetField returns null
            // and SetValue throws.
            typeof(CueBallController).GetField(line).SetValue(cueBall, go.AddComponent<LineRenderer>());
            typeof(CueBallController).GetField(line + "_GO").SetValue(cueBall, go);
        }
        GameObject cueInHand = Make("cueInHand", t, Vector3.zero);
        cueInHand.SetActive(false);
        Game.cueInHand = cueInHand;
        HandController hand = Add<HandController>("hand", cueInHand.transform, Vector3.zero);
        GameObject cueHand = Make("cueHand", hand.transform, Vector3.zero);
        cueHand.SetActive(false);
        hand.cueHand = cueHand;
        // The hand object itself serves as the position where the cue ball is held while in hand.
        hand.cueBallInHandPosition = hand.gameObject;
        hand.cueBall = Table.cueBall.transform;
        float inner = Radius;
        // The markers are inset by one ball radius from the play edge, to x ±5.43 and y ±2.63,
        // bounding where the held ball can be placed.
        hand.leftMarker = Make("leftMarker", t, new Vector3(-hx + inner, 0, 0)).transform;
        hand.rightMarker = Make("rightMarker", t, new Vector3(hx - inner, 0, 0)).transform;
        hand.topMarker = Make("topMarker", t, new Vector3(0, hy - inner, 0)).transform;
        hand.bottomMarker = Make("bottomMarker", t, new Vector3(0, -hy + inner, 0)).transform;
        foreach (Component c in balls.Concat(new[] { Table.cueBall }).Select(b => (Component)b)
            .Concat(balls.Select(b => (Component)b.transform.GetChild(0).GetComponent<BallTouchHandler>())))
        {
            // Every ball, the cue ball and each touch handler must declare public cueHand and
            // cueBallInHandPosition fields for these reflective sets to succeed.
            c.GetType().GetField("cueHand").SetValue(c, cueHand);
            c.GetType().GetField("cueBallInHandPosition").SetValue(c, hand.gameObject);
        }
        CueRotationHandler aim = Add<CueRotationHandler>("aimArea", t, Vector3.zero);
        aim.cue = cue;
        aim.rotationSpeed = 1f;

        // The AI sits at the root and not under the game object, so it stays active while the
        // table is hidden.
        AI ai = Add<AI>("AI", null, Vector3.zero);
        ai.cueBall = Table.cueBall;
        ai.balls = balls;
        ai.pocketAimSpots = spots;
        ai.topCushionMarkerTransform = Make("topCushionMarker", t, new Vector3(0, hy, 0)).transform;
        ai.bottomCushionMarkerTransform = Make("bottomCushionMarker", t, new Vector3(0, -hy, 0)).transform;
        ai.leftCushionMarkerTransform = Make("leftCushionMarker", t, new Vector3(-hx, 0, 0)).transform;
        ai.rightCushionMarkerTransform = Make("rightCushionMarker", t, new Vector3(hx, 0, 0)).transform;
        (ai.topLeft, ai.topMiddle, ai.topRight, ai.bottomLeft, ai.bottomMiddle, ai.bottomRight) = (spots[0], spots[1], spots[2], spots[3], spots[4], spots[5]);
        (ai.topLeftHole, ai.topMiddleHole, ai.topRightHole, ai.bottomLeftHole, ai.bottomMiddleHole, ai.bottomRightHole) = (holes[0], holes[1], holes[2], holes[3], holes[4], holes[5]);
    }

    static SpriteRenderer Box(string name, Transform parent, Vector2 position, Vector2 size, int layer)
    {
        // The collider takes the given size. The SpriteRenderer is returned so that callers such
        // as the cushion list can colour or skin it.
        GameObject go = Make(name, parent, position);
        go.layer = layer;
        go.AddComponent<BoxCollider2D>().size = size;
        return go.AddComponent<SpriteRenderer>();
    }

    static void BuildUI()
    {
        // Windows first, so the elements named after them find their parent.
        foreach (FieldInfo f in typeof(UIController).GetFields().Where(f => Hidden.Contains(f.Name)))
        {
            // Only UIController fields whose names appear in Hidden become windows, created
            // inactive under the canvas. A field gets the object itself, or a new component of the
            // field's type on that object.
            GameObject go = UIObject(f.Name, canvas);
            go.SetActive(false);
            f.SetValue(UI, f.FieldType == typeof(GameObject) ? go : (object)go.AddComponent(f.FieldType));
        }
        // The tournament window's holders, before the captions that sit in them.
        foreach (string holder in new[] { "tourWind_EnterButton", "tourWind_PlayButton", "tourWind_nextOponentHolder", "tourWind_WLTournamentTextsHolder", "tourWind_rewardTextHolder" })
        {
            // The order of this array matters. tourWind_rewardTextHolder matches its own prefix
            // entry before tourWind_, so it lands inside tourWind_WLTournamentTextsHolder, which
            // an earlier iteration has already made.
            typeof(UIController).GetField(holder).SetValue(UI, UIObject(holder, ParentFor(UI, holder)));
        }
        // Map markers, 1vs1 rooms and cue items are sized by the lengths of the game's data
        // arrays.
        int cities = GameProperties.tournamentCityNames.Length, rooms = GameProperties.fee1vs1.Length, cues = GameProperties.cueNames.Length;
        Transform map = UI.map_img.transform;
        // Each city gets a marker holding an Image child and a name text child.
        UI.map_CityMarkers = Enumerable.Range(0, cities).Select(i =>
        {
            GameObject marker = UIObject("marker" + i, map);
            UIObject("marker" + i + "Image", marker.transform).AddComponent<Image>();
            UIObject("marker" + i + "Name", marker.transform).AddComponent<TextMeshProUGUI>();
            return marker;
        }).ToArray();
        GameObject prefabs = UIObject("prefabs", canvas);
        // The prefabs holder stays inactive, so the table row template is never shown itself.
        prefabs.SetActive(false);
        UI.tourWind_tableRow = UIObject("tableRow", prefabs.transform);
        UIObject("name", UI.tourWind_tableRow.transform).AddComponent<TextMeshProUGUI>();
        UIObject("money", UI.tourWind_tableRow.transform).AddComponent<TextMeshProUGUI>();
        UI.tourWind_tableParent = UIObject("tourWind_table", UI.tourWind_Window.transform).transform;
        UI._1vs1_windowsScroll = UIObject("_1vs1_windowsScroll", UI._1vs1_Screen.transform).AddComponent<WindowsScroll>();
        for (int i = 0; i < rooms; i++)
        {
            // Each room cell is given its index into the 1vs1 data.
            UIObject("room" + i, UI._1vs1_windowsScroll.transform).AddComponent<WindowsScrollCell>().idx = i;
        }
        UI.cueShop_CueItems = Enumerable.Range(0, cues).Select(i =>
        {
            CueItem item = UIObject("cueItem" + i, UI.cueShop_Window.transform).AddComponent<CueItem>();
            item.cueIndex = i;
            Transform it = item.transform;
            item.buttonTextGO = UIObject("cueItem" + i + "_buttonTextGO", it);
            item.buttonText = UIObject("cueItem" + i + "_buttonText", item.buttonTextGO.transform).AddComponent<TextMeshProUGUI>();
            item.cuePriceTextGO = UIObject("cueItem" + i + "_cuePriceTextGO", it);
            item.cuePriceText = UIObject("cueItem" + i + "_cuePriceText", item.cuePriceTextGO.transform).AddComponent<TextMeshProUGUI>();
            item.rechargeTextAndCoinHolder = UIObject("cueItem" + i + "_rechargeTextAndCoinHolder", it);
            item.rechargePriceText = UIObject("cueItem" + i + "_rechargePriceText", item.rechargeTextAndCoinHolder.transform).AddComponent<TextMeshProUGUI>();
            item.bateryImgGo = UIObject("cueItem" + i + "_bateryImgGo", it);
            item.bateryImgText = UIObject("cueItem" + i + "_bateryImgText", item.bateryImgGo.transform).AddComponent<TextMeshProUGUI>();
            item.button = UIObject("cueItem" + i + "_button", it).AddComponent<Button>();
            // Each cue item wires its two buttons to its own click handlers, and every child is
            // named with the item index so bare-name lookups can tell the items apart.
            item.button.onClick.AddListener(item.ButtonClick);
            item.rechargeButton = UIObject("cueItem" + i + "_rechargeButton", it).AddComponent<Button>();
            item.rechargeButton.onClick.AddListener(item.RechargeButtonClick);
            item.rechargeButtonText = UIObject("cueItem" + i + "_rechargeButtonText", item.rechargeButton.transform).AddComponent<TextMeshProUGUI>();
            return item;
        }).ToArray();
        // Each item holds every other item, never itself.
        foreach (CueItem item in UI.cueShop_CueItems) item.otherButtons = UI.cueShop_CueItems.Where(other => other != item).ToArray();
        UI.avSel_inputField = UIObject("avSel_inputField", UI.avSel_window.transform).AddComponent<InputField>();
        // Any change to the name field's value calls UI.ControlText.
        UI.avSel_inputField.onValueChanged.AddListener(s => UI.ControlText());
        UI.rewardWind_ClaimBtn = UIObject("rewardWind_ClaimBtn", UI.rewardWindow_Window.transform).AddComponent<Button>();
        UI.rewardWind_ClaimBtn.onClick.AddListener(UI.RewardButtonClick);
        UI.luckyWheel_Alert = UIObject("luckyWheel_Alert", UI.main_luckyWheelHolder.transform);

        // The lucky wheel with its fifteen labels and the spin button.
        LuckyWheelController wheel = UI.luckyWheel_Window.AddComponent<LuckyWheelController>();
        UI.luckyWheelController = wheel;
        wheel.luckyWheel = UIObject("luckyWheel", UI.luckyWheel_Window.transform);
        ((RectTransform)wheel.luckyWheel.transform).sizeDelta = new Vector2(600, 600);
        wheel.luckyWheelRT = (RectTransform)wheel.luckyWheel.transform;
        // The wheel gets fifteen label texts as children of the wheel object.
        wheel.wheelTexts = Enumerable.Range(0, 15).Select(i => UIObject("wheelText" + i, wheel.luckyWheel.transform).AddComponent<TextMeshProUGUI>()).ToArray();
        wheel.spinButton = UIObject("spinButton", UI.luckyWheel_Window.transform).AddComponent<Button>();
        wheel.spinButton.onClick.AddListener(UI.SpinLuckyWheel);
        wheel.alert = UI.luckyWheel_Alert;

        // The power bar on the right bar: 400 units high at x 7.5, so world y -1.85 is full power.
        GameObject bar = UIObject("powerBar", UI.inGameUI_RightBar.transform);
        // The bar's world position is set directly after parenting, so it does not depend on the
        // right bar's position.
        bar.transform.position = new Vector3(7.5f, 0, 0);
        ((RectTransform)bar.transform).sizeDelta = new Vector2(60, 400);
        // Layer 5 is one of the layers Build set to collide with nothing.
        bar.layer = 5;
        PowerBarHandler power = bar.AddComponent<PowerBarHandler>();
        power.powerBarRT = (RectTransform)bar.transform;
        // The trigger collider on the bar serves as its touch area.
        power.touchArea = bar.AddComponent<BoxCollider2D>();
        power.touchArea.isTrigger = true;
        power.powerCue = (RectTransform)UIObject("powerCue", bar.transform).transform;
        power.powerBar = UIObject("powerFill", bar.transform).AddComponent<Image>();
    }

    static GameObject UIObject(string name, Transform parent)
    {
        // Every UI object carries a RectTransform and is registered under its name, replacing any
        // earlier object of the same name.
        GameObject go = Make(name, parent, Vector3.zero, typeof(RectTransform));
        named[name] = go;
        return go;
    }

    static Transform ParentFor(Component owner, string field)
    {
        // Fields of scripts other than UIController and TextManager are placed under their owner's
        // own object.
        if (!(owner is UIController) && !(owner is TextManager)) return owner.transform;
        foreach (var (prefix, parent) in Parents)
        {
            // The first prefix in table order whose parent already exists wins, which is why the
            // longer prefixes come before shorter ones. For example, mm_trophiesText goes into
            // main_TrophyHolder. The field != parent check keeps a window from becoming its own
            // parent.
            if (field.StartsWith(prefix) && field != parent && named.TryGetValue(parent, out GameObject p)) return p.transform;
        }
        // When no prefix matches, or the matching parent has not been made yet, the object goes
        // under the canvas.
        return canvas;
    }

    static int SizeOf(string field)
    {
        switch (field)
        {
            // Only the names listed here have their own sizes; any other array field gets the
            // fee1vs1 length.
            case "leftSideBalls": case "rightSideBalls": case "strippedBallImgs": case "fullBallImgs": return 7;
            case "tourWind_lostMatchImgs": case "tourWind_lostMatchImgAnim": return 3;
            case "tourWind_lostWinMathSprites": return 2;
            case "map_markerSprites": return 3;
            case "languages": return GameProperties.languages.Length;
            case "avatarSprites": return GameProperties.avatarNames.Length;
            // Cue sprites are sized to the larger of the cue list and the AI error list.
            case "cueSprites": return Math.Max(GameProperties.cueNames.Length, GameProperties.AI_errorOccurence.Length);
            case "trophySprites": case "tableCushions": case "tableColors": case "tableLogos": case "trophyWindow_Trophies": case "trophyWindow_TrophyNames":
                return GameProperties.tournamentCityNames.Length;
            default: return GameProperties.fee1vs1.Length;
        }
    }

    /// <summary>Fills a script's empty fields as the scene did: the scene's one object of that type, or a new
    /// object named after the field; arrays get the sizes the game's data needs.</summary>
    static void Fill(Component owner)
    {
        foreach (FieldInfo f in owner.GetType().GetFields(BindingFlags.Public | BindingFlags.Instance))
        {
            // Only fields declared by the game's own types are touched, so public fields inherited
            // from engine classes are skipped.
            if (f.DeclaringType.Assembly != typeof(GameController).Assembly) continue;
            object value = f.GetValue(owner);
            // An empty or missing array is created at SizeOf's length, with each element made by
            // New and named after the field plus its index, for example avatarSprites0. Ball
            // arrays are skipped, because BuildTable sets them.
            if (f.FieldType.IsArray && (value == null || ((Array)value).Length == 0) && f.FieldType.GetElementType() != typeof(Ball))
            {
                Type element = f.FieldType.GetElementType();
                var array = Array.CreateInstance(element, SizeOf(f.Name));
                for (int i = 0; i < array.Length; i++) array.SetValue(New(owner, f.Name + i, element), i);
                f.SetValue(owner, array);
            }
            else if (value == null || value is UnityEngine.Object o && !o)
            {
                // A field that is null or holds a destroyed engine object takes the scene's single
                // instance of its type when there is one, and a new placeholder otherwise.
                object single = Single(f.FieldType);
                f.SetValue(owner, single ?? New(owner, f.Name, f.FieldType));
            }
        }
    }

    static object Single(Type type)
    {
        // Only component types other than Ball can be shared.
        if (!typeof(Component).IsAssignableFrom(type) || type == typeof(Ball)) return null;
        // Taking two is enough to tell whether the type is unique. A field of type SoundManager
        // therefore gets the one SoundManager, while a type with two instances gets a placeholder
        // instead.
        var found = GameObject.All.Select(g => g.GetComponent(type)).Where(c => c != null).Take(2).ToList();
        return found.Count == 1 && (type.Assembly == typeof(GameController).Assembly || type == typeof(Camera) || type == typeof(Canvas)) ? found[0] : null;
    }

    static object New(Component owner, string field, Type type)
    {
        // Sprites are blank and named after their field, so show reports which field a sprite came
        // from.
        if (type == typeof(Sprite)) return new Sprite(field);
        if (type == typeof(Gradient)) return new Gradient();
        if (type == typeof(Color)) return Color.white;
        // Elements of a script that the scene holds several of are named after their owner too.
        string name = owner is UIController || owner is TextManager ? field : owner.name + "_" + field;
        if (type == typeof(GameObject)) return UIObject(name, ParentFor(owner, field));
        // Colliders, rigidbodies and Ball are never made here; a field of one of those types stays
        // null.
        if (typeof(Component).IsAssignableFrom(type) && !typeof(Collider2D).IsAssignableFrom(type) && !typeof(Rigidbody2D).IsAssignableFrom(type)
            && type != typeof(Ball))
        {
            GameObject go = UIObject(name, ParentFor(owner, field));
            // Transform and RectTransform fields get the new object's own transform, while any
            // other component type is added to the new object.
            return type == typeof(Transform) || type == typeof(RectTransform) ? go.transform : go.AddComponent(type);
        }
        // Types with no rule here, such as other value types and plain classes, return null, which
        // leaves the field empty.
        return null;
    }
}
