/*
 * Runs an LED light show on a timer: FixedUpdate adds up fixed steps until pulse is reached, then
 * changes the lights and restarts the count. Random-flash mode re-rolls each child object, and
 * alternate-set mode swaps which of two groups is visible.
 */
using UnityEngine;
using System.Collections.Generic;

public class LedAnimController : MonoBehaviour {

    public enum _LED_ANIM_TYPE
    {
        RANDOM_FLASH,
        ALTERNET_SET
    }

    public float pulse;
    public _LED_ANIM_TYPE anim_type;
    public Sprite random_flash_highlight;
    public GameObject alternate_set_1;
    public GameObject alternate_set_2;
    List<GameObject> ledList;
    float timer;
    

    void Start()
    {
        switch (anim_type)
        {
            case _LED_ANIM_TYPE.RANDOM_FLASH:
                ledList = new List<GameObject>();
                for (int i = 0; i < transform.childCount; i++)
                {
                    ledList.Add(transform.GetChild(i).gameObject);
                    // Lights start dark until the first pulse. Indexing by i works because each
                    // child was just appended at index i.
                    ledList[i].SetActive(false);
                }
                break;
            case _LED_ANIM_TYPE.ALTERNET_SET:
                alternate_set_1.SetActive(true);
                alternate_set_2.SetActive(false);
                break;
        }
        timer = 0;
    }

    void FixedUpdate()
    {
        if (timer < pulse)
        {
            timer += Time.fixedDeltaTime;
        }
        else
        {
            switch (anim_type)
            {
                case _LED_ANIM_TYPE.RANDOM_FLASH:
                    foreach (GameObject led in ledList)
                    {
                        int chance = Random.Range(0, 100);
                        // Integer Random.Range excludes 100, so chance runs from 0 to 99, and 30
                        // of those values light the LED, about 30% per pulse.
                        if (chance >= 70)
                            led.SetActive(true);
                        else
                            led.SetActive(false);
                    }
                    break;
                case _LED_ANIM_TYPE.ALTERNET_SET:
                    // Start shows exactly one set, so inverting both keeps them out of phase.
                    alternate_set_1.SetActive(!alternate_set_1.activeInHierarchy);
                    alternate_set_2.SetActive(!alternate_set_2.activeInHierarchy);
                    break;
            }
            timer = 0f;
        }
    }
}
