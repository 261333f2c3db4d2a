/*
 * Tints itself from the shared palette and passes a cell's trigger enter and exit on to that cell,
 * which applies Friction and DeathProbability.
 */
using UnityEngine;

public class Obstacle : MonoBehaviour {

   
    public float Friction;
    public float DeathProbability;
    public float Size;
    public static Color32[] obstaclesColors = { new Color32(89, 92, 97, 255) , new Color32(23, 74, 110, 255) , new Color32(161, 192, 162, 255) , new Color32(121, 125, 47, 255) , new Color32(173, 146, 42, 255) , new Color32(189, 59, 29, 255) };
    /// <summary>
    /// Index into obstaclesColors and into Agent's colour counts; it must be set to a valid index
    /// before Start runs.
    /// </summary>
    public int ObstacleColor = -1;
    // Use this for initialization
    void Start () {
        Renderer rdr = GetComponent<Renderer>();
        rdr.material.SetColor("_Color", obstaclesColors[ObstacleColor]);
    }
    void OnTriggerEnter2D(Collider2D coll)
    {
         Agent agent = coll.GetComponent<Agent>();
        if (agent != null)
        {
            agent.collideWithObstacle(this);            
        }
    }
    void OnTriggerExit2D(Collider2D coll)
    {
         Agent agent = coll.GetComponent<Agent>();
        if (agent != null)
        {
            agent.unCollideWithObstacle(this);
        }
    }
}
