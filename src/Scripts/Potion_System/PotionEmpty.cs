/*
 * Launches an empty potion from a fixed point when enabled, spinning it with a random torque and
 * easing its scale toward targetScale until its first hit. A trigger named "Quad_Floor" plays the
 * break sound and ends all later trigger handling; other colliders play a throttled hit sound.
 */
using UnityEngine;
using System.Collections;

public class PotionEmpty : MonoBehaviour {

    // assets
    public AudioClip GlassHitSound;
    public AudioClip GlassBreakSound;

    public float xForce;
    public float yForce;
    public float zForce;

    public float AudioThresholdValue = 0.001f;

    public float targetScale;
    public float shrinkSpeed;
    private Vector3 randomRotation;

    private bool hasBroken;
    private bool hasHit;

    private string colliderName;

    private Rigidbody potionRigidBody;

    private bool AudioBreakThreshold;

    void Awake()
    {
        // get rigid body
        potionRigidBody = transform.GetComponent<Rigidbody>();
    }

    void Start () {
        randomRotation = new Vector3(
            Random.Range(-100f, 100f),
            Random.Range(-100f, 100f),
            Random.Range(-100f, 100f)
            );
    }
	
	void Update () {
        if (!hasHit) {
            potionRigidBody.AddTorque(randomRotation);
            // Lerping each frame by Time.deltaTime * shrinkSpeed closes a share of the remaining
            // gap, so the scale approaches targetScale without overshooting while that factor
            // stays below 1.
            transform.localScale = Vector3.Lerp(transform.localScale, new Vector3(targetScale, targetScale, targetScale), Time.deltaTime * shrinkSpeed);            
        }
    }

    void OnEnable() {
        // Awake has already cached potionRigidBody, so re-enabling the object relaunches it from
        // the same point with the same force.
        transform.position = new Vector3(2.31f, -1.53f, -5.51f);
        potionRigidBody.isKinematic = false;        
        potionRigidBody.AddForce(new Vector3(xForce, yForce, zForce));
    }

    void OnTriggerEnter(Collider colider)
    {
        if (!hasBroken) {            
            // first check against environment            
            if (colider.name == "Quad_Floor") {
                hasBroken = true;
                ResourceManager.AudioManager.audioPlay(GlassBreakSound, 1);
                return;
            }

            // if glass
            if (colliderName != colider.name && !AudioBreakThreshold) {
                colliderName = colider.name;
                hasHit = true;
                ResourceManager.AudioManager.audioPlay(GlassHitSound, 1);

                AudioBreakThreshold = true;
                // Clears the throttle after AudioThresholdValue seconds, 0.001 by default.
                StartCoroutine(DelayResetAudio());
            }
        }
    }

    private IEnumerator DelayResetAudio()
    {
        yield return new WaitForSeconds(AudioThresholdValue);
        AudioBreakThreshold = false;
    }    
}
