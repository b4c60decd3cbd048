/*
 * Runs the game's screens and round lifecycle. The first StartNewGame call plays a tutorial that
 * IncStep advances; later calls reset GenerateV3's state, clear old blocks and respawn the player.
 * Lose stops generation and hides the player. It then saves the best score to PlayerPrefs, reports
 * it to the Google Play Games leaderboard and shows the lose screen. Panels are shown and hidden
 * by setting doinvis or undoinvis on their Invisibility components, and Appodeal banners and
 * interstitials appear around these transitions.
 */
using UnityEngine;
using UnityEngine.UI;
using GooglePlayGames;
using AppodealAds.Unity.Api;
using AppodealAds.Unity.Common;


public class GameProcess : MonoBehaviour
{
    public GameObject player;

    public GameObject[] invismain;

    public GameObject[] invislose;

    public GameObject[] invisstart;

    public GameObject[] clouds;

    public GameObject[] learnsteps;

    public GameObject learn;

    public GameObject incbutton;

    public Text scoretext;

    public Text best;

    public Button soundbutton;

    public int score;

    public Sprite soundon;

    public Sprite soundoff;

    public float invisspeed;

    /// <summary>
    /// Counts losses since the last interstitial.
    /// </summary>
    public int adv;

    public bool sound = true;

    /// <summary>
    /// Not stored in PlayerPrefs, so the tutorial runs on the first StartNewGame of every session.
    /// </summary>
    public bool isendlearn;

    public bool startlearn;

    /// <summary>
    /// Index of the next tutorial step to fade in.
    /// </summary>
    public int learnstep;

    string leaderboard = PlayGamesIds.leaderboard_top_scores;

    void Start()
    {
        // PlayerPrefs.GetInt returns 0 for a missing key, so LoadGame shows 0 even before the key
        // is created.
        LoadGame();
        if(! PlayerPrefs.HasKey("Best"))
        {
            PlayerPrefs.SetInt("Best",0);
        }
        // Activate makes Google Play Games the Social implementation. The sign-in result is
        // ignored; later code checks Social.localUser.authenticated instead.
        PlayGamesPlatform.Activate();
        Social.localUser.Authenticate((bool success) => { });
        string appKey = "YOUR_APPODEAL_APP_KEY";
        Appodeal.disableLocationPermissionCheck();
        Appodeal.initialize(appKey, Appodeal.INTERSTITIAL | Appodeal.BANNER);
    }

    /// <summary>
    /// The score text is refreshed every physics step, not only when score changes.
    /// </summary>
    void FixedUpdate()
    {
        scoretext.text = score.ToString();
    }

    public void LoadGame()
    {
        best.text = "Best score: " + PlayerPrefs.GetInt("Best").ToString();

    }

    /// <summary>
    /// Fades out the previous step and fades in the current one, then advances. StartNewGame's call
    /// shows step 0, and the button's calls show steps 1 to 5. The call with learnstep 6 fades step
    /// 5 out and starts the real game, so learnsteps needs at least six entries.
    /// </summary>
    public void IncStep()
    {
        Debug.Log(learnstep);
        if (learnstep == 6)
        {
            incbutton.SetActive(false);
            learnsteps[learnstep - 1].GetComponent<Invisibility>().doinvis = true;
            // isendlearn is already true here, so this runs the reset branch rather than
            // restarting the tutorial.
            StartNewGame();

            // Undoes the 1000-unit lift applied when the tutorial started, so both offsets must
            // stay equal.
            for (int i = 0; i < clouds.Length; i++)
            {
                clouds[i].transform.position = new Vector3(clouds[i].transform.position.x, clouds[i].transform.position.y - 1000, clouds[i].transform.position.z);
            }
            for (int i = 0; i < learnsteps.Length; i++)
            {
                learnsteps[i].SetActive(false);
            }
            learn.SetActive(false);
        }
        else
        {
            if (learnstep != 0)
            {
                learnsteps[learnstep - 1].GetComponent<Invisibility>().doinvis = true;
            }
            learnsteps[learnstep].GetComponent<Invisibility>().undoinvis = true;
        }

        learnstep++;
    }

