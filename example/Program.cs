// Unity's part, played for the stand-in in stubs/: the build settings, the assets and the scenes made
// in code with the real classes of src/ as the inspector would wire them, the frames, and the
// player's commands read from standard input.
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using TMPro;
using UnityEngine;
using UnityEngine.Playables;
using UnityEngine.UI;
using UnityStandardAssets.Characters.FirstPerson;
using static CheckableObject;
using static TimelineEvents;

/// <summary>
/// Plays the engine's part for the game: it makes the assets, builds each scene in code, steps the
/// frames and turns standard input into keys, clicks and moves.
/// </summary>
public static class Program
{
    /// <summary>
    /// Every frame advances time by this fixed step, so 30 frames make one second of game time and
    /// each command's "wait" is counted in frames of this length.
    /// </summary>
    public const float frameLength = 1f / 30f;
    /// <summary>
    /// The assets live in static fields. Boot builds them once and every later scene load reuses
    /// them, because prefabs are never added to Engine.objects and so a scene load never destroys
    /// them.
    /// </summary>
    static List<CheckableObject> spawnables;
    static CheckableObject tenantObject;
    static GameObject jokerButtonPrefab;

    static void Main()
    {
        Boot(0);
        System.Console.WriteLine("Commands: wait S, look NAME, press KEY (E, Return, Mouse0), click NAME.");
        System.Console.WriteLine(Screen());
        string line;
        // The loop ends when input runs out or when something sets Engine.quitting, such as
        // Application.Quit. The screen is printed again after every command, including one that
        // was refused.
        while (!Engine.quitting && (line = System.Console.ReadLine()) != null)
        {
            Command(line);
            System.Console.WriteLine(Screen());
        }
    }

    /// <summary>
    /// Makes the assets once, sets the build settings (0 the main menu, 1 the game) and runs the
    /// first frame of the given scene.
    /// </summary>
    public static void Boot(int scene)
    {
        if (spawnables == null)
        {
            MakeAssets();
        }
        // Scene build indices follow this list, so LoadScene(0) runs BuildMainMenu and
        // LoadScene(1) runs BuildGame. The restart and ending buttons of the game depend on this
        // order.
        Engine.scenes = new List<System.Action> { BuildMainMenu, BuildGame };
        Engine.quitting = false;
        UnityEngine.SceneManagement.SceneManager.LoadScene(scene);
        // LoadScene only marks the scene as pending. This first frame destroys the old objects,
        // builds the scene and runs Awake, Start and Update once, so the first screen already
        // shows it.
        Engine.RunFrame(frameLength);
    }

    public static void Command(string line)
    {
        // The command is split once at the first space, so a name such as "EndingText" or a
        // seconds value reaches the argument whole. A line with no space gets an empty argument.
        string[] words = line.Trim().Split(' ', 2);
        string argument = words.Length > 1 ? words[1] : "";
        if (words[0] == "wait" && float.TryParse(argument, NumberStyles.Float, CultureInfo.InvariantCulture, out float seconds))
        {
            // The count is rounded from seconds, so "wait 2" runs 60 frames and "wait 0" runs
            // none. The quitting test is checked again each frame, so an ending that quits stops
            // the wait early.
            for (int i = 0; i < System.Math.Round(seconds / frameLength) && !Engine.quitting; i++)
            {
                Engine.RunFrame(frameLength);
            }
        }
        else if (words[0] == "look" && Shown<Transform>(argument) != null && Shown<FirstPersonController>("Player") is FirstPersonController walker && walker.enabled)
        {
            // Walks up to the object and faces it along the forward axis.
            walker.transform.position = Shown<Transform>(argument).position - Vector3.forward;
            // The object is placed one unit ahead of the player on z. This only works while the
            // FirstPersonController is enabled, and BuildGame creates it disabled. A
            // SphereCollider of radius 0.25 centred there gives a forward ray a hit at 0.75,
            // within the interactionRange of 1.5.
            Engine.RunFrame(frameLength);
        }
        else if (words[0] == "press" && System.Enum.TryParse(argument, out KeyCode key))
        {
            // RunFrame clears keysDown when it ends, so each press counts for exactly one frame.
            // Enum.TryParse is case-sensitive here and also accepts a number, which it reads as
            // the enum's value.
            Engine.keysDown.Add(key);
            Engine.RunFrame(frameLength);
        }
        else if (words[0] == "click" && Shown<Button>(argument) != null)
        {
            // The listeners are invoked directly and there is no check that the button is enabled.
            // Only an object that is shown, that is, active in the hierarchy, can be clicked.
            Shown<Button>(argument).onClick.Invoke();
            Engine.RunFrame(frameLength);
        }
        else
        {
            System.Console.WriteLine("can't: " + line);
        }
    }

