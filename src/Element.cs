/*
 * Gives a scene object a timed happy or sad reaction. PlayerInputController calls activateAction
 * with action 1 (sad) or 2 (happy) and the seconds the player charged. A reaction starts only if
 * the Animator is in its Neutral state and state is 0; it then stores the duration, plays a clip
 * and the GoSad or GoHappy animation, and marks itself busy. Update counts the duration down every
 * frame, and when it reaches zero the matching return-to-neutral animation plays and state goes
 * back to 0.
 */
using UnityEngine;

[RequireComponent(typeof(AudioSource))]
public class Element : MonoBehaviour
{

    public Animator anim;
    public AudioSource audioSource;


    /// <summary>
    /// 0 is neutral, 1 sad, 2 happy; activateAction only starts a reaction from 0.
    /// </summary>
    private int state;
    private bool isDecreasing;
    /// <summary>
    /// Seconds left in the current reaction, at least 3 once set.
    /// </summary>
    private float animationDuration;
    private bool isAnimated;

    public AudioClip downAudioClips;
    public AudioClip upAudioClips;


    // Start is called before the first frame update
    void Start()
    {
        audioSource = GetComponent<AudioSource>();
    }

    // Update is called once per frame
    void Update()
    {
        // Once set, isDecreasing stays true; the isAnimated check in decreaseActionCharge is what
        // keeps a finished reaction from ending twice.
        if (isDecreasing)
        {
            decreaseActionCharge();
        }
    }


    public bool isBusy()
    {
        return isAnimated;
    }

    public void activateAction(int action, float animationDuration)
    {
        //animation cannot be interrupted
        if (!anim.GetCurrentAnimatorStateInfo(0).IsName("Neutral"))
        {
            return;
        }

        Debug.Log("activateAction");
        if (state == 0)
        {
            switch (action)
            {
                case 1: //sadness
                    Debug.Log("ACTIVATION - I'll be SAD for: " + animationDuration + " seconds");
                    //set default duration if necessary
                    if (animationDuration < 3) {
                        this.animationDuration = 3;
                    } else
                    {
                        this.animationDuration = animationDuration;
                    }

                    //audio
                    audioSource.PlayOneShot(downAudioClips, 0.7F);

                    isAnimated = true;
                    anim = GetComponent<Animator>();
                    anim.Play("GoSad");


                    state = 1;
                    isDecreasing = true;
                    break;

                case 2: //happiness
                    Debug.Log("ACTIVATION - I'll be HAPPY for: " + animationDuration + " seconds");
                    //set default duration if necessary
                    if (animationDuration < 3)
                    {
                        this.animationDuration = 3;
                    }
                    else
                    {
                        this.animationDuration = animationDuration;
                    }

                    //audio
                    audioSource.PlayOneShot(upAudioClips, 0.7F);

                    isAnimated = true;
                    anim = GetComponent<Animator>();
                    anim.Play("GoHappy");


                    state = 2;
                    isDecreasing = true;
                    break;
            }
        }
    }


    private void finishActivity()
    {
        Debug.Log("finish");
    }

    private void decreaseActionCharge()
    {
        animationDuration -= Time.deltaTime;
        // The cast truncates, so a 3 s reaction ends once less than 1 s is left, about 2 s after
        // it began.
        int duration = (int)(animationDuration);

        if (duration <= 0 && isAnimated)
        {
            animationDuration = 0;
            anim = GetComponent<Animator>();
            if (state == 1)
            {
                anim.Play("NeutralFromSad");
                Debug.Log("ANIMATION - NeutralFromSad");

                state = 0;
                isAnimated = false;
            }
            else if (state == 2)
            {
                anim.Play("NeutralFromHappy");
                Debug.Log("ANIMATION - NeutralFromHappy");

                state = 0;
                isAnimated = false;
            }
        }
    }
}
