/*
 * Animation-event receiver that clears a trigger on this object's Animator and then disables the
 * Animator, halting its animation.
 */
using UnityEngine;

public class AnimEvents : MonoBehaviour {


    public void OnEventFire(int eventId)
    {
        Animator anim = this.gameObject.GetComponent<Animator>();

        anim.ResetTrigger("");
        anim.enabled = false;
    }
}