    /// <summary>
    /// The first component T of a shown object of that name.
    /// </summary>
    public static T Shown<T>(string name)
    {
        // Objects are searched in Engine.objects order, which is creation order, so if two shown
        // objects share a name the earlier one wins. When none matches, the result is default(T),
        // which is null for components.
        return Engine.objects.Where(o => o.name == name && o.activeInHierarchy).Select(o => o.GetComponent<T>()).FirstOrDefault(c => c != null);
    }

    /// <summary>
    /// What the screen shows: the texts, the outlined object, what stands open and the buttons.
    /// </summary>
    public static string Screen()
    {
        List<string> shown = new List<string> { "--- screen ---" };
        foreach (GameObject shownObject in Engine.objects.Where(o => o.activeInHierarchy))
        {
            // A TextMeshProUGUI text is used in preference to a UI Text on the same object.
            string text = shownObject.GetComponent<TextMeshProUGUI>()?.text ?? shownObject.GetComponent<Text>()?.text;
            if (!string.IsNullOrEmpty(text))
            {
                shown.Add(text);
            }
            // When there is no Outline, the lifted comparison gives false, so only a positive
            // width counts as outlined.
            if (shownObject.GetComponent<Outline>()?.OutlineWidth > 0)
            {
                shown.Add("[outlined: " + shownObject.name + "]");
            }
            // GetBool returns a nullable bool through ?., hence the explicit comparison with true.
            if (shownObject.GetComponent<Animator>()?.GetBool("Activated") == true)
            {
                shown.Add("[open: " + shownObject.name + "]");
            }
            if (shownObject.GetComponent<Button>() != null)
            {
                shown.Add("[button: " + shownObject.name + "]");
            }
        }
        return string.Join("\n", shown);
    }

    static void MakeAssets()
    {
        spawnables = new List<CheckableObject>
        {
            Asset("Mug", SpawnZone.table, "What is wrong with my mug?", "Your mug is $."),
            Asset("Milk", SpawnZone.fridgeIn, "When does my milk go off?", "It goes off $."),
            Asset("Towel", SpawnZone.bathroomCupboard, "What colour is my towel?", "Your towel is $."),
            Asset("Book", SpawnZone.livingRoomCupboard, "What am I reading?", "You are reading $."),
            Asset("JokerCard", SpawnZone.joker, "What was drawn on the card?", "It showed $."),
        };
        // Index 4 is the JokerCard entry above, so this line depends on the list order.
        spawnables[4].objectPrefab.AddComponent<Joker>();
        tenantObject = Asset("Tenant", SpawnZone.table, "How old am I?", "You are $.");
        // The joker button prefab is kept outside the scene and given a Button. Each copy made
        // from it gets its own onClick that carries the listeners the prefab has.
        jokerButtonPrefab = Engine.Prefab("Joker");
        jokerButtonPrefab.AddComponent<Button>();
    }

    static CheckableObject Asset(string name, SpawnZone zone, string question, string sentence)
    {
        CheckableObject asset = ScriptableObject.CreateInstance<CheckableObject>();
        asset.objectName = name;
        asset.objectSpawnZone = zone;
        asset.objectQuestion = question;
        asset.answerSentence = sentence;
        // The CSV is read from example/NAME.csv under the program's base directory. A missing file
        // throws here, before any scene has been built.
        asset.csvFile = new TextAsset(File.ReadAllText(Path.Combine(System.AppContext.BaseDirectory, "example", name + ".csv")));
        asset.ImportCSV();
        asset.objectPrefab = Engine.Prefab(name);
        // These components are added to a prefab that is not in the scene, so their Awake does not
        // run now. It runs on each instantiated copy instead.
        Inspectable(asset.objectPrefab);
        return asset;
    }

    static void Inspectable(GameObject item)
    {
        item.AddComponent<InspectableObject>();
        item.AddComponent<Rigidbody>();
        item.AddComponent<SphereCollider>().radius = 0.25f;
    }

    /// <summary>
    /// The parent is set first, so position is a world position. The parent setter keeps the world
    /// pose, so setting it after parenting still puts the object at the same point.
    /// </summary>
    static GameObject Make(string name, Transform parent = null, Vector3 position = default)
    {
        GameObject made = new GameObject(name);
        made.transform.parent = parent;
        made.transform.position = position;
        return made;
    }

