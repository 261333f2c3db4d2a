/*
 * Each instance is one cell of a shared organism kept in the static list organism, and the first
 * entry leads. Each frame the lead moves along the static direction, and the other cells are
 * pushed toward it by physics forces. A click or key press on the lead either buds an offspring or
 * steers the lead toward the click. Obstacles call collideWithObstacle and unCollideWithObstacle,
 * which change drag and speed, and organismColors counts living cells per palette index. When
 * lifetime runs out, Die removes the cell, leaves a soul effect and fades the body.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class Agent : MonoBehaviour {

    private const float defaultGrowthRate = 0.001f;
    private const float minLifespan = 15.0f;
    private const float maxLifespan = 55.0f;
    private const float initialSize = 0.01f;
    private const float defaultAngularDrag = 2.0f;
    private const float defaultSpeed = 0.02f;
    private const float goldenAngle = 2.3999631f; 
    public float lifetime;
    public float size;
    /// <summary>
    /// Shared by every cell, and index 0 is the lead; CameraFollow and Darkness read it too.
    /// </summary>
    public static List<Agent> organism;
    private float globalSpeedFactor = defaultSpeed;
    private Rigidbody2D rgdbdy;
    public Color currentObstacleColor = Color.blue;
    public Color colour
    {
        get
        {
            return rdr.material.GetColor("_Color");
        }
        set
        {
            rdr.material.color = value; 
        }
    }
    int defaultColour = 0;
    /// <summary>
    /// Number of living cells per Obstacle.obstaclesColors index; an obstacle can only kill a cell
    /// when its own colour's count is zero.
    /// </summary>
    private static int[] organismColors;
    private int colourIndex = 0;
    public static Vector3 direction = Vector3.up;
    public static float growthRate = 0.0001f;
    bool inObstacle = false;
    Renderer rdr;
    private static int phylotaxyIndex = 0;
    static int latestColorSelected = 0;
    public static bool inTutorial = true;
    bool dead = false;

    public void Die(bool aViolentDeath = false)
    {
        if (!dead)
        {
            // The next cell becomes organism[0] once this one is removed, so it is made kinematic
            // to be driven by transform like the lead instead of by forces.
            if (organism.Count > 1 && organism[0] == this)
            {
                organism[1].rgdbdy.isKinematic = true;
            }
            if (organism.Count > 0)
            {
                organism.Remove(this);
            }
            lifetime = 0;
            rgdbdy.isKinematic = true;
            rgdbdy.simulated = false;
            Collider2D coll = this.GetComponent<Collider2D>();
            coll.isTrigger = true;

            colour = Color.black;
            organismColors[colourIndex]--;
            rdr.sortingLayerName = "Dead";
            GameObject soul = new GameObject();
            if (aViolentDeath)
            {
                soul = Instantiate(Resources.Load("soulBreak")) as GameObject;
            }
            else
            {
                soul = Instantiate(Resources.Load("soul")) as GameObject;
            }
            soul.transform.position = this.transform.position;
            soul.transform.localScale = this.transform.localScale; 
            soul.transform.eulerAngles = Vector3.up;
            Destroy(this.gameObject, 10);
            Destroy(soul.gameObject, 50);
            dead = true;
        }
        else
        {
            // Update calls Die every frame after death, so this branch fades the body toward
            // transparent black until the delayed Destroy removes it.
            colour = Color32.Lerp(colour, new Color32(0, 0, 0, 0), Time.deltaTime * 0.7f);
        }
    }
    private Agent Reproduce(int selectedColour)
    {
        size *= 0.666f;
        GameObject agentObject = Instantiate(Resources.Load("Agent")) as GameObject;
        agentObject.name = "Offspring of " + this.name;
        Agent child = agentObject.GetComponent<Agent>();
        phylotaxyIndex++;
        // Phyllotaxis placement: the n-th child sits at angle n times the golden angle, scaled by
        // the parent's shrunk size; for n = 1 and size 0.3, the size becomes 0.1998 and the offset
        // is about (-0.147, 0.135).
        agentObject.transform.position = this.transform.position + new Vector3(Mathf.Cos(goldenAngle * phylotaxyIndex), Mathf.Sin(goldenAngle * phylotaxyIndex)) * size;

        // Set before the child's Start runs on its first frame, so the Start increment counts the
        // child under the lead's colour.
        child.colourIndex = organism[0].colourIndex;
        return child;
    }
    private void Live()
    {
        ////Grow  
        size += growthRate * Darkness.globalGameSpeedMultiplier * Time.deltaTime;

        gameObject.transform.localScale = new Vector3(size, size, 1);

        if (inObstacle)
        {
            // PingPong makes the tint swing between the cell's palette colour and the obstacle
            // colour on a 0.85 second cycle.
            colour = Color.Lerp(Obstacle.obstaclesColors[colourIndex], currentObstacleColor, Mathf.PingPong(Time.timeSinceLevelLoad, 0.85f));
        }
        else
        {
            // The lerp restarts from the palette colour every frame, so this gives only a faint
            // gray tint.
            colour = Color.Lerp(Obstacle.obstaclesColors[colourIndex], Color.gray, Time.deltaTime / 275);
        }
        ////Move  
        if (organism[0] == this)
        {
            float averageSize = 0;
            foreach (Agent agent in organism)
            {
                averageSize += agent.size;
            }
            averageSize = averageSize / organism.Count;
            // The stored direction becomes this frame's step: average size 0.3, speed factor 0.02,
            // multiplier 25 gives 0.15 units per second.
            direction = direction.normalized * (averageSize * globalSpeedFactor) * Darkness.globalGameSpeedMultiplier * Time.deltaTime;
            this.transform.position += direction;
            // LookRotation around Vector3.forward turns the lead in the 2D plane to face its
            // travel direction.
            this.transform.rotation = Quaternion.Slerp(this.transform.rotation, Quaternion.LookRotation(Vector3.forward, direction), Time.deltaTime * 1.2f);
        }
        else
        {
            var towardsLead = new Vector2(organism[0].transform.position.x, organism[0].transform.position.y) - new Vector2(this.transform.position.x, this.transform.position.y);
            rgdbdy.AddForce(towardsLead.normalized * 2);
        }
    }

    // Use this for initialization  
    void Start()
    {
        rgdbdy = GetComponent<Rigidbody2D>();
        rdr = GetComponent<Renderer>();
        lifetime = Random.Range(minLifespan, maxLifespan);

        // The first cell ever spawned becomes the lead and sets up the shared colour counts.
        if (organism == null)//first ever
        {
            organism = new List<Agent>();
            colourIndex = defaultColour;
            rgdbdy.isKinematic = true;
            organismColors = new int[Obstacle.obstaclesColors.Length];  
            organismColors[defaultColour] = 1;
            size = 0.3f;
            lifetime = maxLifespan;
            globalSpeedFactor = defaultSpeed;
            if (inTutorial)
            {
                StartCoroutine(tutorial());
            }
        }
        else
        {
            growthRate = defaultGrowthRate;
            rgdbdy.isKinematic = false;
            // colourIndex was already copied from the lead by Reproduce.
            organismColors[colourIndex]++;
            lifetime = Random.Range(minLifespan, maxLifespan);
        }
        organism.Add(this);
        transform.localScale = Vector3.one * initialSize;
        rgdbdy.angularDrag = defaultAngularDrag;
        colour = Obstacle.obstaclesColors[colourIndex];
        currentObstacleColor = colour;
    }

    // Update is called once per frame  
    void Update()
    {
        lifetime -= Time.deltaTime;

        if (lifetime > 0 && !dead)
        {
            Live();
        }
        else
        {
            Die(false);
        }
        //Reproduce
        bool wantsToReproduce = (Input.anyKeyDown || Input.GetMouseButtonDown(0)) && lifetime > 0 && organism[0] == this;
        // Defaults to true so neither action runs unless wantsToReproduce held.
        bool clickingOnAgent = true;
        if (wantsToReproduce)
        {
            Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);
            // Moves along the ray by the camera's negated z to get the click point in the game
            // plane.
            Vector3 ClickWorldPosition = ray.origin + ray.direction * -Camera.main.gameObject.transform.position.z;
            // A zero-length raycast returns the collider under the click point, if any.
            RaycastHit2D hit = Physics2D.Raycast(ClickWorldPosition, Vector2.zero);
            clickingOnAgent = hit.collider != null && hit.collider.tag == "Agent";
        }
        // Budding is blocked while the lead is inside an obstacle, but the click still steers
        // below.
        if (wantsToReproduce && !inObstacle && !clickingOnAgent)
        {
            Reproduce(latestColorSelected);
        }
        if (wantsToReproduce && !clickingOnAgent)
        {
            clickMarker();
        }

    }
    void clickMarker()
    {
        Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);
        Vector3 ClickWorldPosition = ray.origin + ray.direction * -Camera.main.gameObject.transform.position.z;
        direction = (ClickWorldPosition - organism[0].transform.position).normalized;
        GameObject clickMarkerObject = Instantiate(Resources.Load("UI/ClickMarkerCanvas")) as GameObject;
        Ripple ripple = clickMarkerObject.GetComponent<Ripple>();
        clickMarkerObject.transform.position = ClickWorldPosition;
    }
    /// <summary>
    /// Called by Obstacle when a cell enters its trigger. A cell dies only when no living cell
    /// shares the obstacle's colour and the random roll falls under DeathProbability; otherwise it
    /// takes on friction and the obstacle tint.
    /// </summary>
    public void collideWithObstacle(Obstacle obstacle)
    {
        bool organismHasObstacleColour = organismColors[obstacle.ObstacleColor] > 0;
        if (!organismHasObstacleColour && Random.value < obstacle.DeathProbability)
        {
            Die(true);
        }
        else
        {
            rgdbdy.drag = obstacle.Friction;
            rgdbdy.angularDrag = defaultAngularDrag + obstacle.Friction;
            currentObstacleColor = Obstacle.obstaclesColors[obstacle.ObstacleColor];
            inObstacle = true;
            if (organism[0] == this)//decrease global speed factor if I'm in an obstacle
            {
                // Friction scales the lead's speed down linearly: Friction 2 gives 0.02 - 0.008 =
                // 0.012, and Friction 5 stops it.
                globalSpeedFactor = defaultSpeed - (obstacle.Friction * defaultSpeed / 5);
            }
        }
    }

    public void unCollideWithObstacle(Obstacle obstacle)
    {
        rgdbdy.angularDrag = defaultAngularDrag;
        rgdbdy.drag = 0;
        inObstacle = false;
        if (organism[0] == this)
        {
            globalSpeedFactor = defaultSpeed;
        }
        // On leaving, the same probability instead makes the cell adopt the obstacle's colour,
        // moving one count between palette indices.
        if (Random.value < obstacle.DeathProbability)
        {
            organismColors[colourIndex]--;
            colourIndex = obstacle.ObstacleColor;
            organismColors[colourIndex]++;
        }

    }

    /// <summary>
    /// Keeps the first cell alive at size 0.3, waits for two key presses with growth turned on
    /// after the first, then waits until only this cell remains and no key is down before giving it
    /// a 40 second lifetime.
    /// </summary>
    IEnumerator tutorial(){
        float timer = 0;
        lifetime = float.MaxValue;
        size = 0.3f;
        bool getOut = false;
       while(!getOut){
            getOut = Input.anyKeyDown && (timer += Time.deltaTime) < 10f;
            yield return null;
        }
        growthRate = defaultGrowthRate;
        getOut = false;
        while (!getOut)
        {
            getOut = Input.anyKeyDown;
            yield return null;
        }
        while (organism.Count > 1 || Input.anyKeyDown)
        {
            yield return null;
        }
        lifetime = 40;
    }
}