    public void StartNewGame()
    {
        // The first call of a session shows the tutorial instead of starting play.
        if (!isendlearn)
        {
            Debug.Log("Xuec");
            startlearn = true;
            isendlearn = true;
            Appodeal.hide(Appodeal.BANNER);
            for (int i = 0; i < invismain.Length; i++)
            {
                invismain[i].GetComponent<Invisibility>().doinvis = true;
                invismain[i].GetComponent<Invisibility>().undoinvis = false;
            }
            learn.SetActive(true);
            for (int i = 0; i < clouds.Length; i++)
            {
                clouds[i].transform.position = new Vector3(clouds[i].transform.position.x, clouds[i].transform.position.y + 1000, clouds[i].transform.position.z);
            }

            IncStep();
            incbutton.SetActive(true);
        }
        else
        {
            // Input stays off until the cube touches the first Timer trigger.
            player.GetComponent<CubeMove>().isstartmove = false;
            Appodeal.hide(Appodeal.BANNER);
            score = 0;
            Camera.main.GetComponent<GenerateV3>().iswork = true;
            Camera.main.GetComponent<GenerateV3>().frames = Camera.main.GetComponent<GenerateV3>().framestime;
            Camera.main.GetComponent<GenerateV3>().generatenewblock = true;
            Camera.main.GetComponent<GenerateV3>().coordinates = new int[0];
            Camera.main.GetComponent<GenerateV3>().lastblock = new int[3];
            Camera.main.GetComponent<GenerateV3>().startblocks = 0;
            Camera.main.GetComponent<GenerateV3>().ingame = true;
            Camera.main.GetComponent<GenerateV3>().turnid = 0;
            Camera.main.GetComponent<GenerateV3>().numberofblock = 0;
            Camera.main.GetComponent<GenerateV3>().number = 0;
            // Lose deactivated the player, and GameObject.Find only returns active objects, so
            // activation must come before the lookups by name.
            player.SetActive(true);
            GameObject.Find("Player").GetComponent<Rigidbody>().velocity = new Vector3(0, 0, 0);
            for (int i = 0; i < invismain.Length; i++)
            {
                invismain[i].GetComponent<Invisibility>().doinvis = true;
                invismain[i].GetComponent<Invisibility>().undoinvis = false;
            }
            for (int i = 0; i < invisstart.Length; i++)
            {
                invisstart[i].SetActive(true);
            }
            for (int i = 0; i < invisstart.Length; i++)
            {
                invisstart[i].GetComponent<Invisibility>().undoinvis = true;
                invisstart[i].GetComponent<Invisibility>().doinvis = false;
            }
            // Blocks from the previous round are found by tag and removed.
            GameObject[] blocks = GameObject.FindGameObjectsWithTag("Block");
            for (int i = 0; i < blocks.Length; i++)
            {
                Destroy(blocks[i], 0);
            }
            GameObject.Find("Player").transform.position = new Vector3(0, 6, -1);
        }
        
    }

    public void Lose()
    {       
        Appodeal.show(Appodeal.BANNER_BOTTOM);
        adv += 1;
        // An interstitial shows on every sixth loss: adv runs 1 to 6, shows at 6 and resets to 0.
        if (adv > 5)
        {
            Appodeal.show(Appodeal.INTERSTITIAL);
            adv = 0;
        }
        Camera.main.GetComponent<GenerateV3>().i = 0;
        Camera.main.GetComponent<GenerateV3>().iswork = false;
        Camera.main.GetComponent<GenerateV3>().ingame = false;
        player.GetComponent<CubeMove>().letsmove = false;
        player.transform.rotation = Quaternion.Euler(0, 0, 0);
        player.SetActive(false);
        // The stored best only rises, and Save writes it out at once.
        if (score > PlayerPrefs.GetInt("Best"))
        {
            PlayerPrefs.SetInt("Best",score);
            PlayerPrefs.Save();
        }
        best.text = "Best score: " + PlayerPrefs.GetInt("Best").ToString();

        // The score is reported only when signed in, and the result callback is ignored.
        if (Social.localUser.authenticated == true)
            {
                
                Social.ReportScore(score, leaderboard, (bool success) =>
                {

                });
            }

        for (int i = 0; i < invislose.Length; i++)
        {
            invislose[i].SetActive(true);
        }
        for (int i = 0; i < invislose.Length; i++)
        {
            invislose[i].GetComponent<Invisibility>().undoinvis = true;
            invislose[i].GetComponent<Invisibility>().doinvis = false;
        }
        // Taps stay ignored until a Timer trigger sets canmove again.
        player.GetComponent<CubeMove>().canmove = false;
    }

    /// <summary>
    /// Fades the main menu back in and fades the lose and start panels out.
    /// </summary>
    public void GoHome()
    {
        for (int i = 0; i < invismain.Length; i++)
        {
            invismain[i].SetActive(true);
        }
        for (int i = 0; i < invismain.Length; i++)
        {
            invismain[i].GetComponent<Invisibility>().undoinvis = true;
            invismain[i].GetComponent<Invisibility>().doinvis = false;
        }
        
        for (int i = 0; i < invislose.Length; i++)
        {
            invislose[i].GetComponent<Invisibility>().doinvis = true;
            invislose[i].GetComponent<Invisibility>().undoinvis = false;
        }
        for (int i = 0; i < invisstart.Length; i++)
        {
            invisstart[i].GetComponent<Invisibility>().doinvis = true;
            invisstart[i].GetComponent<Invisibility>().undoinvis = false;
        }
    }

    /// <summary>
    /// Opens the game's store review page.
    /// </summary>
    public void Rate()
    {
        Application.OpenURL("https://play.google.com/store/ereview?docId=com.norvitor.skyblocks");
    }

    /// <summary>
    /// Does nothing when the player is not signed in.
    /// </summary>
    public void Leaderboard()
    {
        if (Social.localUser.authenticated == true)
        {
            PlayGamesPlatform.Instance.ShowLeaderboardUI(leaderboard);
        }
    }

    /// <summary>
    /// Requests an interstitial on every toggle, then flips sound and swaps the button sprite to
    /// match.
    /// </summary>
    public void ChangeSound()
    {
        Appodeal.show(Appodeal.INTERSTITIAL);
        if (sound)
        {
            sound = false;
            soundbutton.image.sprite = soundoff;
        }
        else
        {
            sound = true;
            soundbutton.image.sprite = soundon;
        }

    }
}
