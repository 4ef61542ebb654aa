using System.Collections.Generic;
using UnityEngine;

[CreateAssetMenu(menuName = "Object")]
public class CheckableObject : ScriptableObject
{
    public string objectName;
    public List<string> listOfPossibilities;
    public GameObject objectPrefab;

    public SpawnZone objectSpawnZone;

    public string objectQuestion;
    public string answerSentence;

    public TextAsset csvFile;

    /// <summary>
    /// Appends one entry per non-empty line, LF or CRLF ended, and never clears the list first, so
    /// running it twice adds every line twice.
    /// </summary>
    public void ImportCSV() {
        if (csvFile != null) {
            var strings = csvFile.text.Split(new[] { '\r', '\n' }, System.StringSplitOptions.RemoveEmptyEntries);
            Debug.Log("g");
            foreach (string item in strings) {
                listOfPossibilities.Add(item);
            }
        }
        else {
            Debug.LogError("NO CSV TO IMPORT");
        }
    }

    public float pointsGive = 10f;
    public float pointRemove = 10f;

    /// <summary>
    /// Each value's integer is used by GameManager as an index into spawnSpots, so this order must
    /// match that list's order.
    /// </summary>
    public enum SpawnZone
    {
        table,
        underFurniture,
        fridge,
        fridgeIn,
        microWave,
        freezer,
        kitchenCupboard,
        livingRoomCupboard,
        bathroomCupboard,
        groundKitchen,
        groundLivingRoom,
        groundBathroom,
        joker
    }
}
