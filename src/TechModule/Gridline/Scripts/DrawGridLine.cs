/*
 * Tracks a train on an 8 by 6 grid and draws its path. CanMoveTrain turns a direction button into
 * a one-cell step and rejects steps off the grid or onto visited cells with a negative sound.
 * Accepted steps go through MoveTrain, which marks the cell, repositions the train in steps of lR
 * and uD, and draws a short line segment for the move. Reset clears the visited cells, returns to
 * the start cell and destroys the drawn lines. AlreadySolved replays gridManager.rightPath through
 * CanMoveTrain and then locks further moves.
 */
using UnityEngine;

public class DrawGridLine : MonoBehaviour
{
    static Vector2 startPos = Vector2.zero;
    public Vector2 pos = startPos;
    public GridManager gridManager;
    const int Height = 6;
    const int Width = 8;

    LineRenderer line;
    public GameObject train;
    public Material material;
    int currLines;
    public float lR;
    public float uD;
    public int sortOrder;
    private bool solved;


    int[] gridCells = new int[Width * Height];
    /// <summary>
    /// Visited flags in row-major order, indexed through GetIndex.
    /// </summary>
    bool[] occupied = new bool[Width * Height];

    void Start()
    {
        occupied[GetIndex(pos)] = true;
        if (!solved) UpdateTrainPosition();
    }

    private bool IsBlocked(Vector2 pos)
    {
        // Bounds are checked first so GetIndex is never used off the grid.
        if (pos.x < 0 || pos.x >= Width || pos.y < 0 || pos.y >= Height)
        {
            return true;
        }
        return occupied[GetIndex(pos)];
    }

    public bool CanMoveTrain(TicketBoothButton.TicButton button)
    {
        if (solved)
            return false;

        Vector2 direction = Vector2.zero;

        // A button other than the four directions leaves direction zero, so moveTo equals pos,
        // which is always occupied and reported as blocked.
        switch (button)
        {
            case TicketBoothButton.TicButton.Up:
                direction = Vector2.up;
                break;
            case TicketBoothButton.TicButton.Right:
                direction = Vector2.right;
                break;
            case TicketBoothButton.TicButton.Down:
                direction = Vector2.down;
                break;
            case TicketBoothButton.TicButton.Left:
                direction = Vector2.left;
                break;
        }

        Vector2 moveTo = pos + direction;

        if (IsBlocked(moveTo))
        {
            Singleton<AudioManager>.Instance.TriggerEvent("gen_negative", this.gameObject);
            return false;
        }
        MoveTrain(moveTo);
        return true;
    }

    public void MoveTrain(Vector2 newPos)
    {
        int i = GetIndex(newPos);
        occupied[i] = true;
        pos = newPos;

        Vector3 prevPos = train.transform.position;
        UpdateTrainPosition();

        if (line == null) createLine();

        line.sortingOrder = sortOrder;
        Vector3 dir = (train.transform.position - prevPos).normalized;

        // Both ends extend by half the 0.15 width, 0.075, so consecutive segments overlap at
        // corners.
        line.SetPosition(0, prevPos + dir * -0.15f * 0.5f);
        line.SetPosition(1, train.transform.position + dir * 0.15f * 0.5f);
        // Clearing line makes the next move create a new GameObject, so each move keeps its own
        // segment.
        line = null;
        currLines++;
    }

    private void UpdateTrainPosition()
    {
        train.transform.localPosition = new Vector3(pos.x * lR, pos.y * uD, 0);
    }

    private void createLine()
    {
        var obj = new GameObject("Line" + currLines);
        line = obj.AddComponent<LineRenderer>();
        line.sortingOrder = sortOrder;
        line.material = material;
        line.tag = "Line";
        line.SetVertexCount(2);
        line.SetWidth(0.15f, 0.15f);
        line.useWorldSpace = true;
        line.transform.SetParent(this.transform);
    }

    private static int GetIndex(Vector2 Coord)
    {
        // Row-major: cell (3,2) maps to 2*8+3 = 19.
        return (int)(Coord.y * Width + Coord.x);
    }

    public void Reset()
    {
        for (int i = 0; i < occupied.Length; i++)
        {
            occupied[i] = false;
        }
        pos = startPos;
        occupied[GetIndex(pos)] = true;
        UpdateTrainPosition();
        line = null;
        currLines = 0;
        // The tag search covers the whole scene, so any other active object tagged Line is
        // destroyed too.
        GameObject[] gameObjects = GameObject.FindGameObjectsWithTag("Line");
        foreach (var go in gameObjects)
        {
            Destroy(go);
        }
    }

    public void AlreadySolved(bool thisIsLive)
    {
        //Don't check solution when still drawing
        if (gridManager.butCount > 0) return;

        // This runs before solved is set, because CanMoveTrain refuses every move once solved is
        // true.
        for (int i = 0; i < gridManager.rightPath.Length; i++)
        {
            CanMoveTrain(gridManager.rightPath[i]);
        }

        solved = true;

        gridManager.SetToSolved(thisIsLive);
    }
}
