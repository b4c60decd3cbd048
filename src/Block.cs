/*
 * Drives one platform. Each physics step it copies its id and blockid into its Delete, Trigger
 * and, for blockid 5, Teleporting children. During a game it counts frames down once iswork is
 * set, then drops the block at GenerateV3.speed until it is destroyed below y = -20.
 */
using UnityEngine;

public class Block : MonoBehaviour
{
    public bool iswork;
    public int frames;
    public int blockid = 1;
    public bool isfall;
    public bool lastblock;
    public int id;

    void Start()
    {

    }

    void FixedUpdate()
    {
        transform.Find("Delete").GetComponent<Delete>().id = id;
        transform.Find("Delete").GetComponent<Delete>().blockid = blockid;
        transform.Find("Trigger").GetComponent<BlockTimer>().id = id;
        transform.Find("Trigger").GetComponent<BlockTimer>().blockid = blockid;
        transform.Find("Trigger").GetComponent<BlockTimer>().id = id;
        if (blockid == 5) 
        { 
            transform.Find("Teleporting").GetComponent<Teleport>().id = id; 
        }

        if (Camera.main.GetComponent<GenerateV3>().ingame)
        {
            if (iswork && (frames > 0))
            {
                frames--;
            }
            // Reaching zero switches the block to falling. Delete.FallLastBlock zeroes frames, so
            // the fall starts on the next step.
            if ((frames <= 0) && iswork)
            {
                isfall = true;
                iswork = false;
            }
            if (isfall)
            {
                transform.position = new Vector3(transform.position.x, transform.position.y - Camera.main.GetComponent<GenerateV3>().speed * Time.fixedDeltaTime, transform.position.z);
                if (transform.position.y <= -20)
                {
                    Destroy(gameObject,0);
                }
            }
        }
    }
}
