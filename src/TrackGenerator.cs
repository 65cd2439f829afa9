/*
 * Builds an endless track of straight rows joined by 90-degree corners. directions holds one more
 * entry than rowsToSpawn, starting at forward, each a random left or right turn from the one
 * before. Each Row takes pooled straight tiles and a corner tile and places them end to end from
 * currentPos. Awake prepares directions, creates maxRowLength pooled straights and lays the first
 * rows. CornerPassed moves the direction window forward, returns the oldest row's tiles to the
 * pools once GameManager's corner count exceeds 1, and lays one new row.
 */
using UnityEngine;
using System.Collections.Generic;

public class TrackGenerator : MonoBehaviour {
    
    [Header("Settings")]
    private int rowsToSpawn = 3;
    public float tileSize = 10.5f;
    public int minRowLength;
    public int maxRowLength;
    [Header("Track tiles")]
    public GameObject[] straight;
    public GameObject leftCorner;

    private List<Row> rows = new List<Row>();
    private List<GameObject> straightPool;
    private List<GameObject> cornerPool = new List<GameObject>();
    /// <summary>
    /// Index 0 is the direction of the row the car is on.
    /// </summary>
    private List<Vector3> directions;
    private Vector3 currentPos;

    public Vector3 GetDirections(int index)
    {
        return directions[index];
    }

    void Awake()
    {
        if (straight == null)
        {
            Debug.Log("Straight tiles array is not populated (in TrackGenerator)");
        }

        if (leftCorner == null)
        {
            Debug.Log("LeftCorner track tile is not assigned to TrackGenerator");
        }

        PrepareDirections();
        CacheStraightTiles();

        InitializeTrack();
    }

    private void PrepareDirections()
    {
        // Three rows need four directions, because each row uses its own direction and the next
        // one.
        int directionsCount = rowsToSpawn + 1;
        directions = new List<Vector3>(directionsCount);
        directions.Add(Vector3.forward);
        for (int i = 1; i < directionsCount; i++)
        {
            directions.Add(GetNextDirection(directions[i - 1]));
        }
    }

    private Vector3 GetNextDirection(Vector3 lastDirection)
    {
        // The integer Random.Range excludes its max, so it gives 0 or 1, mapped to -1 or +1, which
        // is a 90-degree turn either way.
        float result = Random.Range(0, 2) * 2 - 1;
        return Quaternion.AngleAxis(90 * result, Vector3.up) * lastDirection;
    }

    private void UpdateDirections()
    {
        // Dropping the first entry and appending a turn from the last keeps the count at four.
        directions.RemoveAt(0);
        directions.Add(GetNextDirection(directions[directions.Count - 1]));
    }

    private void CacheStraightTiles()
    {
        cornerPool = new List<GameObject>();
        straightPool = new List<GameObject>(maxRowLength);
        for (int i = 0; i < maxRowLength; i++)
        {
            GameObject instance = Instantiate(straight[Random.Range(0, straight.Length)]);
            instance.SetActive(false);
            straightPool.Add(instance);
        }
    }

    private void InitializeTrack()
    {
        currentPos = directions[0] * -tileSize; //we need to start from one step in the opposite direction to allow proper track generation
        for (int i = 0; i < rowsToSpawn; i++)
        {
            GenerateNextRow(directions[i], directions[i + 1]);
        }
    }

    private void DeleteLastRow()
    {
        // rows[0] is the oldest row.
        rows[0].BackToPool(ref straightPool, ref cornerPool);
        rows[0] = null;
        rows.RemoveAt(0); // delete last row
    }
    
