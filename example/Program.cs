/*
 * Drives the game from outside as a console run. It builds the main-menu scene and steps frames
 * through Play, which wraps Host.Frame. It then builds a level scene and walks the train through
 * the sliders, the junction turn, each station stop and the end station, printing what the game's
 * objects show after each step. Scenes makes every object and inspector value in code and returns
 * the pieces the host needs, gathered in Level. Trigger messages go out through SendMessage before
 * each frame, and PlayerPrefs carries the chosen level number into the level.
 */
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.AI;
using UnityEngine.UI;
using ZenFulcrum.Track;

/// <summary>
/// The game's start on the stand-in engine. It plays the host's part, as the engine and a player
/// would: it builds the scenes, runs the frames, sends the triggers and presses the buttons, and
/// prints what the game shows, read from the game's objects.
/// </summary>
public static class Program
{
    public static void Main(string[] args)
    {
        // The first argument picks the level, default 1, and int.Parse throws on text that is not
        // a number. Only 1 and 2 fit the two-entry arrays indexed with levelNumber - 1 below; any
        // other value throws there.
        int levelNumber = args.Length > 0 ? int.Parse(args[0]) : 1;

        Console.WriteLine("== Main menu");
        var menu = Scenes.MainMenu();
        // One frame: Play loops while t < 0.019, so t = 0 gives a single frame, in which the new
        // behaviours get Awake, Start and a first Update.
        Play(0.02f);
        Console.WriteLine("buttons shown: " + Shown(menu.vol, menu.rate, menu.mor, menu.exit));
        Play(1.5f);
        Console.WriteLine("buttons shown: " + Shown(menu.vol, menu.rate, menu.mor, menu.exit));
        menu.PlayLevel();

        Console.WriteLine("== Level selection (not in this code): level " + levelNumber);
        // Set before the level is built; LevelManger.LevelCompleted reads this key to choose which
        // level's stars to save and which level to unlock.
        PlayerPrefs.SetInt("LevelNumber", levelNumber);

        Console.WriteLine("== Level " + levelNumber);
        var level = Scenes.Level();
        var game = level.game;
        var train = level.train;
        Play(0.2f);
        Console.WriteLine("train at " + train.transform.position + ", clock " + game.timeText.text + ", total score " + game.scoreMenu.text);
        Console.WriteLine("hint: " + game.AlignText[levelNumber - 1].text);
        Play(3);
        Console.WriteLine("hint: " + game.AlignText[levelNumber - 1].text);

        // Set as a player dragging the sliders would; the Slider clamps to 0–1, and the outcome is
        // printed after the 50 frames of Play(1).
        train.acceleration_slider.value = 0.6f;
        train.brack_slider.value = 0.5f;
        Play(1);
        Console.WriteLine("clock " + game.timeText.text + ", speed " + train.speed.text + ", train sound on: " + train.m_TrainSound.GetComponent<AudioSource>().enabled);

        // The host moves the cart itself, as there is no cart physics. It puts the cart on entry 0
        // of _CruntTrack (Junction in Scenes.Level) and runs one frame there before printing the
        // turn button.
        var junction = train._CruntTrack[0];
        level.cart._currentTrack = junction;
        Play(0.02f);
        Console.WriteLine("on " + junction.name + ", turn button shown: " + Shown(train.turn));
        // Called directly, as pressing the turn button would. Scenes.Level leaves Junction's
        // _nextTrack null, so moving the cart on and reading junction._nextTrack.name below both
        // need this call to have set it.
        train.Check_NextTrack();
        level.cart._currentTrack = junction._nextTrack;
        // 105 frames: 2.1 s at 0.02 s each, with no extra step thanks to the 0.001 slack in Play.
        Play(2.1f);
        Console.WriteLine(junction.name + " leads to " + junction._nextTrack.name + ", turn button shown: " + Shown(train.turn));

        // Stops before the end station, taken from _p_eachLevel: 1 for level 1, 2 for level 2.
        int stops = game._p_eachLevel[levelNumber - 1];
        for (int stop = 0; stop < stops; stop++)
        {
            // Stations are used in turn and wrap round: stop 0 is StationA, stop 1 StationB.
            var station = game._stations[stop % game._stations.Length].GetComponent<Collider>();
            Console.WriteLine("== Station " + station.name + " (" + station.gameObject.tag + ")");
            // Resent before every frame while the train is meant to stand in the station, as the
            // engine repeats OnTriggerStay while colliders overlap.
            Action stay = () => train.gameObject.SendMessage("OnTriggerStay", station);
            // The stay runs 2 s (100 frames), then 2.2 s (110 frames) more, with the parking bar
            // printed in between.
            Play(2, stay);
            Console.WriteLine("parking bar " + train.p_bar.fillAmount + ", hint window shown: " + game.HintWindow.activeSelf);
            Play(2.2f, stay);
            Console.WriteLine("parking bar " + train.p_bar.fillAmount + ", front camera: " + Shown(train.frontCam) + ", train box: " + train.train_Box.activeSelf + ", sliders on: " + train.acceleration_slider.enabled);
            // Only objects active in the hierarchy are found, so only shown passenger groups take
            // part (at the start only Passengers1). The array is taken once, so a passenger hidden
            // during the loop is still visited.
            foreach (var passenger in UnityEngine.Object.FindObjectsOfType(typeof(Passengers)).Cast<Passengers>())
            {
                var agent = passenger.GetComponent<NavMeshAgent>();
                Console.WriteLine(passenger.name + " " + passenger.GetComponent<Animator>().state + "s to " + agent.destination + ", agent on: " + agent.enabled);
                // Passes the InTarget collider as the other collider, as when the passenger
                // reaches InTarget.
                passenger.gameObject.SendMessage("OnTriggerEnter", level.inTarget);
                Console.WriteLine(passenger.name + " sat: " + passenger.isSit + ", shown: " + passenger.gameObject.activeSelf);
                Play(0.02f, stay);
            }
            Console.WriteLine("boarded: main camera " + Shown(train.mainCam) + ", train box " + train.train_Box.activeSelf + ", sliders on " + train.acceleration_slider.enabled);
            // Ends the stay; the next Play gets no stay action, so no more OnTriggerStay is sent
            // for this station.
            train.gameObject.SendMessage("OnTriggerExit", station);
            Play(0.5f);
            Console.WriteLine("drove off: stops made " + train.counter + " of " + stops + ", stations tagged " + string.Join(", ", game._stations.Select(s => s.tag)));
        }

        // The end station is the next one in turn after the stops. With stops = 1 it is StationB;
        // with stops = 2 it wraps round to StationA.
        var end = game._stations[stops % game._stations.Length].GetComponent<Collider>();
        Console.WriteLine("== End station " + end.name + " (" + end.gameObject.tag + ")");
        Play(4.2f, () => train.gameObject.SendMessage("OnTriggerStay", end));
        Console.WriteLine("train frozen: " + train.GetComponent<Rigidbody>().constraints + ", level up: " + train.levelup + ", pause button shown: " + Shown(game.pause_Btn) + ", level-up canvas: " + Shown(game.LevelUpCanvas));
        Play(3);
        Console.WriteLine("level-up canvas: " + Shown(game.LevelUpCanvas) + ", score " + game.lavelUpScore.text + ", penalty " + game.stationLeft.text + " / " + game.LimitBroken.text);
        Console.WriteLine("saved TotalScore: " + PlayerPrefs.GetInt("TotalScore"));
        foreach (var dropper in UnityEngine.Object.FindObjectsOfType(typeof(DropPassanger)).Cast<DropPassanger>())
        {
            // Scenes.Level adds no NavMeshAgent to drop passengers, so GetComponent finds one only
            // through a RequireComponent on DropPassanger, which AddComponent honours.
            Console.WriteLine(dropper.name + " " + dropper.anim.state + "s to " + dropper.GetComponent<NavMeshAgent>().destination);
            dropper.gameObject.SendMessage("OnTriggerEnter", level.outTarget);
            Console.WriteLine(dropper.name + " at OutTarget: " + dropper.anim.state);
        }

        // Pressed as the level-selection button would be. The keys read next are the ones
        // LevelManger.LevelCompleted writes: LevelStars plus the played level, and LevelUnlocked
        // plus the next level. GetInt gives 0 for a key never set.
        level.gui.lavelSlection();
        Console.WriteLine("level " + levelNumber + " stars " + PlayerPrefs.GetInt("LevelStars" + levelNumber) + ", level " + (levelNumber + 1) + " unlocked: " + PlayerPrefs.GetInt("LevelUnlocked" + (levelNumber + 1)));
    }

