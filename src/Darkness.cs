/*
 * Rises from below the camera and kills any cell it touches, speeding up while the lead is more
 * than 45 units away and slowing back toward its starting speed otherwise. Other objects it hits
 * are destroyed after two seconds. Once gameOver is set, it shows the final canvas, fades its
 * texts in over 35 seconds and then quits the application.
 */
using UnityEngine.UI;
using UnityEngine;

public class Darkness : MonoBehaviour {

    private const float step = 0.02f;
    private const float thresholdDistance = 45.0f;
    private const float speedIncrement = 0.02f;

    public float speed = 0.007f;
    private float originalSpeed;
    public static bool gameOver;
    public GameObject FinalCanvas;
    public Text [] FinalFadeIn;
    private float runningTime;
    private const float fadeDuration = 35.0f;
    /// <summary>
    /// Shared time scale also read by Agent and CameraFollow.
    /// </summary>
    public static float globalGameSpeedMultiplier = 25.0f;
    void fatalProgressionOfDoom()
    {
        // Moves only while below the camera's height.
        if (this.transform.position.y < Camera.main.transform.position.y)
        {
            if (Agent.organism != null && Agent.organism.Count > 0 && Vector3.Distance(this.transform.position, Agent.organism[0].transform.position) > thresholdDistance)
            {
                speed += speedIncrement;
            }
            else if (speed > originalSpeed)
            {
                speed -= speedIncrement;
            }
            // At the starting speed 0.007 and multiplier 25 it rises 0.175 units per second.
            this.transform.position += Vector3.up * speed * globalGameSpeedMultiplier * Time.deltaTime;
            this.transform.position = new Vector3(Camera.main.transform.position.x, this.transform.position.y, this.transform.position.z);
        }
    }
    void Start()
    {
        originalSpeed = speed;
        FinalCanvas = GameObject.Find("FinalCanvas");
        FinalFadeIn = FinalCanvas.GetComponentsInChildren<Text>();
        FinalCanvas.SetActive(false);
        runningTime = 0.0f;
    }
    // Update is called once per frame
    void Update () {
        // Sticky: stays true once every cell has died or TheEnd sets it.
        gameOver = gameOver || Agent.organism.Count == 0;
        fatalProgressionOfDoom();
        if (gameOver)
        {
            // Keeps the darkness in view during the ending by snapping it up to 12 units below the
            // camera whenever it drops more than 13 below.
            if (this.transform.position.y < Camera.main.transform.position.y - 13.0f)
            {
                this.transform.position = new Vector3(Camera.main.transform.position.x, Camera.main.transform.position.y - 12.0f, this.transform.position.z);
            }
            if (!FinalCanvas.activeSelf)
            {
                FinalCanvas.SetActive(true);
                
            }
            if (runningTime < fadeDuration)
            {
                runningTime += Time.deltaTime;
                foreach (Text fcText in FinalFadeIn)
                {
                    // Alpha climbs linearly with runningTime, reaching 1 at 35 seconds.
                    fcText.material.color = new Color(fcText.material.color.r, 
                        fcText.material.color.g, 
                        fcText.material.color.b,
                        Mathf.Clamp01(runningTime / fadeDuration));
                }
            }
            else
            {
                Debug.Log("GameOver");
                Application.Quit();
            }
        }
	}

    void OnTriggerEnter2D(Collider2D coll)
    {
        Agent agent = coll.gameObject.GetComponent<Agent>();
        if (agent != null)
        {
            agent.Die(false);
        } else
        {
            Destroy(coll.gameObject, 2.0f);
        }

    }
    void OnCollisionEnter2D(Collision2D coll){
        Destroy(coll.collider.gameObject, 2.0f);
    }


}
