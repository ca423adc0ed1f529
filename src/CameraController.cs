/*
 * Trails the target up the stairs: each physics step, while enableFollow holds, it keeps its own x
 * and takes the target's z. Height comes from how many steps deep the target is, then it smooths
 * toward that point plus followOffset.
 */
using UnityEngine;

public class CameraController : MonoBehaviour
{
    
    public Transform target;
    public LevelManager levelManager;
    public Vector3 followOffset;
    public bool enableFollow = true;
    public float smoothTime = 0.5f;

    private Vector3 velocity;

    void Start()
    {
    }

    void FixedUpdate()
    {
        if(enableFollow)
        {
            Vector3 targetPos = transform.position;

            float _z = target.position.z;
            float _val = _z / levelManager.blockZSeparation;
            
            // For example, z 6 with separation 2 and incrementY 0.5 gives y 1.5.
            targetPos.y = _val * levelManager.incrementY;
            targetPos.z = target.position.z;

            targetPos += followOffset;

            transform.position = Vector3.SmoothDamp(transform.position, targetPos, ref velocity, smoothTime);
        }
    }
}