    /// <summary>
    /// Runs frames of 0.02 s for the given time, calling eachFrame (a trigger that stays) before each.
    /// </summary>
    public static void Play(float seconds, Action eachFrame = null)
    {
        // The 0.001 slack stops float error from adding a frame: after 50 steps of 0.02, t can sit
        // just under 1.0, and without the slack Play(1) could run 51 frames.
        for (float t = 0; t < seconds - 0.001f; t += 0.02f)
        {
            // The action runs before the frame, so a trigger message arrives ahead of that frame's
            // Update and coroutines.
            eachFrame?.Invoke();
            Host.Frame(0.02f);
        }
    }

    static string Shown(params Component[] components)
    {
        // Checks activeInHierarchy, not activeSelf, so a component is marked (hidden) when its own
        // object or any parent is inactive.
        return string.Join(" ", components.Select(c => c.name + (c.gameObject.activeInHierarchy ? "" : "(hidden)")));
    }
}

/// <summary>
/// The objects of a level that the host part reaches; the rest hang off the game controller and
/// the train.
/// </summary>
public class Level
{
    public GameController game;
    public TrainController train;
    public GuiControl gui;
    public TrackCart cart;
    /// <summary>
    /// Used as the other collider in OnTriggerEnter messages: InTarget for waiting passengers,
    /// OutTarget for drop passengers.
    /// </summary>
    public Collider inTarget;
    public Collider outTarget;
    public Collider fall;
    public Collider warning;
}

