/*
 * Swings a beam around z toward a random target, shrinking its y scale on the way out and
 * restoring it on the way back. Update moves it each frame and calls resetLght for a new swing
 * once it passes zero again.
 */
using UnityEngine;

public class LightBeamController : MonoBehaviour {

    public float targetAngle;
    public float targetScale;
    public float angularSpeed;
    bool isMovingBack;
    float scaleFactor;

	// Use this for initialization
	void Start () {
        resetLght();
	}

    void resetLght()
    {
        do
        {
            targetAngle = Random.Range(-30f, 30f);
        }
        while (targetAngle >= -3f && targetAngle <= 3f);
        targetScale = Random.Range(0.75f, 0.95f);
        angularSpeed = Random.Range(0.03f, 0.08f);

        if (targetAngle<0)
        {
            // Farther targets swing faster, e.g. -15 adds 0.02; the sign then points the motion
            // toward the target.
            angularSpeed += (targetAngle / -30f)*0.04f;
            angularSpeed = -angularSpeed;
        }
        else
        {
            angularSpeed += (targetAngle / 30f)*0.04f;
        }

        float time = targetAngle / angularSpeed;
        // time is the frame count of the outward swing, so y shrinks by 1 - targetScale in total.
        scaleFactor = (1 - targetScale) / time;

        isMovingBack = false;
    }
	
	// Update is called once per frame
	void Update () {
        Vector3 eulers = transform.localEulerAngles;
        // localEulerAngles reports 0 to 360, so angles are shifted to ±180 to compare with signed
        // targets.
        if (eulers.z > 180)
        {
            eulers.z -= 360;
        }
        else if (eulers.z < -180)
        {
            eulers.z += 360;
        }

        if (!isMovingBack)
        {
            if ((angularSpeed<0 && eulers.z <= targetAngle) || (angularSpeed > 0 && eulers.z >= targetAngle))
            {
                angularSpeed *= -1;
                scaleFactor *= -1;
                isMovingBack = true;
            }
        }
        else 
        {
            if ((angularSpeed > 0 && eulers.z >=0) || (angularSpeed < 0 && eulers.z <= 0))
            {
                resetLght();
            }
        }
        eulers.z += angularSpeed;

        Vector3 scale = transform.localScale;
        scale.y -= scaleFactor;

        transform.localEulerAngles = eulers;
        transform.localScale = scale;
	}
}
