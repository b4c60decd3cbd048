using UnityEngine;

/// <summary>
/// Fades a panel's CanvasGroup: doinvis fades it out and then deactivates it, undoinvis fades it in.
/// When both are set, as when a step is passed before it has faded in, fading out goes first.
/// </summary>
public class Invisibility : MonoBehaviour
{
    public bool doinvis;

    public bool undoinvis;

    void FixedUpdate()
    {
        CanvasGroup group = GetComponent<CanvasGroup>();
        float step = Camera.main.GetComponent<GameProcess>().invisspeed * Time.fixedDeltaTime;
        if (doinvis)
        {
            group.alpha -= step;
            if (group.alpha <= 0)
            {
                group.alpha = 0;
                doinvis = false;
                gameObject.SetActive(false);
            }
        }
        else if (undoinvis)
        {
            group.alpha += step;
            if (group.alpha >= 1)
            {
                group.alpha = 1;
                undoinvis = false;
            }
        }
    }
}
