using UnityEngine;

public class Delete : MonoBehaviour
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
    /// Zeroing frames drops that block on its next step, but only if its timer was already started.
    /// </summary>
    public void FallLastBlock()
    {
        GameObject.Find("Block"+id).GetComponent<Block>().frames = 0;
    }
}