/// <summary>
/// Builds in code the objects that the game's scenes hold, with the inspector values the scripts
/// read. The tests build the very same scenes.
/// </summary>
public static class Scenes
{
    public static GameStart MainMenu()
    {
        // Each Add makes a GameObject of its own, so every component here sits on a separate root
        // object; only RateWindow starts hidden.
        var menu = Add<GameStart>("GameStart");
        menu.RateWind = Obj("RateWindow", false);
        menu.ExitWind = Obj("ExitWindow");
        menu.Sound_Touch = Clip("touch");
        menu.vol = Add<Button>("VolumeButton");
        menu.VolumeButton = menu.vol.gameObject;
        menu.VolumeButton.AddComponent<Image>();
        menu.VolumeOnB = new Sprite { name = "volume on" };
        menu.VolumeOff = new Sprite { name = "volume off" };
        menu.rate = Add<Button>("RateButton");
        menu.mor = Add<Button>("MoreButton");
        menu.exit = Add<Button>("ExitButton");
        menu.cam = Add<Camera>("Camera");
        Add<SampleAd>("Ads");
        return menu;
    }

    /// <summary>
    /// Two levels: level 1 needs one stop, level 2 two; the end station is the next station after
    /// them. The track Junction leads nowhere until it is turned to Branch.
    /// </summary>
    public static Level Level()
    {
        var level = new Level();
        var game = level.game = Add<GameController>("GameController");
        game.gameObject.AddComponent<AudioSource>();
        game.levelUpMusic = Clip("level up");
        game.levelFailMusic = Clip("level fail");
        game.timeText = Add<Text>("Clock");
        game.scoreMenu = Add<Text>("Score");
        game.lavelUpScore = Add<Text>("LevelUpScore");
        game.levelFailScore = Add<Text>("LevelFailScore");
        game.stationLeft = Add<Text>("StationLeft");
        game.LimitBroken = Add<Text>("LimitBroken");
        game.HintWindow = Obj("HintWindow");
        // The hints are children of HintWindow, so hiding that window also hides them in the
        // hierarchy; entry n - 1 holds level n's hint.
        game.AlignText = new[] { Add<Text>("Hint1", true, game.HintWindow), Add<Text>("Hint2", true, game.HintWindow) };
        game.AlignText[0].text = "Turn at the junction and stop at the station.";
        game.AlignText[1].text = "Stop at both stations, then at the end.";
        game.TimeHint = Obj("TimeHint");
        game.LevelUpCanvas = Add<Canvas>("LevelUpCanvas");
        game.LevelFailCanvas = Add<Canvas>("LevelFailCanvas");
        game.pause_Btn = Add<Button>("PauseButton");
        game.star1 = Add<Image>("Star1");
        game.star2 = Add<Image>("Star2");
        game.star3 = Add<Image>("Star3");
        game.explosion = Obj("Explosion");
        game._trainPos = new[] { Obj("Start1"), Obj("Start2") };
        game._trainPos[1].transform.position = new Vector3(100, 0, 40);
        game.mytime = new[] { 300, 3700 };
        game._p_eachLevel = new[] { 1, 2 };
        // Three groups for two levels, and Group shows only the first.
        game._passangers = new[] { Group(0), Group(1), Group(2) };
        game._stations = new[] { Add<Collider>("StationA").gameObject, Add<Collider>("StationB").gameObject };
        foreach (var station in game._stations)
            station.tag = "Station";
        game._trains = new[] { Obj("OtherTrain") };
        game._dropPassengers = Obj("DropPassengers");
        for (int i = 1; i <= 2; i++)
            Add<DropPassanger>("DropPassenger" + i, true, game._dropPassengers).gameObject.AddComponent<Animator>();

        var train = level.train = Add<TrainController>("Train");
        game.exteraTrain = train.gameObject;
        train.gameObject.AddComponent<Rigidbody>();
        train.gameObject.AddComponent<AudioSource>();
        level.cart = train.gameObject.AddComponent<TrackCart>();
        train.acceleration_slider = Add<Slider>("AccelerationSlider");
        train.brack_slider = Add<Slider>("BrakeSlider");
        train.turn = Add<Button>("TurnButton", false);
        train.p_barBas = Obj("ParkingBarBase", false);
        train.p_bar = Add<Image>("ParkingBar");
        // Set to empty because the Image starts full (1).
        train.p_bar.fillAmount = 0;
        train.acc_img = Add<Image>("AccelerationFill");
        train.acc_baseImg = Add<Image>("AccelerationBase");
        train.brak_img = Add<Image>("BrakeFill");
        train.brak_baseImg = Add<Image>("BrakeBase");
        train.speed_Warning = Add<Image>("SpeedWarning");
        train.stationMis_warnig = Add<Image>("StationMissed");
        train.speed = Add<Text>("Speed");
        var line = Add<Track>("Line");
        var junction = Add<Track>("Junction");
        var branch = Add<Track>("Branch");
        // Line leads to Junction and Branch leads back to Line; Junction's _nextTrack stays null
        // until the turn sets it.
        line._nextTrack = junction;
        branch._nextTrack = line;
        level.cart._currentTrack = line;
        train._CruntTrack = new[] { junction };
        train._NextTracks = new[] { branch };
        train.train_Box = Obj("TrainBox", false);
        train.AccelerationSpeed = 30;
        train.BrakeSpeed = 10;
        train.mainCam = Add<Camera>("MainCamera");
        train.frontCam = Add<Camera>("FrontCamera", false);
        train.trinTurn_music = Clip("train turn");
        train.warning_music = Clip("warning");
        train.m_TrainSound = Add<AudioSource>("TrainSound").transform;

        var gui = level.gui = Add<GuiControl>("GuiControl");
        gui.btn_Sound = Clip("button");
        gui.pausWindow = Obj("PauseWindow", false);
        // The GUI shares GameController's HintWindow and TimeHint objects, so closing either one
        // from either side hides the same object.
        gui.hintWindow = game.HintWindow;
        gui.TimeHint = game.TimeHint;
        Add<SampleAd>("Ads");
        Add<LevelManger>("LevelManger");

        level.inTarget = Add<Collider>("InTarget");
        level.inTarget.gameObject.tag = "InTarget";
        level.inTarget.transform.position = new Vector3(3, 0, 1);
        level.outTarget = Add<Collider>("OutTarget");
        level.outTarget.gameObject.tag = "OutTarget";
        level.outTarget.transform.position = new Vector3(3, 0, -6);
        level.fall = Add<Collider>("FallZone");
        level.fall.gameObject.tag = "Fall";
        level.warning = Add<Collider>("SpeedSign");
        level.warning.gameObject.tag = "Warning";
        return level;
    }

