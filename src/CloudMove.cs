/*
 * Scrolls a cloud along local -z at GenerateV3.cloudspeed times a per-cloud factor, wrapping it to
 * z = 21 once it passes -16.
 */
using UnityEngine;

public class CloudMove : MonoBehaviour
{
    public float multiplier;
    // Start is called before the first frame update
    void Start()
    {
        // Integer Range excludes 14, so the factor runs from 0.3 to 1.3.
        multiplier = Random.Range(3, 14) / 10f;
    }

    void FixedUpdate()
    {
        transform.localPosition = new Vector3(transform.localPosition.x, transform.localPosition.y, transform.localPosition.z - (Camera.main.GetComponent<GenerateV3>().cloudspeed * Time.fixedDeltaTime) * multiplier);

        if (transform.localPosition.z < -16)
        {
            transform.localPosition = new Vector3(transform.localPosition.x, transform.localPosition.y, 21);
        }
    }
}
