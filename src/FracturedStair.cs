/*
 * On Awake, tints every child MeshRenderer with the incremental colour of the theme held by the
 * scene's LevelManager.
 */
using UnityEngine;
using System.Collections.Generic;

public class FracturedStair : MonoBehaviour
{
    List<MeshRenderer> renderers = new List<MeshRenderer>();
    void Awake()
    {
        renderers.AddRange(GetComponentsInChildren<MeshRenderer>());
        LevelManager lm = FindObjectOfType<LevelManager>();
        foreach (MeshRenderer mr in renderers)
        {
            mr.material.color = lm.currentColorTheme.incrementalColor;
        }
    }

    // Update is called once per frame
    void Update()
    {

    }
}
