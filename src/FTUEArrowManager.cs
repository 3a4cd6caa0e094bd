/*
 * Shows a tutorial arrow at a fixed local spot for the chosen direction, mirrors and rotates it to
 * point that way, then repeatedly slides it outward and snaps it back. ActivateArrow sets origin,
 * endPoint, scale and rotation, then turns animation on. Update then eases the arrow toward
 * endPoint each frame and jumps it back to origin once it is within 5 units, so the motion keeps
 * looping.
 */
using UnityEngine;

public class FTUEArrowManager : MonoBehaviour
{
    public enum DIRECTION
    {
        NONE,
        LEFT,
        RIGHT,
        UP,
        DOWN,
        RIGHT_UP,
        RIGHT_DOWN,
        LEFT_UP,
        LEFT_DOWN
    }

    /// <summary>
    /// Travel length from origin; diagonal directions move 0.75 of it on each axis, so 100 gives 75
    /// and 75, about 106 along the diagonal.
    /// </summary>
    public float Distance = 100;
    /// <summary>
    /// Fraction of the remaining gap closed each Update; with 0.08 and a gap of 100, the gap drops
    /// to 5 after about 36 frames.
    /// </summary>
    public float SpeedQuotient = 0.08f;

    private Vector3 endPoint;
    private Vector3 origin;
    private bool isAnimating;
    

    private void Awake()
    {
        // Both start at the placed position, so before any activation the arrow has nowhere to
        // move.
        origin = endPoint = this.transform.localPosition;
        isAnimating = false;
    }

    private void Update()
    {
        if (!isAnimating) return;

        this.transform.localPosition = Vector3.Lerp(this.transform.localPosition, endPoint, SpeedQuotient);
        // The 5-unit threshold is needed because Lerp by a fixed fraction only approaches endPoint
        // and never reaches it.
        if (Vector3.Distance(this.transform.localPosition, endPoint) <= 5)
            this.transform.localPosition = origin; 
       
    }

    public void ActivateArrow(DIRECTION dir)
    {
        Vector3 scale = Vector3.one;
        Vector3 angles = Vector3.zero;

        // LEFT uses no flip and no rotation, so the other cases mirror and rotate that pose to
        // point elsewhere.
        switch(dir)
        {
            case DIRECTION.LEFT:
                origin = endPoint = new Vector3(-220, 0, 0);
                endPoint.x -= Distance;
                break;
            case DIRECTION.RIGHT:
                origin = endPoint = new Vector3(220, 0, 0);
                scale.x = -1;
                endPoint.x += Distance;
                break;
            case DIRECTION.UP:
                origin = endPoint = new Vector3(0, 300, 0);
                scale.y = -1;
                angles.z = -90;
                endPoint.y += Distance;
                break;
            case DIRECTION.DOWN:
                origin = endPoint = new Vector3(0, -300, 0);
                angles.z = 90;
                endPoint.y -= Distance;
                break;
            case DIRECTION.RIGHT_UP:
                origin = endPoint = new Vector3(220, 300, 0);
                scale.x = -1;
                angles.z = 45;
                endPoint.x += Distance * 0.75f;
                endPoint.y += Distance * 0.75f;
                break;
            case DIRECTION.RIGHT_DOWN:
                origin = endPoint = new Vector3(220, -300, 0);
                scale.x = -1;
                angles.z = -45;
                endPoint.x += Distance * 0.75f;
                endPoint.y -= Distance * 0.75f;
                break;
            case DIRECTION.LEFT_UP:
                origin = endPoint = new Vector3(-220, 300, 0);
                scale.x = 1;
                angles.z = -45;
                endPoint.x -= Distance * 0.75f;
                endPoint.y += Distance * 0.75f;
                break;
            case DIRECTION.LEFT_DOWN:
                origin = endPoint = new Vector3(-220, -300, 0);
                scale.x = 1;
                angles.z = 45;
                endPoint.x -= Distance * 0.75f;
                endPoint.y -= Distance * 0.75f;
                break;
            default:
                // NONE, or any unlisted value, hides the arrow and places it at the parent's
                // centre.
                origin = Vector3.zero;
                gameObject.SetActive(false);
                break;
        }
        
        // Applied after the switch so every case, including the hidden one, gets its position,
        // scale and rotation at once.
        this.gameObject.transform.localPosition = origin;
        this.gameObject.transform.localScale=scale;
        this.gameObject.transform.localEulerAngles = angles;
        isAnimating = true;
    }
}