    static void BuildMainMenu()
    {
        GameObject menu = Make("MainMenu");
        menu.AddComponent<MainMenuControl>().startGameKey = KeyCode.Return;
        menu.AddComponent<Text>().text = "MAIN MENU - press Return to play";
    }

    static void BuildGame()
    {
        // The first-person controller holds the cursor while the player walks.
        Cursor.visible = false;
        Cursor.lockState = CursorLockMode.Locked;

        GameObject player = Make("Player");
        player.tag = "Player";
        // The controller is added disabled, so "look" refuses to act until something enables it.
        player.AddComponent<FirstPersonController>().enabled = false;
        PlayerControls controls = player.AddComponent<PlayerControls>();
        controls.interactionRange = 1.5f;
        controls.inspectionButton = KeyCode.E;
        controls.cameraTransform = Make("Camera", player.transform).transform;
        // The zoom point sits half a unit in front of the camera, which itself sits at the
        // player's origin.
        controls.inspectionZoomPoint = Make("ZoomPoint", controls.cameraTransform, new Vector3(0, 0, 0.5f)).transform;

        GameObject door = Make("Door", null, new Vector3(-4, 0, 4));
        door.AddComponent<Outline>();
        door.AddComponent<Animator>();
        door.AddComponent<SphereCollider>();
        door.AddComponent<InteractiveElement>();

        // Six spawn points a zone, in the enum's order, two metres apart.
        List<GameManager.SpawnPoints> spots = new List<GameManager.SpawnPoints>();
        // Spawn point coordinates are x = 2 × the zone's enum value and z = 4, 6, …, 14. For
        // example, zone value 1 and i = 3 give (2, 0, 10). Each point carries an ExaminableObject.
        foreach (SpawnZone zone in System.Enum.GetValues<SpawnZone>())
        {
            GameManager.SpawnPoints room = new GameManager.SpawnPoints { roomName = zone.ToString(), spawnPoints = new List<Transform>() };
            for (int i = 0; i < 6; i++)
            {
                room.spawnPoints.Add(Make(zone + " " + i, null, new Vector3(2 * (int)zone, 0, 4 + 2 * i)).AddComponent<ExaminableObject>().transform);
            }
            spots.Add(room);
        }

        GameObject managerObject = Make("GameManager");
        managerObject.AddComponent<AudioSource>();
        GameManager manager = managerObject.AddComponent<GameManager>();
        manager.minBeforeNextPhase = 1;
        manager.secBeforeFirstAlarmRing = 20;
        manager.secSecondAlarmRingTime = 10;
        manager.alarmSoundShort = new AudioClip { name = "AlarmShort" };
        manager.alarmSoundLong = new AudioClip { name = "AlarmLong" };
        manager.phaseOneMusic = Music("PhaseOneMusic");
        manager.phaseTwoMusic = Music("PhaseTwoMusic");
        manager.phaseOneMusic.Play();
        // A fresh copy is made on each build, so nothing a game does to its list reaches
        // spawnables, which outlives every restart.
        Serialized(manager, "spawnableObjects", new List<CheckableObject>(spawnables));
        Serialized(manager, "spawnSpots", spots);

        // The tenant lies on his back until phase two.
        GameObject tenant = Make("Tenant", null, new Vector3(-8, 0, 4));
        // This quaternion is a 90-degree turn about x.
        tenant.transform.rotation = new Quaternion(0.7071068f, 0, 0, 0.7071068f);
        ExaminableObject tenantSpot = tenant.AddComponent<ExaminableObject>();
        tenantSpot.isLocataire = true;
        tenantSpot.spawnedObject = tenantObject;
        // The card is created at the tenant's world position, so its local offset is zero and it
        // moves with the tenant.
        Inspectable(Make("Card", tenant.transform, tenant.transform.position));
        manager.locataire = tenant.transform;
        // The up point and the standing tenant are both one unit above the lying tenant. The
        // standing one stays hidden until the game shows it.
        manager.locataireUpPos = Make("TenantUpPoint", null, new Vector3(-8, 1, 4)).transform;
        manager.standingLocataire = Make("StandingTenant", null, new Vector3(-8, 1, 4));
        manager.standingLocataire.SetActive(false);

        GameObject uiObject = Make("UIManager");
        uiObject.AddComponent<AudioSource>();
        UIManager ui = uiObject.AddComponent<UIManager>();
        ui.goodEndingClip = new AudioClip { name = "GoodEnding" };
        ui.badEndingClip = new AudioClip { name = "BadEnding" };
        ui.crosshair = Make("Crosshair");
        ui.crosshair.AddComponent<Text>().text = "+";
        ui.inspectUI = Make("InspectPanel");
        ui.descriptionText = Make("Description", ui.inspectUI.transform).AddComponent<TextMeshProUGUI>();
        ui.inspectUI.SetActive(false);
        ui.questionUI = Make("QuestionPanel");
        ui.questionText = Make("Question", ui.questionUI.transform).AddComponent<TextMeshProUGUI>();
        ui.playerAnswerText = Make("PlayerAnswer", ui.questionUI.transform).AddComponent<Text>();
        ui.answersAndJoker = Make("AnswersAndJoker", ui.questionUI.transform);
        for (int i = 0; i < 4; i++)
        {
            GameObject answer = Make("Answer" + i, ui.answersAndJoker.transform);
            answer.AddComponent<Answerbutton>();
            // Each lambda captures its own copy of the index. Capturing i directly would leave all
            // four buttons reporting 4, the value i holds when the loop ends.
            int slot = i;
            answer.AddComponent<Button>().onClick.AddListener(() => ui.PlayerAnswered(slot));
            // Texts are added in slot order, so answersTexts[i] is the label of Answer i, which
            // reports slot i.
            ui.answersTexts.Add(Make("Text", answer.transform).AddComponent<TextMeshProUGUI>());
        }
        ui.jokerUIPrefab = jokerButtonPrefab;
        ui.questionUI.SetActive(false);
        ui.goodAnswerResponse = "Right, that's it.";
        ui.badAnswerResponse = "No! That's not it at all.";
        ui.jokerResponse = "Fine, keep your secrets.";
        ui.goodEndingText = "GOOD ENDING: the tenant believes you live here.";
        ui.badEndingText = "BAD ENDING: the tenant calls the police.";
        GameObject endingPanel = Make("EndingPanel");
        ui.endingText = Make("EndingText", endingPanel.transform).AddComponent<TextMeshProUGUI>();
        // The restart and quit buttons get their listeners before the panel is hidden. The panel
        // shows again only when the ending timeline activates it.
        Make("Restart", endingPanel.transform).AddComponent<Button>().onClick.AddListener(ui.RestartScene);
        Make("Quit", endingPanel.transform).AddComponent<Button>().onClick.AddListener(ui.LeaveGame);
        endingPanel.SetActive(false);

        // Each timeline stores its event holders, which start inactive. Playing a timeline
        // activates them, and that runs the TimelineEvents Awake for the given phase.
        PlayableDirector intro = Timeline("IntroTimeline", Events("Intro", CinemachinePhase.intro, controls));
        manager.tlpt = Timeline("PhaseTwoTimeline", Events("PhaseTwoBeginning", CinemachinePhase.phaseTwoBeginning, controls), Events("PhaseTwo", CinemachinePhase.phaseTwo, controls));
        manager.timelinePhaseTwo = manager.tlpt.gameObject;
        manager.timelineEnding = Timeline("EndingTimeline", Events("End", CinemachinePhase.end, controls), endingPanel);
        // Only the intro is played while the scene is being built. The phase two and ending
        // timelines are handed to the GameManager unplayed.
        intro.Play();
    }

    static AudioSource Music(string name)
    {
        AudioSource music = Make(name).AddComponent<AudioSource>();
        music.clip = new AudioClip { name = name };
        return music;
    }

    // A private [SerializeField] field, set as the inspector sets it.
    static void Serialized(object target, string field, object value)
    {
        // Only a non-public instance field declared on the target's own type is found. A wrong
        // name makes GetField return null, and SetValue then throws.
        target.GetType().GetField(field, BindingFlags.Instance | BindingFlags.NonPublic).SetValue(target, value);
    }

    static GameObject Events(string name, CinemachinePhase phase, PlayerControls controls)
    {
        GameObject holder = Make(name);
        TimelineEvents events = holder.AddComponent<TimelineEvents>();
        events.phase = phase;
        events.pControl = controls;
        holder.SetActive(false);
        return holder;
    }

    static PlayableDirector Timeline(string name, params GameObject[] bound)
    {
        PlayableDirector director = Make(name).AddComponent<PlayableDirector>();
        director.bindings.AddRange(bound);
        return director;
    }
}
