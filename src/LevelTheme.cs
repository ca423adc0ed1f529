/*
 * Holds the camera, sky, gradient sprites and block materials and colours used for level themes.
 */
using UnityEngine;

public class LevelTheme : MonoBehaviour
{
    private int themeNum;

    [Header("Main Camera")]
    public Camera mainCam;
    public SpriteRenderer fakeSky;

    [Header("Gradient Bgs")]
    public Sprite redGrad;
    public Sprite greenGrad;
    public Sprite blueGrad;

    [Header("Positive Block")]
    public Material pbm;
    public Color pReg, pGreen, pBlue;

    [Header("Negative Block")]
    public Material nbm;
    public Color nRed, nGreen, nBlue;

    

    void Awake()
    {
    }
    
    public void changeTheme()
    {
        // The int overload excludes the upper bound, so themeNum is 0 or 1.
        themeNum = UnityEngine.Random.Range(0, 2);

       if(themeNum == 0)
        {
            
        }
    }
}
