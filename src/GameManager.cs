/*
 * Runs the two-phase round. At Start it scatters the spawnable objects onto room spawn points and
 * registers each one as a question source, then counts phase one down, ringing alarm clips as the
 * time left falls below each threshold. When time runs out it switches to phase two: it freezes
 * the player, plays a timeline and moves locataire toward locataireUpPos. Questions are then drawn
 * at random and removed until the pool or numberOfQuestion runs out, and currentPoints compared
 * with pointsToWin picks the ending. Other scripts reach it through the static Singleton.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Playables;

public class GameManager : MonoBehaviour
{
    public static GameManager Singleton { get; private set; }

    [System.Serializable]
    public class SpawnPoints
    {
        public string roomName;
        public List<Transform> spawnPoints;
    }

    [Header("Phase 1")]
    public float minBeforeNextPhase = 3f;
    public float secBeforeNextPhase;
    public float secBeforeFirstAlarmRing = 10f;
    public float secSecondAlarmRingTime = 10f;
    private int numberOfJoker;

    public Transform locataire;
    public GameObject standingLocataire;
    public Transform locataireUpPos;

    public GameObject timelinePhaseTwo;
    public PlayableDirector tlpt;
    public PlayableDirector timelineEnding;

    public AudioSource phaseOneMusic;
    public AudioSource phaseTwoMusic;
    private AudioSource alarmAudiosource;
    public AudioClip alarmSoundShort;
    public AudioClip alarmSoundLong;

    [Header("Phase 2")]
    public int numberOfQuestion = 10;
    public float pointsToWin = 70f;
    private float currentPoints = 50f;
    List<ExaminableObject> availableExaminableInScene = new List<ExaminableObject>();

    private bool isInPhaseTwo;

    private bool alarmShortHaveRing;
    private bool alarmLongHaveRing;
    private float timeBeforeNextPhaseInSecond;
    private int nbOfPossibleSpawns;

    private PlayerControls associatePlayerControls;

    [SerializeField]
    private List<CheckableObject> spawnableObjects;

    [SerializeField]
    private List<SpawnPoints> spawnSpots;

    // Debug
    public bool quit;

    private void Awake()
    {
        // The first instance to wake claims Singleton; any later one destroys its own GameObject
        // and returns, so Singleton keeps pointing at the first.
        if(Singleton == null)
        {
            Singleton = this;
        }
        else
        { 
            Destroy(gameObject);
            return;
        }
    }

    // Start is called before the first frame update
    void Start()
    {
        // Needs an object tagged "Player" that carries a PlayerControls component, or this throws.
        associatePlayerControls = GameObject.FindGameObjectWithTag("Player").GetComponent<PlayerControls>();
        // Each pass either places or drops one object, or drops one spawn point, so the loop ends
        // once every spawnable object has been placed or dropped.
        while (spawnableObjects.Count > 0)
        {
            SendObjectToSpawn();
        }
        alarmAudiosource = GetComponent<AudioSource>();

        StartTimer();
    }

    // Update is called once per frame
    void Update()
    {
        if (!isInPhaseTwo)
        {
            if (timeBeforeNextPhaseInSecond > 0)
            {
                timeBeforeNextPhaseInSecond -= Time.deltaTime;
            }
            else
            {
                // StartPhaseTwo sets isInPhaseTwo, so this branch and its short alarm run on only
                // one frame.
                StartPhaseTwo();
                alarmAudiosource.PlayOneShot(alarmSoundShort);
            }

            // Each alarm rings once because of its flag; with both thresholds at the default 10,
            // both clips start on the first frame the countdown reaches 10 seconds or less.
            if(!alarmLongHaveRing && timeBeforeNextPhaseInSecond <= secSecondAlarmRingTime)
            {
                alarmAudiosource.PlayOneShot(alarmSoundLong);
                alarmLongHaveRing = true;
            }

            if(!alarmShortHaveRing && timeBeforeNextPhaseInSecond <= secBeforeFirstAlarmRing)
            {
                alarmAudiosource.PlayOneShot(alarmSoundShort);
                alarmShortHaveRing = true;
            }
        }
        else if (isInPhaseTwo && locataire.position != locataireUpPos.position)
        {
            // A step of Time.deltaTime moves at one unit per second and turns at 100 degrees per
            // second; the branch stops once the positions match exactly.
            locataire.position = Vector3.MoveTowards(locataire.position, locataireUpPos.position, Time.deltaTime);
            locataire.rotation = Quaternion.RotateTowards(locataire.rotation, locataireUpPos.rotation, Time.deltaTime * 100);
        }

        
        //Debug
        if (quit)
        {
            QuitGame();
        }
    }

    private void SendObjectToSpawn()
    {
        // The range yields 0 to 100, so 5 of the 101 values (0 to 4) remove a spawn point instead
        // of placing an object.
        int proc = Random.Range(0, 101);
        
        //SpawnObject
        if (proc > 4 && spawnableObjects.Count > 0)
        {
            int objectSel = Random.Range(0, spawnableObjects.Count);
            // spawnSpots is indexed by the SpawnZone integer value, so its entries must follow the
            // enum order: table at 0, underFurniture at 1, and so on.
            int spawnSel = Random.Range(0, spawnSpots[(int)spawnableObjects[objectSel].objectSpawnZone].spawnPoints.Count);

            // An object whose room has no spawn point left is dropped.
            if (spawnSpots[(int)spawnableObjects[objectSel].objectSpawnZone].spawnPoints.Count == 0)
            {
                spawnableObjects.RemoveAt(objectSel);
                return;
            }

            // The chosen spawn point transform must carry an ExaminableObject component.
            ExaminableObject dataBase = spawnSpots[(int)spawnableObjects[objectSel].objectSpawnZone].spawnPoints[spawnSel].GetComponent<ExaminableObject>();
            
            dataBase.RegisterAnObject(spawnableObjects[objectSel]);

            // Possible Question
            availableExaminableInScene.Add(dataBase);

            // The point is removed before the object because this line reads
            // spawnableObjects[objectSel] to find the zone; removing the object first would make
            // it look up another entry.
            spawnSpots[(int)spawnableObjects[objectSel].objectSpawnZone].spawnPoints.RemoveAt(spawnSel);
            spawnableObjects.RemoveAt(objectSel);
        }
        //Don't spawn
        else if (proc < 5)
        {
            // Only the first three spawnSpots entries can lose a point here, and an empty one loses
            // none.
            int objectSel = Random.Range(0, 3);
            if (spawnSpots[objectSel].spawnPoints.Count > 0)
            {
                spawnSpots[objectSel].spawnPoints.RemoveAt(Random.Range(0, spawnSpots[objectSel].spawnPoints.Count));
            }
        }
    }

    public void StartTimer()
    {
        // For example, 3 minutes plus a secBeforeNextPhase of 15 gives 195 seconds.
        timeBeforeNextPhaseInSecond = (minBeforeNextPhase * 60) + secBeforeNextPhase;
    }

    private void AlarmRing()
    {
        alarmAudiosource.Play();
    }

    public void StopAlarm()
    {
        alarmAudiosource.Stop();
    }

    public void StartPhaseTwo()
    {
        isInPhaseTwo = true;
        // DisableAllPlayerMoves also sends back any object being inspected and frees the cursor.
        associatePlayerControls.DisableAllPlayerMoves();
        phaseOneMusic.Stop();
        tlpt.Play();
        locataire.gameObject.SetActive(false);
        standingLocataire.SetActive(true);
    }

    public void LaunchPhaseTwoQuestions()
    {
        // The current joker count is passed to the question UI.
        UIManager.Singleton.ShowQuestionUI(numberOfJoker);
        ShootNewQuestion();
        phaseTwoMusic.Play();
    }

    public void ShootNewQuestion()
    {
        // Each question uses up one pool entry and one of numberOfQuestion, so an object is never
        // asked about twice.
        if (availableExaminableInScene.Count > 0 && numberOfQuestion > 0)
        {
            int quest = Random.Range(0, availableExaminableInScene.Count);
            UIManager.Singleton.SetupAQuestion(availableExaminableInScene[quest]);
            availableExaminableInScene.RemoveAt(quest);
            numberOfQuestion--;

        }
        else
        {
            // The ending is chosen when the pool is empty or numberOfQuestion reaches 0; starting
            // at 50 against the default 70, the player needs a net gain of 20 points.
            if (currentPoints >= pointsToWin)
            {
                UIManager.Singleton.TriggerGoodEnding();
            }
            else
            {
                UIManager.Singleton.TriggerBadEnding();
            }
            // The ending timeline plays after either ending is triggered.
            timelineEnding.Play();
        }
    }

    public bool GetIsInPhaseTwo()
    {
        return isInPhaseTwo;
    }

    public void AddPoints(float pointToAdd)
    {
        currentPoints += pointToAdd;
    }
    
    public void RemovePoints(float pointToRemove)
    {
        currentPoints -= pointToRemove;
    }

    public float GetCurrentPoints() 
    {
        return currentPoints;
    }

    public void AddAJoker()
    {
        numberOfJoker++;
    }

    public void RemoveJoker()
    {
        numberOfJoker--;
    }

    public void QuitGame()
    {
        Application.Quit();
    }

    public void AddPossibleQuestion(ExaminableObject toAdd)
    {
        // ExaminableObject components flagged isLocataire enter the pool here rather than through
        // spawning.
        availableExaminableInScene.Add(toAdd);
    }
}
