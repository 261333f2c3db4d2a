/*
 * Each frame the camera eases toward the lead cell's x and y while keeping its starting z; the
 * easing rate scales with Darkness.globalGameSpeedMultiplier.
 */
using UnityEngine;

public class CameraFollow : MonoBehaviour {
    private float originalZOffset;
    const float motionSmoothness = 0.01f;

       void Start()
       {
        originalZOffset = transform.position.z;
       }
       void Update()
       {
        if(Agent.organism.Count > 0)
           this.transform.position = Vector3.Lerp(this.transform.position, new Vector3(Agent.organism[0].transform.position.x, Agent.organism[0].transform.position.y, originalZOffset), Time.deltaTime * motionSmoothness * Darkness.globalGameSpeedMultiplier);
       }
}
