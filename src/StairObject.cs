/*
 * Drives a single stair's score sprite, its reaction to a jump, and its visual animations. SetUp
 * stores the level manager and score value and picks the starting sprite. OnPlayerJump reports a
 * signed score to the level manager, then starts a bounce and a scale-pop coroutine unless the
 * stair is Empty or Spike. Update pulses the stair's scale while it is Decremental and flagged as
 * fever-affected. LerpColorTo fades the material colour through a coroutine that reads the shared
 * fromColor, toColor and switchTime fields, so a second call overwrites the values a running fade
 * uses.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class StairObject : MonoBehaviour
{
    public MeshRenderer meshRenderer;
    public StairType stairType;
    public GameObject perfectPoint;

    public bool debug;

    public SpriteRenderer dispScoreImage;
    public Sprite[] positiveScoreImages;
    public Sprite[] negativeScoreImages;

    /// <summary>
    /// Magnitude only; the sign comes from stairType when the score is shown or sent.
    /// </summary>
    [HideInInspector] public int scoreValue;
    [HideInInspector] public bool isFeverAffected;
    /// <summary>
    /// Replaces the negative score of a Decremental stair while isFeverAffected is set.
    /// </summary>
    public int feverScore = 1;

    private LevelManager levelManager;
    private float originalY;

    [Header ("fever")]
    public Color redCol;
    public Color greenCol;

    private bool feverOn;
    private bool feverOff;
    private Color originalColor;
    private float switchTime;
    private Color fromColor;
    private Color toColor;
    private float colorTimer;
    private float feverAnimTimer;
    private Color fromFeverColor;


    [Header("Text Animation")]
    [CurveEditor(0, 0, 1, 1.5f)]
    public AnimationCurve textAnimCurve = new AnimationCurve();
    public float textAnimTime = 0.5f;

    [Header("Bounce Animation")]
    [CurveEditor(0f, 0f, 1f, 1f)]
    public AnimationCurve bounceCurve = new AnimationCurve();
    public float maxDisplacement = 0.2f;
    public float bounceAnimTime = 0.25f;

    [Header("Fever Animation")]
    [CurveEditor(0f, 0f, 1f, 1f)]
    public AnimationCurve feverAnimCurve = new AnimationCurve();
    public Vector3 maxScale = new Vector3(1.1f, 1.1f, 1.1f);
    public float feverAnimTime = 0.5f;

    // Start is called before the first frame update
    void Start()
    {
    }

    // Update is called once per frame
    void Update()
    {

        if (isFeverAffected && stairType == StairType.Decremental)
        {
            feverAnimTimer += Time.deltaTime;
            // The scale moves between one and maxScale by the curve value; a curve value of 0.5
            // with maxScale 1.1 gives 1.05 on each axis. The timer is not wrapped, so past
            // feverAnimTime the curve is read beyond 1.
            transform.localScale = Vector3.one + feverAnimCurve.Evaluate(feverAnimTimer / feverAnimTime) * (maxScale - Vector3.one);
        }
        else
        {
            // Resetting here lets the next fever pulse start from the beginning of the curve.
            feverAnimTimer = 0;
            transform.localScale = Vector3.one;
        }
    }

    public void OnFeverAffected()
    {
        fromFeverColor = meshRenderer.material.color;
    }

    public void LerpColorTo(Color to, float timePeriod)
    {
        if (meshRenderer == null)
            return;

        fromColor = meshRenderer.material.color;
        toColor = to;
        switchTime = timePeriod;
        StartCoroutine(LerpColor());
    }

    public void UpdateScoreDisplay()
    {
        // These stair types show no score, so their sprite is left untouched.
        if (stairType == StairType.Crystal || stairType == StairType.Empty || stairType == StairType.Cracked)
            return;

        int value = 0;

        if (stairType == StairType.Incremental)
        {
            value = scoreValue;
        }
        else if (stairType == StairType.Decremental)
        {
            value = -scoreValue;
        }

        // The fever override comes after the sign, so a fever-affected Decremental stair shows a
        // positive feverScore.
        if (isFeverAffected && stairType == StairType.Decremental)
        {
            value = feverScore;
        }

        if (value > 0)
        {
            // The sprite arrays are indexed by magnitude minus one: 3 uses positiveScoreImages[2]
            // and -2 uses negativeScoreImages[1]. A value of zero changes nothing.
            dispScoreImage.sprite = positiveScoreImages[value - 1];      
        }
        else if (value < 0)
        {
            dispScoreImage.sprite = negativeScoreImages[Mathf.Abs(value) - 1];
        }


    }


    IEnumerator LerpColor()
    {
        if (meshRenderer == null)
            yield break;

        colorTimer = 0;
        while (colorTimer <= switchTime)
        {
            colorTimer += Time.deltaTime;
            // The last step snaps to toColor and clears the timer. A timePeriod of zero finishes
            // on the first frame, because deltaTime is already at least zero.
            if (colorTimer >= switchTime)
            {
                meshRenderer.material.color = toColor;
                colorTimer = 0;
                switchTime = 0;
                yield break;
            }
            meshRenderer.material.color = Color.Lerp(fromColor, toColor, colorTimer / switchTime);
            yield return null;
        }

        if (colorTimer >= switchTime)
        {
            colorTimer = 0;
            switchTime = 0;
        }
        yield return null;
    }




    public void SetUp(LevelManager levelManager, int scoreValue)
    {
        this.levelManager = levelManager;
        this.scoreValue = scoreValue;

        if (meshRenderer != null )
        originalColor = meshRenderer.material.color;
        // The length check keeps the index within the array. Decremental stairs also index with
        // the positive scoreValue.
        if (stairType == StairType.Incremental && scoreValue <= positiveScoreImages.Length)
        {
            dispScoreImage.sprite = positiveScoreImages[scoreValue - 1];
        }
        else if (stairType == StairType.Decremental && scoreValue <= negativeScoreImages.Length)
        {
            dispScoreImage.sprite = negativeScoreImages[scoreValue - 1];
        }



    }

    public void SetColor(Color color)
    {
        if (meshRenderer == null)
            return;

        meshRenderer.material.color = color;
        redCol = color;
    }

    public void OnPerfect(int totalConsecutivePerfects)
    {
        
    }

    public void OnPlayerJump()
    {
        int scoreToSend = 0;

        if (stairType == StairType.Incremental)
        {
            scoreToSend = scoreValue;
        }
        else if (stairType == StairType.Decremental)
        {
            scoreToSend = -scoreValue;
        }

        if (isFeverAffected && stairType == StairType.Decremental)
        {
            scoreToSend = feverScore;
        }

        // The score is reported before any animation starts. Empty and Spike stairs still report
        // their score, even though they skip the animations.
        levelManager.OnStairJumped(scoreToSend, stairType);

        // Captured on every jump so the bounce can return the stair to this height.
        originalY = transform.localPosition.y;

        if (stairType == StairType.Empty || stairType == StairType.Spike)
            return;

        StartCoroutine(PlayAnimation());
        StartCoroutine(PlayTextOrPointAnimation());
    }

    IEnumerator PlayTextOrPointAnimation()
    {
        Transform target = null;
     
        // Stairs that show a score animate their score image
        if (stairType != StairType.Crystal && stairType != StairType.Empty)
        {
            target = dispScoreImage.transform;
        }
        // Otherwise animate the perfect point
        else
        {
            target = perfectPoint.transform;
        }
        

        float timer = 0;
        while (timer <= textAnimTime)
        {
            timer += Time.deltaTime;
            target.localScale = textAnimCurve.Evaluate(timer / textAnimTime) * Vector3.one;
            yield return null;
        }

        // The target is hidden when the animation finishes, so the score or point shows only once
        // per jump.
        target.localScale = Vector3.zero;
        yield return null;
    }

    IEnumerator PlayAnimation()
    {
        float timer = 0;

        // Waits one frame before the bounce begins.
        yield return null;

        // play stair bounce animation
        while (timer < bounceAnimTime)
        {

            Vector3 targetPos = transform.localPosition;
            // The curve lifts the stair back up from maxDisplacement below originalY. With
            // maxDisplacement 0.2, a curve value of 0 puts it 0.2 below, 0.5 puts it 0.1 below,
            // and 1 puts it back at originalY.
            targetPos.y = originalY - maxDisplacement + bounceCurve.Evaluate(timer / bounceAnimTime) * maxDisplacement;
            transform.localPosition = targetPos;
            timer += Time.deltaTime;

            if (timer >= bounceAnimTime)
            {
                // Snaps exactly to originalY so frame timing can't leave the stair slightly
                // displaced.
                targetPos.y = originalY;
                transform.localPosition = targetPos;
                yield break;
            }

            yield return null;
        }
    }

    void OnTriggerEnter(Collider collision)
    {
    }
}