    private void GenerateNextRow(Vector3 currDirection, Vector3 nextDirection)
    {
        // For two perpendicular unit directions the cross product y is +1 or -1; a negative value
        // means a left turn. It is 0 only if both directions match, in which case no corner is
        // taken.
        float angle = Vector3.Cross(currDirection, nextDirection).y;
        // This sign also picks the corner tile's mirroring in PlaceRow.
        bool left = (Mathf.Sign(angle) < 0);
        Row newRow = new Row();
        newRow.currDir = currDirection;
        newRow.nextDir = nextDirection;
        // get corner
        if (angle != 0)
        {
            if (cornerPool.Count >= 1)
            {
                newRow.cornerPart = cornerPool[0];
                cornerPool.RemoveAt(0);
            }
            else
            {
                GameObject instance = Instantiate(leftCorner);
                instance.SetActive(false);
                newRow.cornerPart = instance;
            }
        }
        //now place effect tiles
        int rowLength = Random.Range(minRowLength, maxRowLength);
        if (rowLength <= straightPool.Count)
        {
            newRow.activeParts = new List<GameObject>(rowLength);
            for (int i = 0; i < rowLength; i++)
            {
                newRow.activeParts.Add(straightPool[i]);
            }
            straightPool.RemoveRange(0, rowLength);
        }
        else
        {
            // A short pool is emptied into the row and the rest are created new; they join the
            // pool when the row is returned.
            newRow.activeParts = new List<GameObject>(straightPool);
            int number = rowLength - straightPool.Count;
            straightPool.Clear();
            for (int i = 0; i < number; i++)
            {
                GameObject instance = Instantiate(straight[Random.Range(0, straight.Length)]);
                instance.SetActive(false);
                newRow.activeParts.Add(instance);
            }
        }
        // PlaceRow returns the corner position, where the next row starts.
        currentPos = newRow.PlaceRow(currentPos, tileSize, left);
        rows.Add(newRow);
    }

    #region Public methods

    //assigned to corner trigger
    public void CornerPassed()
    {
        GameManager.instance.CornerPassed();
        if (GameManager.instance.GetCorners > 1) DeleteLastRow();
        UpdateDirections();

        // The new row runs between the last two directions in the window.
        GenerateNextRow(directions[directions.Count - 2], directions[directions.Count - 1]);
    }
	
    public Vector3 GetRowStartPosition(int index)
    {
        // This needs the row to have a corner, which GenerateNextRow assigns whenever the two
        // directions differ.
        return rows[index].cornerPart.transform.position;
    }

    #endregion
}

class Row
{
    public Vector3 currDir;
    public Vector3 nextDir;
    public List<GameObject> activeParts;
    public GameObject cornerPart;

    /// <summary>
    /// Tiles go back deactivated. cornerPart is cleared so the corner is pooled only once.
    /// </summary>
    public void BackToPool(ref List<GameObject> pool, ref List<GameObject> cornerPool)
    {
        for (int i = 0; i < activeParts.Count; i++)
        {
            activeParts[i].SetActive(false);
            pool.Add(activeParts[i]);
        }
        activeParts.Clear();
        if (cornerPart != null)
        {
            cornerPart.SetActive(false);
            cornerPool.Add(cornerPart);
            cornerPart = null;
        }
    }

    //size is a track tile size (dimention)
    public Vector3 PlaceRow(Vector3 currPos, float size, bool left)
    {
        Quaternion rotation = Quaternion.LookRotation(currDir, Vector3.up);

        //setting effect tiles
        for (int i = 0; i < activeParts.Count; i++)
        {
            // Position is advanced before each tile. For example, starting at (0,0,-10.5) going
            // forward with size 10.5 and three tiles puts them at z 0, 10.5 and 21, and the corner
            // at 31.5.
            currPos += currDir * size;
            activeParts[i].transform.position = currPos;
            activeParts[i].transform.rotation = rotation;
            activeParts[i].SetActive(true);
        }

        currPos += currDir * size;
        if (cornerPart != null)
        {
            // The prefab is a left corner; an x scale of -1 mirrors it into a right corner.
            cornerPart.transform.localScale = new Vector3(left ? 1 : -1, cornerPart.transform.localScale.y, cornerPart.transform.localScale.z);
            cornerPart.transform.position = currPos;
            cornerPart.transform.rotation = Quaternion.LookRotation(currDir, Vector3.up);
            cornerPart.SetActive(true);
        }

        return currPos;
    }
}