    /// <summary>
    /// A group of two waiting passengers, the last with LastPassenger; only the first group is shown.
    /// </summary>
    static GameObject Group(int index)
    {
        // Only index 0 is active; the passengers inside are active themselves but hidden in the
        // hierarchy while their group is.
        var group = Obj("Passengers" + (index + 1), index == 0);
        for (int i = 1; i <= 2; i++)
        {
            var passenger = Add<Passengers>("Passenger" + (index + 1) + "." + i, true, group).gameObject;
            passenger.AddComponent<Animator>();
            // No NavMeshAgent is added here, so this finds one only if Passengers declares it with
            // RequireComponent, and throws otherwise. The agent starts disabled.
            passenger.GetComponent<NavMeshAgent>().enabled = false;
            if (i == 2)
                passenger.AddComponent<LastPassenger>();
        }
        return group;
    }

    static GameObject Obj(string name, bool active = true, GameObject parent = null)
    {
        var gameObject = new GameObject(name);
        // A null parent leaves the object at the root.
        gameObject.SetActive(active);
        gameObject.transform.parent = parent?.transform;
        return gameObject;
    }

    static T Add<T>(string name, bool active = true, GameObject parent = null) where T : Component
    {
        return Obj(name, active, parent).AddComponent<T>();
    }

    static AudioClip Clip(string name)
    {
        return new AudioClip { name = name };
    }
}
