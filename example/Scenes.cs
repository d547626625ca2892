/*
 * Splash and Slots are the level builders that Host registers. Each creates GameObjects through
 * Obj, which parents them and adds the given components in order, and fills inspector fields
 * either directly or by reflection through Set. Slots builds in a fixed order: the pools and the
 * CreditsBar resource, the slot machine and the four minigames, the Game object with its
 * components, then the two cameras and the UI, whose builder takes the Game object to wire its
 * fields. Clip and Event give Animation components named clips whose events call methods by name
 * as the clips play, and the main camera's clips move the game between slots and minigames.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;

/// <summary>
/// The game's two scenes, built in code: they stand in for the Unity scenes Splash and Slots,
/// with only the objects, names, components and wiring that the scripts look up. Art is left out.
/// </summary>
public static class Scenes
{
    /// <summary>
    /// Order matters: the volume sliders and the toggles are built in this order, so index 0 of
    /// both lists is Music, 1 is SFX and 2 is Voice.
    /// </summary>
    private static readonly string[] Categories = { "Music", "SFX", "Voice" };

    public static void Splash()
    {
        var splash = Obj("Splash", null, typeof(Splash));
        Set(splash.GetComponent<Splash>(), "_fade", Obj("Fade", splash));
    }

    public static void Slots()
    {
        Pools();
        // The games come first, so they have joined Game's list before Game starts.
        var slots = SlotMachine();
        for (var n = 1; n <= 4; n++)
            Minigame("Minigame0" + n);
        // Game also carries the other listed components, so UICamera reaches them with
        // GetComponent on this one object.
        var game = Obj("Game", null, typeof(Game), typeof(OddsEngine), typeof(PurchaseManager), typeof(NORDARAFlurryManager), typeof(AskForRating));
        foreach (var button in slots.GetComponentsInChildren<BetButton>())
        {
            button.GetComponent<UIButton3D>().scriptWithMethodToInvoke = game.GetComponent<Game>();
            // Each bet button calls the Game method named after it on a tap: Increase calls
            // IncreaseBet, and Decrease calls DecreaseBet.
            button.GetComponent<UIButton3D>().methodToInvoke = button.name + "Bet";
        }
        // SlotMachine builds one BetDisplay, so this array holds one element.
        game.GetComponent<Game>().BetDisplay = slots.GetComponentsInChildren<BetDisplay>();
        Obj("ShellMessageReceiver", null, typeof(ShellMessageReceiver));
        MainCamera();
        UICamera(game);
        var tiki = Obj("Tiki", null, typeof(Tiki), typeof(Animation));
        // IdleGood1, added first, becomes the Animation's default clip; none of these clips
        // carries events.
        foreach (var clip in new[] { "IdleGood1", "IdleGood2", "IdleEvil1", "ReelSpinGood1", "TransformToEvil1" })
            Clip(tiki, clip, 1f);
    }

    private static void MainCamera()
    {
        var camera = Obj("Main Camera", null, typeof(Camera), typeof(Animation), typeof(TransitionMessenger));
        // Camera.main looks objects up by this tag.
        camera.tag = "MainCamera";
        var messenger = camera.GetComponent<TransitionMessenger>();
        Set(messenger, "_lightningPositions", new[] { Obj("Lightning1", camera).transform });
        Set(messenger, "_rain", Particles("Rain", camera));
        Obj("TikiPoint", camera, typeof(AttachPoint));

        // The camera's clips carry the events that move the game on.
        Clip(camera, "Intro", 2f, Event(2f, "CheckLogin"));
        for (var n = 1; n <= 4; n++)
        {
            // Example for n = 2: Begin sets the time to -1, so on the first frame the event at 0
            // sends SwitchMusic("ThemeMinigame"). Later frames pass 0.5, 1 and 1.5, and the frame
            // that reaches 3 sends EnableGame("Minigame02") and ends the clip.
            Clip(camera, "ToMinigame0" + n, 3f, Event(0f, "SwitchMusic", "ThemeMinigame"), Event(0.5f, "ToggleDayNight"),
                Event(1f, "ToggleRain"), Event(1.5f, "TriggerLightning"), Event(3f, "EnableGame", "Minigame0" + n));
            Clip(camera, "FromMinigame0" + n, 3f, Event(0.5f, "ToggleDayNight"), Event(1f, "ToggleRain"),
                Event(1.5f, "SwitchMusic", "ThemeSlots"), Event(3f, "EnableGame", "Slots"));
        }
        Clip(camera, "PushIn", 1f);
    }

    private static void UICamera(GameObject game)
    {
        var ui = Obj("UICamera", null, typeof(Camera));
        ui.tag = "UICamera";

        // Title is the only bistate panel built showing; every other one starts hidden.
        var title = Panel("Title", ui, true, typeof(Title));
        Obj("TitleLogo", title, typeof(Animation));
        var script = title.GetComponent<Title>();
        Set(script, "_btn", Obj("Play", title, typeof(UIButton), typeof(Animation), typeof(AudioSource), typeof(Renderer)).GetComponent<UIButton>());
        Set(script, "_panel", title.GetComponent<UIBistateInteractivePanel>());
        Set(script, "_particles", Obj("Particles", title).transform);
        Set(script, "_btnParticles", Particles("PlayParticles", title).transform);

        var top = Panel("TopBar", ui, false, typeof(UITopBar));
        var bar = top.GetComponent<UITopBar>();
        // The chained assignments make both currencies share one Credits text and one icon
        // transform.
        bar.CashplayCoins = bar.PrizePoints = Text("Credits", top);
        bar.CashplayIcon = bar.PrizePointsIcon = Obj("CreditsIcon", top).transform;
        bar.JackpotText = Text("Jackpot", top);
        var pick3 = Obj("Pick3", top);
        Obj("Pick", pick3, typeof(Renderer));
        Set(bar, "_pick3", pick3.transform);
        Particles("CoinGain", top);
        Obj("Buy", top, typeof(UIButton), typeof(OutOfTokensButton));

        var messages = Obj("Messages", ui, typeof(MessageManager));
        // The message panels all start hidden, so Show in Host leaves out their texts until one is
        // showing.
        var error = Panel("ErrorPanel", messages, false);
        Text("Message", error);
        Obj("Dismiss", error, typeof(UIButton));
        var tokens = Panel("TokensPanel", messages, false);
        // Game's private countdown text is one of the UI objects this builder hands to the
        // components on the Game object.
        Set(game.GetComponent<Game>(), "_countDown", Text("Countdown", tokens));
        Obj("OK", tokens, typeof(UIButton), typeof(DismissButton));
        var collect = Panel("CollectPanel", messages, false, typeof(CollectPanel));
        collect.GetComponent<CollectPanel>().CoinAmountText = Text("Amount", collect);
        Obj("Collect", collect, typeof(UIButton), typeof(FreeTokensButton), typeof(DismissButton));
        // This OK and the tokens panel's OK share a name but not a path.
        Obj("OK", Panel("InternetPanel", messages, false), typeof(UIButton), typeof(DismissButton));
        var welcome = Panel("WelcomePanel", messages, false, typeof(FormHandler));
        Field("Email", welcome, false);
        // Field sets each label to its own name, so the fields read Email and Password until they
        // are typed into.
        Field("Password", welcome, true);
        Set(welcome.GetComponent<FormHandler>(), "_submitButton", Obj("Submit", welcome, typeof(UIButton)).GetComponent<UIButton>());
        Obj("Spoof", welcome, typeof(UIButton), typeof(SpoofLogin));

        var settings = Panel("Settings", ui, false, typeof(UIPanelManager), typeof(SettingsManager));
        foreach (var tab in new[] { "PurchaseTab", "AudioTab", "ComboTab" })
            Obj(tab, settings, typeof(UIPanelTab), typeof(MenuTab));
        Obj("Close", settings, typeof(UIButton), typeof(DismissButton));
        var purchase = Obj("Purchase", settings, typeof(UIPanel));
        // Purchase is the only settings page made showing; Audio and Combos keep UIPanelBase's
        // false.
        purchase.GetComponent<UIPanel>().showing = true;
        Obj("List", purchase, typeof(UIScrollList), typeof(PurchasePopulator));
        var buy = Obj("Buy", purchase, typeof(UIButton), typeof(BuyTokensButton), typeof(AudioSource));
        Set(game.GetComponent<PurchaseManager>(), "_buyButton", buy.GetComponent<UIButton>());
        var audio = Obj("Audio", settings, typeof(UIPanel));
        var manager = settings.GetComponent<SettingsManager>();
        Set(manager, "_volumeSliders", Categories.Select(c => Obj(c + ":Slider", audio, typeof(UISlider)).GetComponent<UISlider>()).ToList());
        // Toggles are sliders too, with names such as Music:Toggle beside Music:Slider.
        Set(manager, "_toggles", Categories.Select(c => Obj(c + ":Toggle", audio, typeof(UISlider), typeof(ToggleSlider)).GetComponent<UISlider>()).ToList());
        foreach (var toggle in manager.GetComponentsInChildren<ToggleSlider>())
            toggle.GetComponent<UISlider>().Value = 1f;
        var combos = Obj("Combos", settings, typeof(UIPanel), typeof(ComboSheetHandler));
        Obj("Top", combos, typeof(Renderer));
        Obj("Bottom", combos, typeof(Renderer));
        var rows = Obj("List", combos, typeof(UIScrollList));
        // Eleven tiers of four texts give 44 in all; for example, tier3's second text is
        // UICamera/Settings/Combos/List/tier3/Values/x2.
        for (var tier = 1; tier <= 11; tier++)
        {
            var values = Obj("Values", Obj("tier" + tier, rows));
            for (var x = 1; x <= 4; x++)
                Text("x" + x, values);
        }

        var rating = Panel("Rating", ui, false);
        var ask = game.GetComponent<AskForRating>();
        ask.StarsPage = Obj("Stars", rating);
        var stars = Enumerable.Range(1, 5).Select(i => Button3D("Star" + i, ask.StarsPage)).ToArray();
        ask.LowRatingsStarButtons = stars.Take(3).ToArray();
        // Stars 1 to 3 go to the low-rating list, and stars 4 and 5 go to the high one.
        ask.HighRatingsStarButtons = stars.Skip(3).ToArray();
        ask.HighRatingPage = Obj("High", rating);
        ask.HighRatingsSureButton = Button3D("Sure", ask.HighRatingPage);
        ask.HighRatingsNoThanksButton = Button3D("NoThanks", ask.HighRatingPage);
        ask.LowRatingPage = Obj("Low", rating);
        ask.LowRatingsTextField = Button3D("TextField", ask.LowRatingPage);
        ask.MessageText = Text("Message", ask.LowRatingPage);
        ask.LowRatingsSendButton = Button3D("Send", ask.LowRatingPage);
        ask.LowRatingsCancelButton = Button3D("Cancel", ask.LowRatingPage);
    }

    private static GameObject SlotMachine()
    {
        var slots = Obj("Slots", null, typeof(SlotsGame));
        var reels = new List<Reel>();
        for (var r = 1; r <= 3; r++)
        {
            var reel = Obj("Reel " + r, slots, typeof(Reel)).GetComponent<Reel>();
            var items = Obj("Items", reel.gameObject);
            // Each of the three reels gets six items, held in Items in order from Item1 to Item6.
            reel.Items = Enumerable.Range(1, 6).Select(i => Obj("Item" + i, items, typeof(ReelItem)).GetComponent<ReelItem>()).ToList();
            reels.Add(reel);
        }
        // The Sheet takes the swipe command: "swipe Slots/Sheet 40" sends it a press, a drag with
        // x delta 40, then a release.
        var sheet = Obj("Sheet", slots, typeof(UIButton), typeof(SwipeSheet));
        Set(sheet.GetComponent<SwipeSheet>(), "_game", slots.GetComponent<SlotsGame>());

        var bet = Obj("Bet", slots);
        foreach (var name in new[] { "Increase", "Decrease" })
        {
            // Both bet buttons share the sheet's UIButton in their sheet field.
            Set(Obj(name, bet, typeof(UIButton3D), typeof(BetButton)).GetComponent<BetButton>(), "sheet", sheet.GetComponent<UIButton>());
        }
        var display = Obj("Display", bet, typeof(BetDisplay));
        Text("Text", display);
        // The four dials go in order, with Dial1 first.
        Set(display.GetComponent<BetDisplay>(), "_dials", Enumerable.Range(1, 4).Select(i => Obj("Dial" + i, display).transform).ToList());
        Particles("Particles", display);

        var counter = Obj("PointsCounter", slots, typeof(PointCounter), typeof(SpriteText), typeof(Renderer));
        var points = counter.GetComponent<PointCounter>();
        points.IsInterruption = true;
        points.sheet = sheet.GetComponent<SwipeSheet>();
        // Skip starts disabled, so UIControl.OnInput ignores it until its controlIsEnabled is
        // turned on.
        Obj("Skip", counter, typeof(UIButton), typeof(SkipCount)).GetComponent<UIButton>().controlIsEnabled = false;
        Set(points, "_coins", Particles("Coins", counter));
        Set(points, "_fire", Particles("Fire", counter));

        var meter = Obj("Meter", slots, typeof(Meter), typeof(Renderer));
        var crystal = Obj("Crystal", meter, typeof(Renderer));
        Particles("Charge", crystal);
        Set(meter.GetComponent<Meter>(), "_crystal", crystal.transform);
        // The Left emitter comes first in the array, and each emitter carries its own child named
        // Particles.
        Set(meter.GetComponent<Meter>(), "_particles", new[] { "Left", "Right" }.Select(side =>
        {
            var emitter = Obj(side, meter);
            Particles("Particles", emitter);
            return emitter.transform;
        }).ToArray());

        Obj("Menu", slots, typeof(UIButton3D), typeof(MenuButton), typeof(AudioSource));
        Obj("Paytable", slots, typeof(UIButton), typeof(ComboMenuButton), typeof(AudioSource));
        var reminder = Obj("SwipeReminder", slots, typeof(SwipeReminder), typeof(Animation));
        Clip(reminder, "SwipeFingerRight", 2f);
        Clip(reminder, "SwipeFingerLeft", 2f);
        Obj("Finger", reminder, typeof(Renderer));
        Obj("TikiPoint", slots, typeof(AttachPoint));
        // The reels array holds Reel 1, Reel 2 and Reel 3, in that order.
        Set(slots.GetComponent<SlotsGame>(), "_reels", reels.ToArray());
        Set(slots.GetComponent<SlotsGame>(), "_lightning", new[] { Particles("Lightning", slots) });
        return slots;
    }

    private static void Minigame(string name)
    {
        var minigame = Obj(name, null, typeof(Scratcher));
        for (var d = 1; d <= 6; d++)
        {
            var door = Obj("Door" + d, minigame, typeof(MinigameDoor), typeof(Animation));
            // Open is the only clip, so it is each door's default clip.
            Clip(door, "Open", 1f);
            door.GetComponent<MinigameDoor>().Door = Obj("Door", door);
            Obj("Item", door, typeof(ScratcherItem));
        }
        var jackpot = Obj("Jackpot", minigame);
        Obj("Item", jackpot);
        Text("Amt", jackpot);
        Set(minigame.GetComponent<Scratcher>(), "_jackpotIndicator", jackpot.transform);
        Obj("TikiPoint", minigame, typeof(AttachPoint));
    }

    // The pools with their blank prefabs, and the CreditsBar prefab that the shop loads.
    private static void Pools()
    {
        // Both tile pools hold sixteen prefabs named ReelArtifact0 to ReelArtifact15; only the
        // Scratcher ones carry a SpriteText.
        Pool("Slots", Enumerable.Range(0, 16).Select(i => Obj("ReelArtifact" + i, null)));
        Pool("Scratcher", Enumerable.Range(0, 16).Select(i => Obj("ReelArtifact" + i, null, typeof(SpriteText))));
        // Four single effects plus four per listed number make 24 prefabs in all; for example, 5
        // gives Match15, Match25, Match35 and Godray5.
        var effects = new[] { "Wild", "Fade", "Counting", "Lightning" }
            .Concat(new[] { 1, 2, 3, 5, 6 }.SelectMany(t => new[] { "Match1" + t, "Match2" + t, "Match3" + t, "Godray" + t }));
        Pool("Particles", effects.Select(e => Particles(e, null).gameObject));

        var bar = Obj("CreditsBar", null);
        var index = Obj("index", bar, typeof(UIRadioBtn), typeof(StoreButton));
        Text("Amt", index);
        Text("Price", index);
        Engine.RegisterResource("CreditsBar", bar);
    }

    private static void Pool(string name, IEnumerable<GameObject> prefabs)
    {
        var pool = Obj(name + "Pool", null, typeof(SpawnPool)).GetComponent<SpawnPool>();
        pool.poolName = name;
        foreach (var prefab in prefabs.ToList())
            pool.prefabs[prefab.name] = Engine.Asset(prefab).transform;
    }

    private static GameObject Obj(string name, GameObject parent, params Type[] components)
    {
        var g = new GameObject(name);
        // Without a parent, the object is a scene root, as Game, Slots and the cameras are.
        if (parent != null) g.transform.parent = parent.transform;
        foreach (var type in components)
            g.AddComponent(type);
        return g;
    }

    private static GameObject Panel(string name, GameObject parent, bool showing, params Type[] components)
    {
        // The bistate panel always comes first, ahead of the extra components.
        var panel = Obj(name, parent, new[] { typeof(UIBistateInteractivePanel) }.Concat(components).ToArray());
        panel.GetComponent<UIBistateInteractivePanel>().State = showing ? UIBistateInteractivePanel.STATE.SHOWING : UIBistateInteractivePanel.STATE.HIDDEN;
        return panel;
    }

    private static SpriteText Text(string name, GameObject parent)
    {
        return Obj(name, parent, typeof(SpriteText)).GetComponent<SpriteText>();
    }

    private static ParticleSystem Particles(string name, GameObject parent)
    {
        return Obj(name, parent, typeof(ParticleSystem)).GetComponent<ParticleSystem>();
    }

    private static UIButton3D Button3D(string name, GameObject parent)
    {
        return Obj(name, parent, typeof(UIButton3D)).GetComponent<UIButton3D>();
    }

    // A login field whose label is its name.
    private static void Field(string name, GameObject parent, bool isPassword)
    {
        var g = Obj(name, parent, typeof(UITextField), typeof(SpriteText), typeof(LoginField));
        var field = g.GetComponent<UITextField>();
        field.spriteText = g.GetComponent<SpriteText>();
        // Text is set after spriteText is assigned, since the Text setter copies the value into
        // spriteText only when spriteText is not null.
        field.Text = name;
        Set(g.GetComponent<LoginField>(), "_isPass", isPassword);
    }

    private static void Clip(GameObject g, string name, float length, params AnimationEvent[] events)
    {
        var animation = g.GetComponent<Animation>();
        var clip = new AnimationClip { length = length };
        clip.events.AddRange(events);
        animation.AddClip(clip, name);
        // The first clip added becomes the one that Play with no name starts.
        if (animation.clip == null) animation.clip = clip;
    }

    private static AnimationEvent Event(float time, string functionName, string parameter = null)
    {
        // intParameter stays 0, so an event without a string, such as CheckLogin, is sent the int
        // 0.
        return new AnimationEvent { time = time, functionName = functionName, stringParameter = parameter };
    }

    // Sets an inspector field, private ones too.
    private static void Set(object target, string field, object value)
    {
        // With these flags, GetField does not find private fields declared on a base class. A name
        // it cannot find gives null, and the call then throws NullReferenceException while the
        // scene is built.
        target.GetType().GetField(field, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).SetValue(target, value);
    }
}
