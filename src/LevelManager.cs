/*
 * Builds and runs one level of a stair-climbing game. Awake loads the saved level number, picks a
 * colour theme and calls GenerateWorld, which instantiates rows of stair prefabs, records them per
 * row in stairInstances and derives a target score. OnNormalStairPerfect counts perfect landings,
 * and a long enough streak starts a coroutine that walks stairInstances and recolours decremental
 * stairs for a while. OnStairJumped, AddScore, OnWrongStep and OnFinishLine update the score UI,
 * show the fail panels, or save the next level and reload the scene. The level number and launch
 * counts persist in PlayerPrefs.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using GameAnalyticsSDK;

/// <summary>
/// Stair mix for one stretch of the course. Each row draws its negative and positive stair counts
/// from these inclusive ranges. levelRatio is the share of row progress (0 to 1) that the segment
/// covers before GenerateWorld moves on to the next segment.
/// </summary>
[System.Serializable]
public class SegmentInfo
{
    public int minNegative;
    public int maxNegative;

    public int minPositive;
    public int maxPositive;

    [Range(0, 1f)]
    public float levelRatio = 0.2f;
}

/// <summary>
/// All StairObjects created for one row; entry i of stairInstances holds row i.
/// </summary>
[System.Serializable]
public class StairGroup
{
    public List<StairObject> stairs = new List<StairObject>();
}


public class LevelManager : MonoBehaviour
{
    public Transform levelParent;
    public CameraController cameraController;
    [Space(5)]
    public Color lastCol;
    public Color redCol;
    public Color greenCol;
    public Color greyCol;

    [Header("References And Prefabs")]

    public Text scoreDisplay;
    public Text levelDisplay;
    public Text currLevel;
    public Text nxtLevel;
    public Text targetScoreText;
    public Text tssText;
    public Slider levelSlider;

    public Transform finishLine;
    public MeshRenderer basePlatform;
    public GameObject positiveStair;
    public GameObject neutralStair;
    public GameObject negativeStair;
    public GameObject emptyStair;
    public GameObject spikeStair;
    public GameObject crackStair;

    [Header("Player Settings")]
    public MeshRenderer pMesh;
    public PlayerController player;

    [Header("Stair Settings")]
    public Color normalStair;
    public Color rewardingStair;
    public Color dangerStair;

    [Header("UI")]
    public Image fillImg;
    public Image sliderBg;
    public Image levelImg;
    public Image nlImg;
    public Image sndSet;
    public Image vibSet;
    public Image rateBImg;
    public Button retryButton;
    public Button spDoneButton;
    public Text scoreStatus;
    public GameObject sStatus;

    /// <summary>
    /// Update copies this into levelSlider every frame, and StartLevel resets it to 0.
    /// </summary>
    public int currentScore;
    [HideInInspector] public int currentLevel;
    /// <summary>
    /// Set only by GenerateWorld; OnStairJumped and OnFinishLine compare currentScore against it.
    /// </summary>
    private int targetScore;
    private int nxLevel;

    public Animator instAnim;

    [Header("Finish")]
    public AudioClip confetti;
    public AudioSource confettiSource;
    public GameObject confettiPart; 
    public GameObject goPanel;
    public GameObject wsPanel;
    public Animator camAnim;
    public Text goLf;
    public Text num;
    public Text goTs;
    public Text wsNum;
    public Text wsTs;


    [Header("Perfect")]
    internal int totalConsecutivePerfects;
    /// <summary>
    /// Stays true from the start of a fever until OnFeverMode finishes, so a longer streak cannot
    /// start a second, overlapping fever.
    /// </summary>
    private bool feverMode;
    public GameObject lines;
    public GameObject perfPart;
    public Transform playerTrans;
    public AudioSource perfSource;
    public AudioSource p5Source;
    public AudioClip perf5;
    public AudioClip gOver;
    public GameObject perfPop;
    public Text perfText;

    [Space(5)]
    public bool canSound = false;
    [Space(5)]
    public bool canVib = false;
    public GameSettigns gs;

    [Header("Feed")]
    public int launchCount;
    public GameObject feedPanel;
    private int showFeed;
    public Toggle dontShow;
    public float blockZSeparation =1.5f;
    public float playerStartZ = -1.5f;
    public float blockXWidth = 1.5f;
    public float incrementY = 0.3f;
    /// <summary>
    /// World x for each column; rows use column indices 0 to 3, so this list needs at least four
    /// entries.
    /// </summary>
    public List<float> xPoints = new List<float>();

    [Header("Difficulty Settings")]
    public int maxCountScoreIncrementLevel = 10;
    public int totalBlocksZ = 40;
    public int blocksIncrement = 2;
    public int maxBlocksCount = 70;
    public int totalBlocksX = 4;
    public int startTargetScore = 50;
    public int targetScoreIncrement = 5;
    public float perfectRadius = 0.2f;
    public int feverPerfects = 5;
    public List<SegmentInfo> segments = new List<SegmentInfo>();

    [Header("Empty Block Settings")]
    public int emptyBlocksStartLevel = 6;
    public int emptyBlockMaxLevel = 25;
    [Range(0, 0.5f)] public float minEmptyBlockRatio = 0.05f;
    [Range(0, 0.5f)] public float maxEmptyBlockRatio = 0.15f;

    [Header("Spike Block Settings")]
    public int spikeBlocksStartLevel = 10;
    public int spikeBlockMaxLevel = 30;
    [Range(0, 0.5f)] public float minSpikeBlockRatio = 0.05f;
    [Range(0, 0.5f)] public float maxSpikeBlockRatio = 0.15f;

    [Header("Cracked Block Settings")]
    public int crackBlocksStartLevel = 10;
    public int crackBlockMaxLevel = 30;
    [Range(0, 0.5f)] public float minCrackBlockRatio = 0.05f;
    [Range(0, 0.5f)] public float maxCrackBlockRatio = 0.15f;

    public float moveSpeed = 20f;
    public float maxX = 2.5f;
    public int feverTimePeriod = 5;
    public float consecutiveDelay = 0.5f;
    public float transitionDelay = 0.5f;
    
    /// <summary>
    /// Static, so the index outlives scene reloads; each Awake still rolls it again.
    /// </summary>
    private static int m_CurrentColorTheme = 0;
    public List<ColorTheme> colorThemesList = new List<ColorTheme>();
    public ColorTheme currentColorTheme { get { return colorThemesList[m_CurrentColorTheme]; } }

    private List<StairGroup> stairInstances = new List<StairGroup>();

    private void Awake()
    {
        // The int overload of Random.Range excludes its upper bound, giving 0 to Count-1. Adding 1
        // modulo Count keeps the index in that range; for example, with 3 themes a roll of 2
        // becomes 0.
        m_CurrentColorTheme = Random.Range(0, colorThemesList.Count);
        m_CurrentColorTheme = (m_CurrentColorTheme + 1) % colorThemesList.Count;
        Application.targetFrameRate = 60;
        //game analytics
        GameAnalytics.NewProgressionEvent(GAProgressionStatus.Start, "Numeric_Stairs_1.0.7");
        showFeed = PlayerPrefs.GetInt("ShowFeed", 0);
        // A stored ShowFeed above zero means the player ticked the opt-out in DayNight.DoneButton,
        // so the feedback panel starts hidden.
        if(showFeed > 0)
        {
            feedPanel.SetActive(false);
        }

        //setting current level up
        if (PlayerPrefs.HasKey(PrefsKeys.current_level))
        {
            // The level number has to be loaded before GenerateWorld, because block counts, hazard
            // ratios, stair scores and the target all depend on it; a first run stores level 1.
            currentLevel = PlayerPrefs.GetInt(PrefsKeys.current_level);
        }
        else
        {
            PlayerPrefs.SetInt(PrefsKeys.current_level, 1);
            currentLevel = 1;
            PlayerPrefs.Save();
        }

        //level display text
        levelDisplay.text = "LEVEL " + currentLevel;
        currLevel.text = currentLevel.ToString();
        nxLevel = currentLevel + 1;
        nxtLevel.text = nxLevel.ToString();

        if (player != null)
        {
            player.levelManager = this;
        }
        //world generation

        GenerateWorld();
        // The launch counter only runs while the player has not opted out of the feedback panel.
        showFeed = PlayerPrefs.GetInt("ShowFeed", 0);
        if (showFeed == 0)
        {
            //this part is for the full screen Feedback panel at launch;
            launchCount = PlayerPrefs.GetInt("LC", 0);

            // Trace: the stored count climbs from 1 to 5 over five launches. The sixth launch sees
            // 5 > 4, shows the panel and resets the count to 0, so the panel appears on every
            // sixth launch.
            if (launchCount > 4 & showFeed == 0)  // &"showfeed"==0 is not showing feeb panel after clicking dont show again button
            {
                feedPanel.SetActive(true);
                launchCount = 0;
                PlayerPrefs.SetInt("LC", launchCount);
            }
            else
            {
                launchCount++;
                PlayerPrefs.SetInt("LC", launchCount);
            }
        }

    }

    void Start()
    {
        // Applies the theme picked in Awake to the slider, level icons, buttons, settings icons
        // and player mesh.
        fillImg.color = currentColorTheme.incrementalColor;
        sliderBg.color = currentColorTheme.decrementalColor;
        levelImg.color = currentColorTheme.incrementalColor;
        nlImg.color = currentColorTheme.decrementalColor;
        retryButton.image.color = currentColorTheme.incrementalColor;
        spDoneButton.image.color = currentColorTheme.incrementalColor;
        sndSet.color = currentColorTheme.incrementalColor;
        vibSet.color = currentColorTheme.incrementalColor;
        rateBImg.color = currentColorTheme.incrementalColor;
        pMesh.material.color = currentColorTheme.incrementalColor;
        gs.CheckSoundVib();
    }

    
    void Update()
    {
        // Polled each frame, so every path that changes currentScore shows up on the slider.
        levelSlider.value = currentScore;
        if (Input.GetKeyDown(KeyCode.X))
        {
            // X wipes every PlayerPrefs key, including the level, the day/night mode, the feedback
            // opt-out and the launch count, then reloads scene 0; R reloads without wiping.
            PlayerPrefs.DeleteAll();
            SceneManager.LoadScene(0);
        }
        if (Input.GetKeyDown(KeyCode.R))
        {
            SceneManager.LoadScene(0);
        }
    }

    /// <summary>
    /// Draws count distinct entries at random and removes them from indicesList, so repeated calls
    /// on the same list never return the same index twice; count must not exceed the list's size.
    /// </summary>
    public List<int> GetRandomIndices(List<int> indicesList, int count)
    {
        List<int> indicesToReturn = new List<int>(count);
        for (int i = 0; i < count; i++)
        {
            int index = Random.Range(0, indicesList.Count);
            indicesToReturn.Add(indicesList[index]);
            indicesList.RemoveAt(index);
        }
        return indicesToReturn;
    }
    
    /// <summary>
    /// Rows are laid out from z = 0 and y = 0, each one blockZSeparation further forward and
    /// incrementY higher; the finish line goes one step past the last row built.
    /// </summary>
    public void GenerateWorld()
    {
        //increase blocks with each level
        float zPos = 0;
        float yPos = 0;

        int currentSegmentIndex = 0;
        float nextYPosFirstElement = 0;

        // With the defaults, level 1 gets 40 rows and level 11 gets 40 + 2 × 10 = 60; from level
        // 16 on, the count is capped at 70.
        int totalBlocksCount = totalBlocksZ + blocksIncrement * (currentLevel - 1);
        totalBlocksCount = totalBlocksCount > maxBlocksCount ? maxBlocksCount : totalBlocksCount;

        ColorTheme currentColors = currentColorTheme;
        
        basePlatform.material.color = currentColors.incrementalColor;
        // Sum over all rows of the highest incremental stair score; it is used below to cap the
        // target score.
        int maxPayout = 0;
        int maxEmptyCount = 0;
        if (currentLevel >= emptyBlocksStartLevel)
        {
            // The hazard share grows linearly from the min to the max ratio between the start
            // level and the max level. Mathf.Lerp clamps t to 0–1, so the share stays at the max
            // ratio beyond that level. Example at level 6 with defaults: t = 0, and 0.05 × 50 rows
            // = 2.5, truncated to 2 empty rows.
            maxEmptyCount = (int)(Mathf.Lerp(minEmptyBlockRatio, maxEmptyBlockRatio, (currentLevel - emptyBlocksStartLevel) / (float)(emptyBlockMaxLevel - emptyBlocksStartLevel)) * totalBlocksCount);
        }

        int maxSpikeCount = 0;
        if (currentLevel >= spikeBlocksStartLevel)
        {
            maxSpikeCount = (int)(Mathf.Lerp(minSpikeBlockRatio, maxSpikeBlockRatio, (currentLevel - spikeBlocksStartLevel) / (float)(spikeBlockMaxLevel - spikeBlocksStartLevel)) * totalBlocksCount);
        }

        int maxCrackCount = 0;
        if (currentLevel >= crackBlocksStartLevel)
        {
            maxCrackCount = (int)(Mathf.Lerp(minCrackBlockRatio, maxCrackBlockRatio, (currentLevel - crackBlocksStartLevel) / (float)(crackBlockMaxLevel - crackBlocksStartLevel)) * totalBlocksCount);
        }

        List<int> allIndices = new List<int>();
        int firstIndex = (int)(0.2f * totalBlocksCount);
        // Only rows from 20% to 98% of the course can hold hazards; with 40 rows that is indices 8
        // to 39, giving 32 candidates.
        int lastIndex = (int)(0.98f * totalBlocksCount);
        for (int i = firstIndex; i <= lastIndex; i++)
        {
            allIndices.Add(i);
        }
        
        //instantiate general blocks
        List<int> emptyIndicesList = GetRandomIndices(allIndices, maxEmptyCount);
        // Each call removes its picks from allIndices, so empty, spike and cracked rows never
        // coincide.
        List<int> spikeIndicesList = GetRandomIndices(allIndices, maxSpikeCount);
        List<int> crackIndicesList = GetRandomIndices(allIndices, maxCrackCount);

        for (int i = 0; i < totalBlocksCount; i++)
        {
            // Row progress runs from 0 at the first row to 1 at the last and is compared with the
            // segment ratios below.
            float currFactor = i / (totalBlocksCount - 1f);
            if (currentSegmentIndex >= segments.Count)
            {
                // If the segments run out before all rows are built, the course ends early and the
                // finish line sits after the last row built.
                break;
            }
            stairInstances.Add(new StairGroup());

            int minNeg = segments[currentSegmentIndex].minNegative;
            int maxNeg = segments[currentSegmentIndex].maxNegative;
            int minPos = segments[currentSegmentIndex].minPositive;
            int maxPos = segments[currentSegmentIndex].maxPositive;

            // The int overload of Random.Range excludes its maximum, so the + 1 makes maxNeg and
            // maxPos reachable.
            int negCount = Random.Range(minNeg, maxNeg + 1);
            int posCount = Random.Range(minPos, maxPos + 1);
            // Columns not taken by negative or positive stairs become neutral; for example, 4
            // columns with 1 negative and 2 positive leave 1 neutral.
            int neutralCount = totalBlocksX - negCount - posCount;
            int emptyCount = 0, spikeCount = 0, crackCount = 0;

            if (emptyIndicesList.Contains(i))
            {
                // A hazard takes the place of one stair in its row, preferring a negative one,
                // then a neutral one, then a positive one.
                if (negCount > 0) { negCount--; }
                else if (neutralCount > 0) { neutralCount--; }
                else if (posCount > 0) { posCount--; }
                emptyCount++;
        
            }
            if (spikeIndicesList.Contains(i))
            {
                if (negCount > 0) { negCount--; }
                else if (neutralCount > 0) { neutralCount--; }
                else if (posCount > 0) { posCount--; }
                spikeCount++;
            }
            if (crackIndicesList.Contains(i))
            {
                if (negCount > 0) { negCount--; }
                else if (neutralCount > 0) { neutralCount--; }
                else if (posCount > 0) { posCount--; }
                crackCount++;

            }

            int[] neg = new int[negCount];
            int[] pos = new int[posCount];
            int[] neutral = new int[neutralCount];
            int[] empty = new int[emptyCount];
            int[] spike = new int[spikeCount];
            int[] crack = new int[crackCount];

            // Each FillRandomPositions call takes its columns out of this shared list, so the
            // blocks in a row get distinct columns.
            List<int> positionIndices = new List<int>() { 0, 1, 2, 3 };
            FillRandomPositions(neg, positionIndices);
            FillRandomPositions(pos, positionIndices);
            FillRandomPositions(neutral, positionIndices);
            if(emptyCount > 0) FillRandomPositions(empty, positionIndices);
            if(spikeCount > 0) FillRandomPositions(spike, positionIndices);
            if (crackCount > 0) FillRandomPositions(crack, positionIndices);


            InstantitateBlocks(neg, StairType.Decremental, new Vector3(0, yPos, zPos), i, currentColors.decrementalColor);
            // Only incremental stairs count toward maxPayout; InstantitateBlocks returns the
            // highest score among the blocks it created.
            maxPayout += InstantitateBlocks(pos, StairType.Incremental, new Vector3(0, yPos, zPos), i, currentColors.incrementalColor);
            InstantitateBlocks(neutral, StairType.Normal, new Vector3(0, yPos, zPos), i, currentColors.normalColor);
            
            if (emptyCount > 0) InstantitateBlocks(empty, StairType.Empty, new Vector3(0, yPos, zPos), i, Color.black);
            if (spikeCount > 0) InstantitateBlocks(spike, StairType.Spike, new Vector3(0, yPos, zPos), i, Color.black);
            if (crackCount > 0) InstantitateBlocks(crack, StairType.Cracked, new Vector3(0, yPos, zPos), i, currentColors.incrementalColor);

            // A segment is left once progress passes its cumulative share. With 40 rows and a
            // first levelRatio of 0.2, 8/39 ≈ 0.205 > 0.2, so row 8 is the last row built with
            // segment 0.
            if (currFactor > nextYPosFirstElement + segments[currentSegmentIndex].levelRatio)
            {
                nextYPosFirstElement += segments[currentSegmentIndex].levelRatio;
                currentSegmentIndex++;
            }

            zPos += blockZSeparation;
            yPos += incrementY;
        }

        finishLine.transform.position = new Vector3(0, yPos, zPos);

        // With defaults, level 3 aims for 50 + 5 × 2 = 60. If maxPayout were 43, the loop would
        // step 60 → 50 → 40, so the target does not exceed it.
        targetScore = startTargetScore + targetScoreIncrement * (currentLevel - 1);
        if (targetScore > maxPayout)
        {
            while (targetScore > maxPayout) { targetScore -= 10; }
        }
        levelSlider.maxValue = targetScore;
        targetScoreText.text = "Target Score: " + targetScore.ToString();
        tssText.text = "Target Score: " + targetScore.ToString();
    }

    public void FillRandomPositions(int[] positionToFill, List<int> positionIndices)
    {
        // With no columns left, the method returns without filling the array.
        if (positionIndices.Count == 0)
        {
            return;
        }
        for (int i = 0; i < positionToFill.Length; i++)
        {
            int ind = Random.Range(0, positionIndices.Count);
            positionToFill[i] = positionIndices[ind];
            positionIndices.RemoveAt(ind);
        }
    }

    /// <summary>
    /// Instantiates one prefab per entry of positionIndices at that column's x and the row's y and
    /// z, tints it, stores it in row groupIndex and passes it its score. Returns the largest score
    /// given, which stays 0 for non-scoring types.
    /// </summary>
    public int InstantitateBlocks(int[] positionIndices, StairType stairType, Vector3 position, int groupIndex, Color color)
    {
        GameObject prefab = null;

        int colorScore = 0;
        int payout = 0;
        int perfectPointIndex = positionIndices.Length;
        int perfectPointPositionInd = 0;
        switch (stairType)
        {
            case StairType.Incremental:
                prefab = positiveStair;
                break;
            case StairType.Decremental:
                prefab = negativeStair;
                break;
            case StairType.Normal:
                prefab = neutralStair;
                // For neutral stairs, one randomly chosen block in the batch gets its perfect
                // point enabled and the rest have it disabled.
                perfectPointPositionInd = Random.Range(0, perfectPointIndex);
                colorScore = 0;
                break;
            case StairType.Empty:
                prefab = emptyStair;
                colorScore = 0;
                break;
            case StairType.Spike:
                prefab = spikeStair;
                colorScore = 0;
                break;
            case StairType.Cracked:
                prefab = crackStair;
                colorScore = 0;
                break;
        }

        for (int i = 0; i < positionIndices.Length; i++)
        {
            int countIncrementPerLevel = 5;
            if (currentLevel >= maxCountScoreIncrementLevel)
            {
                // Integer division raises the scale by one every four levels from
                // maxCountScoreIncrementLevel. With the default of 10, level 13 gives 5 + 4/4 = 6
                // and level 30 gives 5 + 21/4 = 10, which is the clamp ceiling.
                countIncrementPerLevel += ((currentLevel - maxCountScoreIncrementLevel) + 1) / 4;
            }
            countIncrementPerLevel = Mathf.Clamp(countIncrementPerLevel, 1, 10);
            if (stairType == StairType.Incremental)
            {
                // The upper bound is exclusive: a scale of 5 gives incremental scores of 1 to 4.
                // Decremental uses RoundToInt(5 × 0.75) = 4, giving 1 to 3.
                colorScore = Random.Range(1, countIncrementPerLevel);
            }
            else if (stairType == StairType.Decremental)
            {
                colorScore = Random.Range(1, Mathf.RoundToInt(countIncrementPerLevel * 3f / 4f));
            }

            if (colorScore > payout) { payout = colorScore; }

            position.x = xPoints[positionIndices[i]];
            GameObject instantiatedBlock = Instantiate(prefab, levelParent);
            instantiatedBlock.transform.localPosition = position;
            StairObject stairObject = instantiatedBlock.GetComponent<StairObject>();
            // This tests the StairObject's own stairType rather than the stairType argument.
            if (stairObject.meshRenderer != null && stairObject.stairType != StairType.Empty && stairObject.stairType != StairType.Spike)
            {
                stairObject.meshRenderer.material.color = color;
            }
            if (stairType == StairType.Normal && i == perfectPointPositionInd && stairObject.perfectPoint != null)
            {
                stairObject.perfectPoint.SetActive(true);
            }
            else if (stairType == StairType.Normal && stairObject.perfectPoint != null)
            {
                stairObject.perfectPoint.SetActive(false);
            }
            // When called from GenerateWorld, the row's StairGroup has already been added, so
            // groupIndex is valid here.
            stairInstances[groupIndex].stairs.Add(stairObject);
            stairObject.SetUp(this, colorScore);
        }
        return payout;
    }

    public void OnNormalStairPerfect()
    {
        totalConsecutivePerfects++;
        // Each perfect raises the pitch by 0.05 until OnStairJumped sets it back to 1.
        perfSource.pitch += 0.05f;
        perfText.text = "Perfect \n x" + totalConsecutivePerfects.ToString();
        // Deactivating and then reactivating the popup makes it go through enabling again, so it
        // replays on every perfect.
        perfPop.SetActive(false);
        perfPop.SetActive(true);
        Instantiate(perfPart, playerTrans.position, Quaternion.identity);
        if (totalConsecutivePerfects >= feverPerfects && !feverMode)
        {
            if (canVib)
            {
                Handheld.Vibrate();
            }
            if (canSound)
            {
                p5Source.PlayOneShot(perf5);
            }
            feverMode = true;
            int index = GetIndexOfStairWithPosition(player.transform.position.z);
            StartCoroutine(OnFeverMode(index, consecutiveDelay));
            camAnim.Play("camFever", -1, 0);
            lines.SetActive(false);
            lines.SetActive(true);
        }
    }

    public int GetIndexOfStairWithPosition(float z)
    {
        for (int i = 0; i < stairInstances.Count; i++)
        {
            // Returns the first row whose first stair lies beyond z in world space, or row 0 when
            // none does; each group must hold at least one stair.
            if (stairInstances[i].stairs[0].transform.position.z > z)
            {
                return i;
            }
        }
        return 0;
    }

    /// <summary>
    /// Sends a wave forward from startIndex that turns decremental stairs to the incremental
    /// colour, one row per consecutiveDelay. It then holds and sends the wave back from the last
    /// row, restoring them.
    /// </summary>
    IEnumerator OnFeverMode(int startIndex, float consecutiveDelay)
    {
        for (int i = startIndex; i < stairInstances.Count; i++)
        {
            foreach (StairObject stairObj in stairInstances[i].stairs)
            {
                if (stairObj.stairType == StairType.Decremental)
                {
                    stairObj.OnFeverAffected();
                    stairObj.isFeverAffected = true;
                    stairObj.LerpColorTo(currentColorTheme.incrementalColor, transitionDelay);
                    stairObj.UpdateScoreDisplay();
                }
            }
            yield return new WaitForSeconds(consecutiveDelay);

        }

        // Pads the fever out to feverTimePeriod. With the defaults (5 s and 0.5 s) and 6 rows
        // left, the wave took 3 s, so it waits 2 s more; with 20 rows left the result is negative
        // and only one frame passes.
        float waitTime = feverTimePeriod - consecutiveDelay * (stairInstances.Count - startIndex);
        if (waitTime > 0)
        {
            yield return new WaitForSeconds(waitTime);
        }
        else
        {
            yield return null;
        }

        // OnFeverAffected is called only on the way forward; this pass clears isFeverAffected and
        // restores the colour.
        for (int i = stairInstances.Count - 1; i >= startIndex; i--)
        {
            foreach (StairObject stairObj in stairInstances[i].stairs)
            {
                if (stairObj.stairType == StairType.Decremental)
                {
                    stairObj.isFeverAffected = false;
                    stairObj.LerpColorTo(currentColorTheme.decrementalColor, transitionDelay);
                    stairObj.UpdateScoreDisplay();
                }
            }
            yield return new WaitForSeconds(consecutiveDelay);
        }
        // Only from here on can another streak start a new fever.
        feverMode = false;
    }

    public void OnStairJumped(int scoreToAdd, StairType stairType)
    {
        // A landing on any non-Normal stair ends the perfect streak and resets the pitch.
        if (totalConsecutivePerfects > 0 && stairType != StairType.Normal)
        {
            totalConsecutivePerfects = 0;
            sStatus.SetActive(false);
            perfSource.pitch = 1;
        }
        currentScore += scoreToAdd;
        scoreDisplay.text = currentScore.ToString();
       

        // A score of zero leaves the total unchanged and shows no popup.
        if (scoreToAdd > 0)
        {
            scoreStatus.color = greenCol;
            scoreStatus.text = "+" + scoreToAdd.ToString();
            sStatus.SetActive(false);
            sStatus.SetActive(true);
        }
        else if (scoreToAdd < 0)
        {
            scoreStatus.color = redCol;
            scoreStatus.text = scoreToAdd.ToString();
            sStatus.SetActive(false);
            sStatus.SetActive(true);
        }

        // The total turns green once the target is reached and red while it is below zero;
        // otherwise it uses the colour captured by StartLevel.
        if (currentScore >= targetScore)
        {
            scoreDisplay.color = greenCol;

        }
        else if (currentScore < 0)
        {
            scoreDisplay.color = redCol;
        }
        else
        {
            scoreDisplay.color = lastCol;
        }

    }

    /// <summary>
    /// Changes only the total and its text, with no popup, colour change or streak reset.
    /// </summary>
    public void AddScore(int scoreToAdd)
    {
        currentScore += scoreToAdd;
        scoreDisplay.text = currentScore.ToString();
    }

    public void OnWrongStep()
    {
        if (canSound)
        {
            perfSource.PlayOneShot(gOver);
        }
        wsNum.text = currentScore.ToString();
        wsTs.text = "Target Score: " + targetScore;
        wsPanel.SetActive(true);
        camAnim.Play("camOver", -1, 0);

        //game analytics
        GameAnalytics.NewProgressionEvent(GAProgressionStatus.Fail, "Numeric_Stairs_1.0.7", currentScore);
    }

    public void OnFinishLine()
    {
        if (canVib)
        {
            Handheld.Vibrate();
        }
        // Reaching the target saves currentLevel + 1 and reloads this scene after 4 s, so the next
        // Awake builds the following level; otherwise the fail panel is shown and the level stays
        // the same.
        if (currentScore >= targetScore)
        {
            if (canSound)
            {
                confettiSource.PlayOneShot(confetti);
            }
            confettiPart.SetActive(true);
            PlayerPrefs.SetInt(PrefsKeys.current_level, currentLevel+1);
            PlayerPrefs.Save();
            StartCoroutine(Passed());

            //game analytics
            GameAnalytics.NewProgressionEvent(GAProgressionStatus.Complete, "Numeric_Stairs_1.0.7", currentScore);
        }
        
        if(currentScore < targetScore)
        {
            if (canSound)
            {
                perfSource.PlayOneShot(gOver);
            }
            goLf.text = "Level " + currentLevel + " Failed";
            num.text = currentScore.ToString();
            goTs.text = "Target Score: "+ targetScore;
            goPanel.SetActive(true);
            camAnim.Play("camOver", -1, 0); 

            //game analytics
            GameAnalytics.NewProgressionEvent(GAProgressionStatus.Fail, "Numeric_Stairs_1.0.7", currentScore);

        }
    }

    IEnumerator Passed()
    {
        yield return new WaitForSeconds(4);
        SceneManager.LoadScene(SceneManager.GetActiveScene().buildIndex);
    }

    public void Retry()
    {
        SceneManager.LoadScene(SceneManager.GetActiveScene().buildIndex);
    }

    /// <summary>
    /// Also records the score text's current colour as lastCol, the neutral colour that
    /// OnStairJumped falls back to.
    /// </summary>
    public void StartLevel()
    {
        player.startMoving = true;
        player.rbody.useGravity = false;
        currentScore = 0;
        scoreDisplay.text = currentScore.ToString();
        instAnim.Play("InsFade",-1,0);
        lastCol = scoreDisplay.color;
    }
}
