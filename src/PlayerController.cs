/*
 * Drives the hopping player. Update pushes it forward at the level's speed, builds its height from
 * curY plus a jumpCurve arc over the current step's depth, and eases x toward a drag target
 * through Interpolate. curY rises one incrementY each time z passes targetBlockZ. Input must
 * arrive as OnPointerDown and then OnPointerDrag, which together set that x target. Trigger
 * contacts decide each landing's outcome, from falls and spikes to splashes, perfects and the
 * finish line, and report it to the LevelManager.
 */
using UnityEngine;
using UnityEngine.UI;

public class PlayerController : MonoBehaviour
{
    public float minY = 0.52f;
    public float maxJumpY = 1f;
    public bool startMoving = false;
    [CurveEditor(0f, 0f, 1f, 1f)]
    public AnimationCurve jumpCurve = new AnimationCurve();
    public Rigidbody rbody;
    public Animator animator;
    internal LevelManager levelManager;

    [Header("X Movement Settings")]
    public float smoothTime = 10f;
    [Range(0f, 1f)]
    public float smoothPower = 1f;
    public float minMovePerFrame = 0.001f;
    public float maxMovePerFrame = 0.5f;
    /// <summary>
    /// Drag target for x; before any drag the player eases toward 0.8.
    /// </summary>
    float toX = 0.8f;
    /// <summary>
    /// fromX is the x at touch start; curY is the stair height gained so far, starting at zero.
    /// </summary>
    float fromX, curY;
    /// <summary>
    /// Z of the next step boundary; crossing it lifts curY by one step.
    /// </summary>
    float targetBlockZ;
    [Header("UI")]
    public int score = 0;
    public Text scoreText;
    [Header("Splash Factor")]
    public Transform splashPoint;
    public AudioClip splashClip, dotClip, decClip;
    public AudioSource splashSource;
    public AudioSource perfSource;
    public GameObject[] splash;
    public GameObject deathPart;
    public GameObject pMesh;
    public GameObject crackPart;
    public Animator camAnim;
    public bool canSound;
    public GameSettigns gs;


    void Start()
    {
        // Searches the scene only when nothing assigned the manager beforehand.
        if(levelManager == null)
        {
            levelManager = FindObjectOfType<LevelManager>();
        }

        Vector3 pos = transform.position;
        pos.z = levelManager.playerStartZ;
        transform.position = pos;

        // The first boundary lies one separation ahead, which matches curY starting at zero.
        targetBlockZ = levelManager.blockZSeparation;

        gs.CheckSoundVib();
    }

    void Update()
    {
        if(startMoving && levelManager != null)
        {
            transform.Translate(0f, 0f, levelManager.moveSpeed * Time.deltaTime);

            Vector3 pos = transform.position;
            float _z = pos.z;

            if(_z > targetBlockZ)
            {
                targetBlockZ += levelManager.blockZSeparation;
                curY += levelManager.incrementY;
            }

            // Position within the current step, so normalised_Z runs from 0 to 1 over each hop; z
            // 5.5 with separation 2 gives 1.5 and then 0.75.
            _z = Mathf.Repeat(_z, levelManager.blockZSeparation);

            float normalised_Z = _z / levelManager.blockZSeparation;
            if(pos.z > 0f)
            {
                // The second half starts one step higher and shrinks the arc by that step. At a
                // curve value of 1 both halves give curY + maxJumpY. At 0 the hop lands on curY +
                // minY + incrementY, which is the next step's base once curY rises.
                if(normalised_Z <= 0.5f)
                {
                    pos.y = curY + minY + (jumpCurve.Evaluate(normalised_Z) * (maxJumpY - minY));
                }
                else
                {
                    pos.y = curY + minY + levelManager.incrementY + (jumpCurve.Evaluate(normalised_Z) * (maxJumpY - minY - levelManager.incrementY));
                }
            }
            else
            {
                // Before z passes 0, no step rise is added.
                pos.y = curY + minY + (jumpCurve.Evaluate(normalised_Z) * (maxJumpY - minY));
            }
            pos.x = Interpolate(pos.x, toX, smoothTime * Time.deltaTime, minMovePerFrame, maxMovePerFrame, smoothPower);

            transform.position = pos;
        }
    }

