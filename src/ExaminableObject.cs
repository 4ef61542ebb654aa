/*
 * Holds one CheckableObject and a random index into its listOfPossibilities, which is the answer
 * shown on inspection and handed to the question pool. Spawn points receive their object through
 * RegisterAnObject, while components flagged isLocataire pick their index at Start and add
 * themselves to the pool.
 */
using UnityEngine;
using static CheckableObject;

public class ExaminableObject : MonoBehaviour
{
    public bool isLocataire;

    public CheckableObject spawnedObject;
    private int rightAnswerIdx;

    // Start is called before the first frame update
    void Start()
    {
        if (isLocataire)
        {
            SelectAnInfo();
            GameManager.Singleton.AddPossibleQuestion(this);


        }
    }

    // Update is called once per frame
    void Update()
    {

    }

    public void RegisterAnObject(CheckableObject objectToAdd)
    {
        spawnedObject = objectToAdd;
        SelectAnInfo();
        SpawnObject();
    }

    public void SelectAnInfo()
    {
        // Random.Range with int bounds excludes the upper bound, so a list of 4 entries gives an
        // index from 0 to 3.
        rightAnswerIdx = Random.Range(0, spawnedObject.listOfPossibilities.Count);
    }

    private void SpawnObject()
    {
        Instantiate(spawnedObject.objectPrefab, transform.position, spawnedObject.objectPrefab.transform.rotation, this.transform);
    }

    //Public Methods
    public int GetRightAnswerIdx()
    {
        return rightAnswerIdx;
    }

    public CheckableObject GetSpawnedObject() 
    { 
        return spawnedObject; 
    }
}
