using UnityEngine;

// The click marker's ripple: it grows out from where it was put over a short while, then goes.
public class Ripple : MonoBehaviour {
    private const float duration = 0.5f;
    private const float growthRate = 2.0f;

    void Start()
    {
        Destroy(gameObject, duration);
    }
    void Update()
    {
        // By its destruction at 0.5 s, the scale has grown by 1.
        transform.localScale += Vector3.one * growthRate * Time.deltaTime;
    }
}
