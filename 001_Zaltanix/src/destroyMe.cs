using UnityEngine;

/// <summary>
/// Removes its own GameObject once deathtimer seconds of scaled game time have passed since the
/// first Update.
/// </summary>
public class destroyMe : MonoBehaviour {

    private float timer;
    public float deathtimer = 10f; 

    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        // Uses scaled time, so the countdown pauses while Time.timeScale is 0.
        timer += Time.deltaTime;

        // A deathtimer of zero or below destroys the object on its first Update.
        if (timer >= deathtimer) {
            Destroy(gameObject);
        }

    }
}
