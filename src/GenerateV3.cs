using UnityEngine;

/// <summary>
/// Lays the path: four opening blocks in direction 1, then one block for every tap, with special
/// tiles, gaps after jump and teleport blocks, traps beside the path and a shortening fall countdown.
/// Directions are CubeMove's: 1 = -z, 2 = +x, 3 = +z, 4 = -x.
/// </summary>
public class GenerateV3 : MonoBehaviour
{
    public GameObject[] blocks;

    public GameObject trap;

    public bool iswork;

    public bool ingame;

    public bool generatenewblock;

    public int frames;

    public int framestime;

    public float speed;

    public float cloudspeed;

    public int[] coordinates = new int[0];

    public int[] lastblock = new int[3];

    public int lastblockid = 1;

    public int startblocks;

    public int turnid;

    public int numberofblock;

    public int number;

    public int i;

    void FixedUpdate()
    {
        if (iswork && generatenewblock)
        {
            while (startblocks < 4)
            {
                turnid = 1;
                LayBlock(1, 1);
                startblocks++;
            }
            NewBlock();
            generatenewblock = false;
        }
    }

    void NewBlock()
    {
        int blockid = 1;
        if (lastblockid == 1 && Random.Range(0, 4) == 0)
        {
            blockid = Random.Range(2, 7);
        }
        int step = 1;
        if (lastblockid == 2) { step = 2; }
        if (lastblockid == 5) { step = 3; }
        if (step == 1)
        {
            // A turn, never back, is tried about one time in three; a heading that leads onto a used
            // cell is passed over for the next, and when all three are used the heading stays.
            int[] headings = { turnid, turnid % 4 + 1, (turnid + 2) % 4 + 1 };
            int first = Random.Range(0, 3) == 0 ? Random.Range(1, 3) : 0;
            for (i = 0; i < 3; i++)
            {
                int heading = headings[(first + i) % 3];
                if (!IsUsed(lastblock[0] + DirX(heading), lastblock[2] + DirZ(heading)))
                {
                    turnid = heading;
                    break;
                }
            }
        }
        // A jump or teleport block is laid only where the block after it, two or three tiles
        // beyond it, finds a free cell.
        int reach = blockid == 2 ? 3 : blockid == 5 ? 4 : 0;
        if (reach > 0 && IsUsed(lastblock[0] + DirX(turnid) * reach, lastblock[2] + DirZ(turnid) * reach))
        {
            blockid = 1;
        }
        LayBlock(blockid, step);

        if (Random.Range(0, 5) == 0)
        {
            int side = Random.Range(0, 2) == 0 ? turnid % 4 + 1 : (turnid + 2) % 4 + 1;
            int x = lastblock[0] + DirX(side);
            int z = lastblock[2] + DirZ(side);
            if (!IsUsed(x, z))
            {
                GameObject newtrap = Instantiate(trap, new Vector3(x, 0, z), Quaternion.Euler(0, 0, 0));
                newtrap.name = "Trap";
                AddCoordinates(x, 0, z);
            }
        }
    }

    void LayBlock(int blockid, int step)
    {
        int x = lastblock[0] + DirX(turnid) * step;
        int z = lastblock[2] + DirZ(turnid) * step;
        GameObject block = Instantiate(blocks[blockid - 1], new Vector3(x, 0, z), Quaternion.Euler(0, 0, 0));
        block.name = "Block" + numberofblock;
        block.GetComponent<Block>().id = numberofblock;
        block.GetComponent<Block>().blockid = blockid;
        block.GetComponent<Block>().frames = frames;
        numberofblock++;
        AddCoordinates(x, 0, z);
        lastblock = new int[] { x, 0, z };
        lastblockid = blockid;

        number++;
        if (number >= 10)
        {
            number = 0;
            if (frames > 1)
            {
                frames--;
            }
        }
    }

    void AddCoordinates(int x, int y, int z)
    {
        System.Array.Resize(ref coordinates, coordinates.Length + 3);
        coordinates[coordinates.Length - 3] = x;
        coordinates[coordinates.Length - 2] = y;
        coordinates[coordinates.Length - 1] = z;
    }

    bool IsUsed(int x, int z)
    {
        for (int n = 0; n < coordinates.Length; n += 3)
        {
            if (coordinates[n] == x && coordinates[n + 2] == z)
            {
                return true;
            }
        }
        return false;
    }

    int DirX(int direction)
    {
        if (direction == 2) { return 1; }
        if (direction == 4) { return -1; }
        return 0;
    }

    int DirZ(int direction)
    {
        if (direction == 3) { return 1; }
        if (direction == 1) { return -1; }
        return 0;
    }
}
