/*
 * Keeps this object turned toward a target. Start snaps it straight at the target once.
 * LateUpdate, which runs after all Update calls, then either eases the rotation toward the target
 * or, with smooth off, sets the rotation outright and fades alpha according to distance.
 */
using UnityEngine;

[AddComponentMenu("Camera-Control/Smooth Look At CS")]
public class SmoothLookAt : MonoBehaviour
{
    public Transform target;
    Color color;
    private Transform _myTransform; // cache transform ref for player obj
    public float damping = 6.0f;
    public bool smooth = true;
    public float minDistance = 10.0f;
    public string property = string.Empty;
    float alpha = 1.0f;

    void Awake()
    {
        _myTransform = transform;
    }

    void Start()
    {
        Quaternion rotation = Quaternion.LookRotation(target.position - _myTransform.position);
        _myTransform.rotation = rotation;
    }

    void Update()
    {
    }

    void LateUpdate()
    {
        if (target)
        {
            if (smooth)
            {
                // Look at and dampen the rotation
                Quaternion rotation = Quaternion.LookRotation(target.position - _myTransform.position);
                // Each frame covers a fraction deltaTime*damping of the remaining angle, e.g.
                // 0.016*6 ≈ 0.1 at 60 fps; Slerp clamps larger fractions to a full snap.
                _myTransform.rotation = Quaternion.Slerp(_myTransform.rotation, rotation, Time.deltaTime * damping);
            }
            else
            {
                // Maps the local -Z axis, not +Z, onto the direction to the target.
                _myTransform.rotation = Quaternion.FromToRotation(-Vector3.forward, (target.position - _myTransform.position).normalized);
                float dist = Vector3.Distance(target.position, _myTransform.position);
                if (dist < minDistance)
                {
                    alpha = Mathf.Lerp(alpha, 0, Time.deltaTime * 2);
                }
                else
                {
                    alpha = Mathf.Lerp(alpha, 1, Time.deltaTime * 2);
                }
            }
        }
    }
}
