/*
 * Offsets each listed object vertically from its starting position in proportion to a ratio passed
 * in by the caller.
 */
using UnityEngine;

public class ParralaxController : MonoBehaviour {

    public GameObject[] ParralaxObjects;
    public float[] moveRangeList;
    public float RangeMultuplier;
    Vector3[] initialPos;
    int totalObjects;

    void Start()
    {
        totalObjects = ParralaxObjects.Length;
        initialPos = new Vector3[totalObjects];
        for (int i = 0; i < totalObjects; i++)
        {
            initialPos[i] = ParralaxObjects[i].transform.localPosition; 
        }
    }

    public void UpdatePosition(float ratio)
    {
        for (int i = 0; i < totalObjects; i++)
        {
            Vector3 objectPos = initialPos[i];
            // Offsets are from the initial position, not cumulative. For example, range 2,
            // multiplier 3 and ratio 0.5 give y + 3.
            objectPos.y += moveRangeList[i] * RangeMultuplier * ratio;

            ParralaxObjects[i].transform.localPosition = objectPos;
        }
    }
}
