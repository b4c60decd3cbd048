/*
 * While GenerateV3.iswork is set, copies the Player object's position onto this object every
 * physics step, giving a rigid follow.
 */
using UnityEngine;

public class CameraMove1 : MonoBehaviour
{
    // Start is called before the first frame update
    void Start()
    {
        
    }

    void FixedUpdate()
    {
        if (Camera.main.GetComponent<GenerateV3>().iswork)
        {
            transform.position = new Vector3(GameObject.Find("Player").transform.position.x, GameObject.Find("Player").transform.position.y, GameObject.Find("Player").transform.position.z);
        }
    }
}
