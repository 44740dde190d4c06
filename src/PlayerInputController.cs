/*
 * Drives the player: FixedUpdate caps speed and turns horizontal input into force, while Update
 * handles emotion charging, jumping, stamina and the heart display. Holding Fire1 (sadness) or
 * Fire2 (happiness) while grounded with a ray on a free Element adds the frame time to a charge;
 * releasing the button plays a random clip, passes the emotion and charge to
 * Element.activateAction, then resets. Stamina drains while charging and refills otherwise, hiding
 * or showing one heart per whole second. Bonus triggers add keys, and a Porta trigger loads the
 * next scene when the keys equal the count set by NextLevelController.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using UnityEngine.Audio;

[RequireComponent(typeof(AudioSource))]
public class PlayerInputController : MonoBehaviour
{
    public Transform GFX;

    public GameObject particleSystemHappy;
    public GameObject particleSystemSad;

    public Image iconHappy;
    public Image iconSad;

    public AudioSource audioSource;

    public LayerMask mask;

    public int topSpeed = 50;
    public int acceleration = 10;
    public int jumpPower = 10;
    public float maxInteractionDistance = 25.0f;

    /// <summary>
    /// Bonus pickups collected in this scene; reset to 0 when a door is passed.
    /// </summary>
    private int key;
    /// <summary>
    /// Key count the door needs, given by NextLevelController.setKeyPorta.
    /// </summary>
    private int keyporta;
    private bool facingLeft;

    /// <summary>
    /// Seconds of charging left; each whole second maps to one entry of healthBarElements.
    /// </summary>
    private float stamina = 7.0f;
    private float maxStamina = 7.0f;
    public Image[] healthBarElements;


    private Rigidbody rb;
    private float distToGround;

    private GameObject targetInCharge;
    private int emotionSelected = ACTION_HAPPINESS;

    /// <summary>
    /// Seconds accumulated while a Fire button is held on a free Element; sent to Element as its
    /// reaction time.
    /// </summary>
    private float animationDuration = 0.0f;
    private bool isChargingAnEmotion = false;

    /// <summary>
    /// These match the action numbers Element.activateAction switches on.
    /// </summary>
    private static int ACTION_SADNESS = 1;
    private static int ACTION_HAPPINESS = 2;

    public AudioClip[] resourceSadAudioClips;
    public AudioClip[] resourceHappyAudioClips;

    // Start is called before the first frame update
    void Start()
    {
        facingLeft = false;
        rb = gameObject.GetComponent<Rigidbody>();
        // Half the collider's height, so IsGrounded's ray reaches just past the bottom.
        distToGround = gameObject.GetComponent<Collider>().bounds.extents.y;
        key = 0;
        keyporta = 0;
        audioSource = GetComponent<AudioSource>();

        Debug.Log(resourceSadAudioClips.Length);
        Debug.Log(resourceSadAudioClips.Length);
        Debug.Log("sad happy");
    }

    void FixedUpdate()
    {
        if (rb == null)
        {
            return;
        }

        //limita la velocita orizzontale
        if (rb.velocity.magnitude > topSpeed)
        {
            // Only x is rescaled; y and z are kept. Example with topSpeed 50: velocity (48, 20, 0)
            // has magnitude 52, so x becomes 48/52 × 50 ≈ 46.15, leaving a magnitude of about
            // 50.3.
            rb.velocity = new Vector3((rb.velocity.normalized * topSpeed).x, rb.velocity.y, rb.velocity.z);
        }

        // While charging, horizontal input is ignored so the player holds still; the speed cap
        // above still runs.
        if (isChargingAnEmotion)
        {
            return;
        }

        float horizontal = Input.GetAxis("Horizontal");
        if (Input.GetKey("a") || horizontal < 0)
        {
            // With acceleration 10 and a 0.02 s fixed step, this is a force of 20 per physics
            // step.
            rb.AddRelativeForce(-transform.right * acceleration * Time.fixedDeltaTime * 100);
            // GFX turns 180 degrees only when the direction changes, so it never double-flips.
            if (!facingLeft)
            {
                changeGFXDirection();
            }
            facingLeft = true;
        }
        if (Input.GetKey("d") || horizontal > 0)
        {
            rb.AddRelativeForce(transform.right * acceleration * Time.fixedDeltaTime * 100);
            if (facingLeft)
            {
                changeGFXDirection();
            }
            facingLeft = false;
        }
    }

    // Update is called once per frame
    void Update()
    {

        //Movements
        if (IsGrounded())
        {
            if (Input.GetButton("Fire1"))
            {
                Ray ray;

                //nel caso in cui si punti verso il basso
                float vertical = Input.GetAxis("Vertical");
                // Holding s or pushing the vertical axis down aims the ray down; otherwise it
                // points the way the player faces.
                if (Input.GetKey("s") || vertical < 0)
                {
                    ray = new Ray(transform.position, Vector3.down);
                    Debug.DrawRay(transform.position, Vector3.down, Color.red, maxInteractionDistance);
                }
                else
                {
                    if (facingLeft)
                    {
                        ray = new Ray(transform.position, Vector3.left);
                        Debug.DrawRay(transform.position, Vector3.left, Color.red, maxInteractionDistance);
                    }
                    else
                    {
                        ray = new Ray(transform.position, Vector3.right);
                        Debug.DrawRay(transform.position, Vector3.right, Color.red, maxInteractionDistance);
                    }
                }

                RaycastHit hit;
                //ci sono oggetti interattivi nella direzione selezionata
                if (Physics.Raycast(ray, out hit, maxInteractionDistance, mask) && hit.collider.tag.Equals("Element") && stamina > 0 && !hit.collider.GetComponent<Element>().isBusy())
                {
                    // Each frame the button is held, the ray hits a free Element and stamina
                    // remains, the charge grows; once stamina reaches 0 it stops growing, but
                    // charging stays on until release.
                    isChargingAnEmotion = true;
                    animationDuration += Time.deltaTime;

                    targetInCharge = hit.collider.gameObject;
                    emotionSelected = ACTION_SADNESS;

                    particleSystemSad.SetActive(true);
                }
            } else if(Input.GetButton("Fire2"))
            {
                // Same aiming and charging as the Fire1 branch, but for happiness.
                Ray ray;

                //nel caso in cui si punti verso il basso
                float vertical = Input.GetAxis("Vertical");
                if (Input.GetKey("s") || vertical < 0)
                {
                    ray = new Ray(transform.position, Vector3.down);
                    Debug.DrawRay(transform.position, Vector3.down, Color.red, maxInteractionDistance);
                }
                else
                {
                    if (facingLeft)
                    {
                        ray = new Ray(transform.position, Vector3.left);
                        Debug.DrawRay(transform.position, Vector3.left, Color.red, maxInteractionDistance);
                    }
                    else
                    {
                        ray = new Ray(transform.position, Vector3.right);
                        Debug.DrawRay(transform.position, Vector3.right, Color.red, maxInteractionDistance);
                    }
                }

                RaycastHit hit;
                //ci sono oggetti interattivi nella direzione selezionata
                if (Physics.Raycast(ray, out hit, maxInteractionDistance, mask) && hit.collider.tag.Equals("Element") && stamina > 0 && !hit.collider.GetComponent<Element>().isBusy())
                {
                    isChargingAnEmotion = true;
                    animationDuration += Time.deltaTime;

                    targetInCharge = hit.collider.gameObject;
                    emotionSelected = ACTION_HAPPINESS;

                    particleSystemHappy.SetActive(true);
                }
            }
            else if (Input.GetButtonDown("Jump"))
            {
                // Jumps only when grounded and neither Fire button is held, since those branches
                // are checked first.
                rb.AddForce(transform.up * jumpPower, ForceMode.Impulse);
            }
        }

        // On release the clip follows emotionSelected, and the Element is only activated if a
        // target was caught while holding; Element ignores the call unless it is neutral. A 1.2 s
        // charge yields a 3 s reaction there.
        if (Input.GetButtonUp("Fire1"))
        {
            if (emotionSelected == ACTION_HAPPINESS)
            {
                // Random.Range with ints excludes the upper bound, so any index from 0 to Length -
                // 1 can be picked.
                AudioClip clip = resourceHappyAudioClips[Random.Range(0, resourceHappyAudioClips.Length)];

                audioSource.PlayOneShot(clip, 0.7F);
            }
            else
            {
                AudioClip clip = resourceSadAudioClips[Random.Range(0, resourceSadAudioClips.Length)];
                audioSource.PlayOneShot(clip, 0.7F);
            }

            particleSystemHappy.SetActive(false);
            particleSystemSad.SetActive(false);

            if (targetInCharge != null)
            {
                targetInCharge.GetComponent<Element>().activateAction(emotionSelected, animationDuration);
                //reset esplicito
                animationDuration = 0.0f;
                // Clearing the target and the charging flag lets movement and stamina refill
                // resume next frame.
                targetInCharge = null;
                isChargingAnEmotion = false;
            } else
            {
                Debug.Log("target is null");
            }
        }

        // Same release handling as Fire1; whichever button is released delivers the charge held in
        // targetInCharge.
        if (Input.GetButtonUp("Fire2"))
        {
            if (emotionSelected == ACTION_HAPPINESS)
            {
                AudioClip clip = resourceHappyAudioClips[Random.Range(0, resourceHappyAudioClips.Length)];

                audioSource.PlayOneShot(clip, 0.7F);
            }
            else
            {
                AudioClip clip = resourceSadAudioClips[Random.Range(0, resourceSadAudioClips.Length)];
                audioSource.PlayOneShot(clip, 0.7F);
            }

            particleSystemHappy.SetActive(false);
            particleSystemSad.SetActive(false);

            if (targetInCharge != null)
            {
                targetInCharge.GetComponent<Element>().activateAction(emotionSelected, animationDuration);
                //reset esplicito
                animationDuration = 0.0f;
                targetInCharge = null;
                isChargingAnEmotion = false;
            }
            else
            {
                Debug.Log("target is null");
            }
        }

        // Stamina drains only while charging, and the emotion selection below is allowed only when
        // not charging.
        if (isChargingAnEmotion)
        {
            decreaseStamina();
        } else
        {
            increaseStamina();
            // Fire2 selects happiness and Fire3 sadness, swapping which icon is shown.
            if (Input.GetButton("Fire2"))
            {
                Debug.Log("HAPPINESS SELECTED!");
                emotionSelected = ACTION_HAPPINESS;

                iconHappy.enabled = true;
                iconSad.enabled = false;
            }

            if (Input.GetButton("Fire3"))
            {
                Debug.Log("SADNESS SELECTED!");
                emotionSelected = ACTION_SADNESS;

                iconHappy.enabled = false;
                iconSad.enabled = true;
            }
        }
        
    }

    public void setKeyPorta(int numk)
    {
        this.keyporta = numk;
    }

    public int getNumKey()
    {
        return this.key;
    }

    /// <summary>
    /// Keys are counted on entering Bonus triggers; a Porta trigger needs exactly keyporta keys, so
    /// with keyporta 3 the door opens at 3 keys but not at 2 or 4.
    /// </summary>
    void OnTriggerEnter(Collider other)
    {
        if (other.gameObject.CompareTag("Bonus"))
        {
            key++;
            other.gameObject.SetActive(false);
        }
        if (other.gameObject.CompareTag("Porta"))
        {
            if(keyporta == key) {
                Debug.Log("Prossimo livello");
                key = 0;
                SceneManager.LoadScene(SceneManager.GetActiveScene().buildIndex + 1);
            }
            else
            {
                Debug.Log("Chiave mancante");
            }
        }

    }
    /// <summary>
    /// Turns the graphics 180° about y; FixedUpdate calls it only when facing changes.
    /// </summary>
    private void changeGFXDirection()
    {
        GFX.Rotate(new Vector3(0, 180, 0));
    }

    private void increaseStamina()
    {
        // Hearts are toggled by whole-second value: going from 3.98 to 4.01 gives prev 3 and
        // actual 4, enabling entries 3 and 4. Reaching maxStamina clamps to 7 without touching the
        // hearts.
        int prevStaminaValue = (int)stamina;

        this.stamina = stamina + Time.deltaTime;

        int actualStaminaValue = (int)stamina;
        if (actualStaminaValue >= maxStamina) {
            stamina = maxStamina;
        } else {
            if (actualStaminaValue >= prevStaminaValue)
            {
                healthBarElements[actualStaminaValue].enabled = true;
                healthBarElements[prevStaminaValue].enabled = true;
            } 
        }
    }
    private void decreaseStamina()
    {
        // disattiva un cuoricino ogni 1 secondo
        int prevStaminaValue = (int) stamina;

        // Example: 4.01 to 3.98 gives prev 4 and actual 3, disabling entries 3 and 4. Because of
        // truncation, any value under 1 is clamped to 0 and disables entry 0.
        this.stamina = stamina - Time.deltaTime;

        int actualStaminaValue = (int)stamina;
        if (actualStaminaValue <= 0)
        {
            stamina = 0;
            healthBarElements[0].enabled = false;
        }
        else
        {
            if (actualStaminaValue < prevStaminaValue && healthBarElements != null)
            {
                healthBarElements[actualStaminaValue].enabled = false;
                healthBarElements[prevStaminaValue].enabled = false;
            }
        }

    }


    bool IsGrounded()
    {
        // Casts down from the centre on all layers for half the height plus 0.1, so any collider
        // just below counts as ground.
        return Physics.Raycast(transform.position, -Vector3.up, distToGround + 0.1f);
    }
}
