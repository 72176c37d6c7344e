/*
 * Shakes the camera by jittering its z rotation every frame while a quake is on, then eases the
 * tilt back to zero. Start registers this component as ResourceManager.camAnimation and remembers
 * the previous one, which OnDestroy restores. earthQuake and TNTQuake start a timed quake only
 * when none is running, and EndQuake cancels the pending wait to reset at once.
 */
using UnityEngine;
using System.Collections;

public class cameraAnimation : MonoBehaviour {
	private bool quakeOn= false;
    private Transform camTransform;
    private cameraAnimation originalReference;

    void Awake() {
        camTransform = this.transform;
    }

    void Start () {
        UpdateMainCamera();
    }

    void OnDestroy()
    {
        ResourceManager.camAnimation = originalReference;
    }

    void Update()
    {
        if (quakeOn)
        {
            // localEulerAngles.z runs from 0 to 360, so a tilt of -10 to -15 degrees reads 350 to
            // 345; near either edge the random per-frame step is pushed back toward level.
            if (camTransform.localEulerAngles.z > 345 && camTransform.localEulerAngles.z < 350)
            {
                camTransform.Rotate(new Vector3(0f, 0f, Random.Range(1f, 2f)));
            }
            else if (camTransform.localEulerAngles.z > 15 && camTransform.localEulerAngles.z < 20)
            {
                camTransform.Rotate(new Vector3(0f, 0f, Random.Range(-2f, -1f)));
            }
            else
            {
                camTransform.Rotate(new Vector3(0f, 0f, Random.Range(-2f, 2f)));
            }
        }
    }

    private void UpdateMainCamera() {
        originalReference = ResourceManager.camAnimation;
		ResourceManager.camAnimation = this;
	}

    public void earthQuake(float duration)
    {
        if (!quakeOn)
        {
            quakeOn = true;
            StartCoroutine(endQuake(duration));
        }
    }

	public void EndQuake()
	{
		StopAllCoroutines();
		StartCoroutine(endQuake(0f));
	}

	public void TNTQuake(float duration, float aTime){
		if (!quakeOn) {
			quakeOn = true;
			StartCoroutine(endQuake(duration,aTime));
		}
	}

    /// <summary>
    /// Waits secTillEnd, clears quakeOn, then eases z to 0 over aTime seconds (about 12 frames at
    /// 60 fps for the default 0.2) and finally snaps the world rotation to identity.
    /// </summary>
    IEnumerator endQuake(float secTillEnd, float aTime = .2f)
    {
        Vector3 v = new Vector3(0f, 0f, 0f);
        yield return new WaitForSeconds(secTillEnd);
        quakeOn = false;
        yield return new WaitForEndOfFrame();
        float zLerp = camTransform.localEulerAngles.z;
        float t = 0;

        while (t < 1)
        {
            v.z = Mathf.LerpAngle(zLerp, 0, t);
            camTransform.localEulerAngles = v;
            yield return new WaitForEndOfFrame();
            t += Time.deltaTime / aTime;
        }
        camTransform.rotation = Quaternion.identity;
    }
}
