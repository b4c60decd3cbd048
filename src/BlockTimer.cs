using UnityEngine;

public class BlockTimer : MonoBehaviour
{
    public int id;

    public int blockid;


    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        
    }

    /// <summary>
    /// Looks the block up by the name "Block" + id, so each block's name must carry its id.
    /// </summary>
    public void StartTimer()
    {
        GameObject.Find("Block" +id).GetComponent<Block>().iswork = true;

    }
}