    void OnTriggerEnter(Collider other)
    {
        if(other.tag == "Stair")
        {
            StairObject stair = other.GetComponent<StairObject>();

            if(stair.stairType == StairType.Empty)
            {
                // Falling off stops auto movement, lets gravity pull the body down from y velocity
                // -5, and leaves the camera behind.
                startMoving = false;
                rbody.useGravity = true;
                rbody.velocity = new Vector3(rbody.velocity.x, -5f, rbody.velocity.z);
                levelManager.cameraController.enableFollow = false;
                levelManager.OnWrongStep();

            }
            else if(stair.stairType == StairType.Spike)
            {
               
                // startMoving stays set, but disabling this component stops Update; the mesh is
                // hidden behind the death effect.
                levelManager.cameraController.enableFollow = false;
                Instantiate(deathPart, transform.position, Quaternion.identity);
                levelManager.OnWrongStep();
                pMesh.SetActive(false);
                gameObject.GetComponent<PlayerController>().enabled = false;


            }
            else if(stair.stairType == StairType.Cracked)
            {
                startMoving = false;
                rbody.useGravity = true;
                rbody.velocity = new Vector3(rbody.velocity.x, -5f, rbody.velocity.z);
                levelManager.cameraController.enableFollow = false;
                // The stair vanishes, and the crack effect takes its place at the player's
                // position with a random rotation.
                stair.gameObject.SetActive(false);
                crackPart.transform.position = gameObject.transform.position;
                crackPart.transform.rotation = UnityEngine.Random.rotation;
                crackPart.SetActive(true);
					levelManager.OnWrongStep();
            }
            else
            {
                float _x = transform.position.x;
                float _z = transform.position.z;

                // Squeeze and splash need x strictly inside the step's width; stair x 1 with width
                // 1 accepts 0.5 to 1.5.
                if(_x > (stair.transform.position.x - levelManager.blockXWidth / 2f))
                {
                    if(_x < (stair.transform.position.x + levelManager.blockXWidth / 2f))
                    {
                        animator.SetTrigger("Squeeze");

                        GameObject splshObj = Instantiate(splash[Random.Range(0, splash.Length)], splashPoint.transform.position, splashPoint.transform.rotation);
                        // Parented to the stair with its world pose kept, so the splash moves with
                        // it.
                        splshObj.transform.SetParent(other.transform, true);
                        if (canSound)
						{
							splashSource.PlayOneShot (splashClip);
						}

                        stair.OnPlayerJump();
                    }
                }
                Vector3 sPos = stair.transform.position;
                Vector3 myPos = new Vector3(_x, sPos.y, _z);

                // Distance is measured in the XZ plane because y is copied from the stair. This
                // test runs independently of the width check.
                if((myPos - sPos).magnitude < levelManager.perfectRadius && stair.stairType == StairType.Normal && stair.perfectPoint.activeInHierarchy)
                {
                    if (canSound)
                    {
                        perfSource.PlayOneShot(dotClip);
                    }
                    levelManager.OnNormalStairPerfect();
                    stair.OnPerfect(levelManager.totalConsecutivePerfects);

                }
                if (stair.stairType == StairType.Decremental && !stair.isFeverAffected)
                {
                    if (canSound)
                    {
                        splashSource.PlayOneShot(decClip);
                    }
                    // Restarts the cs camera state from its beginning.
                    camAnim.Play("cs", -1, 0);
                }
                
            }
        }

		// A Respawn-tagged trigger marks the finish line.
		if(other.tag == "Respawn")
		{
			startMoving = false;
			levelManager.OnFinishLine();
		}
    }

    /// <summary>
    /// Steps from toward to by fraction t of the gap, forcing the step's size into minPerFrame to
    /// maxPerFrame. When power isn't 1, the size is normalised within that range, raised to power
    /// and mapped back.
    /// </summary>
    public float Interpolate(float from, float to, float t, float minPerFrame, float maxPerFrame, float power = 1f)
    {
        float _diff = Mathf.Clamp01(t) * (to - from);

        float _val = Mathf.Abs(_diff);

        if(_val < minPerFrame)
        {
            _diff = minPerFrame * Mathf.Sign(_diff);
        }
        else if(_val > maxPerFrame)
        {
            _diff = maxPerFrame * Mathf.Sign(_diff);
        }

        _val = Mathf.Abs(_diff);

        if(power != 1f)
        {
            _diff = (minPerFrame + Mathf.Pow(Mathf.Clamp01((_val - minPerFrame) / (maxPerFrame - minPerFrame)), power) * (maxPerFrame - minPerFrame)) * Mathf.Sign(_diff);
        }
            
        // Clamping to the span between from and to stops overshoot and returns from when both are
        // equal. With from 0, to 0.8 and t 0.16 the step is 0.128; power 0.5 makes it about 0.253.
        return Mathf.Clamp(from + _diff, from < to ? from : to, from > to ? from : to);
    }

    public void OnPointerDown()
    {
        // Drag offsets are measured from this x, so this call must come before OnPointerDrag.
        fromX = transform.position.x;
    }

    public void OnPointerDrag(float ratio)
    {
        // For example, fromX 0.3, ratio 0.5 and maxX 2 give toX 1.3, always within ±maxX.
        toX = Mathf.Clamp(fromX + (ratio * levelManager.maxX), -levelManager.maxX, levelManager.maxX);
    }
}
