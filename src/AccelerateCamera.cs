/*
 * Drives this object's Rigidbody forward along z with timed, growing pushes until it reaches z =
 * 0, then freezes it there and fades in a UI image named "baby" over duration seconds. Update
 * walks a one-way state field: 0 waits FirstPush seconds, 1 pushes and watches z, 2 locks the body
 * once, and 3 fades on every frame after that.
 */
using Archmage;
using Defiance;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Random = UnityEngine.Random;

[RequireComponent(typeof(AudioSource))]
public class AccelerateCamera : MonoBehaviour
{
    public Vector3 startPos;
    public Vector3 newPos;
    public float accel = 1.5f;
    public float duration = 3;

    public float FirstPush = 3;

    public float PushInitial = 10000;
    public float PushForce = 1000;
    public float PushIncrease = 1000;
    public float PushEvery = 3;

    /// <summary>
    /// 0 waiting, 1 pushing, 2 arrived, 3 fading; states only move forward, and since the checks
    /// are sequential ifs, one Update can pass through more than one state.
    /// </summary>
    int state = 0;


    //change alpha
    public Image baby;
    public float alpha;
    Color color;
    float startTime;

    //play cry sound
    public AudioClip cry;
    float nextPush;

    void Start()
    {
       baby = GameObject.Find("baby").GetComponent<Image>();
       // Keeps the image's original RGB so lerpAlpha can rebuild the colour with only the alpha
       // changed; the image starts fully transparent.
       color = baby.color;
       Color c = new Color(color.r, color.g, color.b, 0);
       baby.color = c;

		this.transform.position = startPos;
    }

    void Update()
    {
        if (state == 0)
        {
            if (Time.time > FirstPush)
            {
                state = 1;
                GetComponent<Rigidbody>().AddForce(Vector3.forward * PushInitial);
                nextPush = Time.time + PushEvery;
            }
        }

        if (state == 1)
        {
            if (Time.time > nextPush)
            {
                DLogger.Log("Force!" + Time.time.ToString(), ProcessTag.Temp);
                GetComponent<Rigidbody>().AddForce(Vector3.forward * PushForce);
                nextPush = Time.time + PushEvery;
                // The increase is applied after each push, so with the defaults the pushes are
                // 10000 at about 3 s, then 1000, 2000, 3000 and so on every 3 s.
                PushForce += PushIncrease;
            }

            if (transform.position.z >= 0)
            {
                state = 2;
            }
        }

        if (state == 2)
        {
            // Making the body kinematic stops physics from moving it further, so the snap to z = 0
            // holds.
            GetComponent<Rigidbody>().isKinematic = true;
            transform.position = new Vector3(transform.position.x, transform.position.y, 0);
            DLogger.Log("Done!" + Time.fixedTime.ToString(), ProcessTag.Temp);
            state = 3;
            startTime = Time.time;
            baby.rectTransform.position = new Vector3(0, 0, 0);
        }
        if (state == 3) //fade in alpha
        {
            lerpAlpha();
        }
    }


    void FixedUpdate()
    {

    }

    void lerpAlpha()
    {
        // Mathf.Lerp clamps its factor to 0..1, so with duration 3 the alpha is 0.5 at 1.5 s and
        // stays at 1 from 3 s on.
        alpha = Mathf.Lerp(0, 1, (Time.time - startTime) / duration);
        Color c = new Color(color.r, color.g, color.b, alpha);
        baby.color = c;
    }
}
