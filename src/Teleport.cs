using UnityEngine;

/// <summary>
/// Sits on a teleport block's child "Teleporting"; Block sets its id.
/// </summary>
public class Teleport : MonoBehaviour
{
    public int id;

    /// <summary>
    /// Puts the Player one unit above the centre of the next block and ends the roll in progress.
    /// </summary>
    public void TeleportInNextBlockS()
    {
        GameObject player = GameObject.Find("Player");
        Vector3 next = GameObject.Find("Block" + (id + 1)).transform.position;
        player.transform.position = new Vector3(next.x, next.y + 1, next.z);
        player.GetComponent<CubeMove>().letsmove = false;
    }
}
