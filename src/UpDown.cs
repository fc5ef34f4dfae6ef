/*
 * Bobs and spins objects that carry ECS_UpDown, through a component system. Each active object is
 * set up once, in OnStartRunning or on its first active update. Setup gives it start and end
 * heights, a random phase, a random starting angle and a random cycle duration within
 * singleCycleDuration. Each frame its local position ping-pongs between the two heights along
 * verticalMotion. It also turns a full circle about local Z per cycle along rotationMotion, on top
 * of a fixed 90 degree X tilt.
 */
using Unity.Entities;
using UnityEngine;

public class ECS_UpDown : MonoBehaviour
{
    /// <summary>
    /// Minimum (x) and maximum (y) seconds for one cycle. The duration is drawn between them, and
    /// the phase offset is drawn between 0 and y.
    /// </summary>
    public Vector2 singleCycleDuration = new Vector2(1f, 3f);
    public float verticalDisplacement = 1f;
    public AnimationCurve verticalMotion = AnimationCurve.Constant(0f, 1f, 1f);
    public AnimationCurve rotationMotion = AnimationCurve.Constant(0f, 1f, 1f);

    [HideInInspector]
    public float duration;
    [HideInInspector]
    public Vector3 startPosition;
    [HideInInspector]
    public Vector3 endPosition;

    [HideInInspector]
    public float randomTimeOffset = 0f;
    [HideInInspector]
    public float rotationOffset = 0f;
    [HideInInspector]
    public float rotationTime = 0f;

    public bool isInitialized = false;
}

public class UpDownSystem : ComponentSystem
{
    struct Components
    {
        public ECS_UpDown upDown;
        public Transform transform;
    }

    protected override void OnStartRunning()
    {
        base.OnStartRunning();
        foreach (var upDown in GetEntities<Components>())
        {
            if(upDown.transform.gameObject.activeSelf)
            {
                upDown.upDown.startPosition = upDown.transform.localPosition;
                upDown.upDown.endPosition = upDown.upDown.startPosition + Vector3.up * upDown.upDown.verticalDisplacement;
                upDown.upDown.randomTimeOffset = Random.Range(0f, upDown.upDown.singleCycleDuration.y);
                // Integer overload: the starting angle is a whole number of degrees from 0 to 359.
                upDown.upDown.rotationOffset = Random.Range(0, 360);
                upDown.upDown.duration = Random.Range(upDown.upDown.singleCycleDuration.x, upDown.upDown.singleCycleDuration.y);
                upDown.upDown.isInitialized = true;
            }
        }
    }

    protected override void OnUpdate()
    {
        float time = Time.time;
        float deltaTime = Time.deltaTime;

        float t;
        ECS_UpDown upDown = null;
        foreach (var entity in GetEntities<Components>())
        {
            if(entity.transform.gameObject.activeSelf && entity.upDown.isInitialized)
            {
                upDown = entity.upDown;
                // PingPong over the duration rises from 0 to 1 and falls back. For example, a
                // duration of 2 and a time of 3 give 1, so t is 0.5.
                t = Mathf.PingPong(time + entity.upDown.randomTimeOffset + float.Epsilon, upDown.duration) / upDown.duration;
                upDown.transform.localPosition = Vector3.Lerp(upDown.startPosition, upDown.endPosition, upDown.verticalMotion.Evaluate(t));

                // Rotation keeps its own timer, reset once it passes the duration, so it runs
                // apart from the Time.time-based bobbing phase.
                if (upDown.rotationTime > entity.upDown.duration)
                    upDown.rotationTime = 0;

                upDown.transform.localRotation = Quaternion.Euler(90f, 0f, Mathf.Lerp(upDown.rotationOffset, 360f + upDown.rotationOffset, upDown.rotationMotion.Evaluate(upDown.rotationTime / entity.upDown.duration)));
                upDown.rotationTime += deltaTime;
            }
            else
            {
                if(entity.transform.gameObject.activeSelf)
                {
                    entity.upDown.startPosition = entity.transform.localPosition;
                    entity.upDown.endPosition = entity.upDown.startPosition + Vector3.up * entity.upDown.verticalDisplacement;
                    entity.upDown.randomTimeOffset = Random.Range(0f, entity.upDown.singleCycleDuration.y);
                    entity.upDown.rotationOffset = Random.Range(0, 360);
                    entity.upDown.duration = Random.Range(entity.upDown.singleCycleDuration.x, entity.upDown.singleCycleDuration.y);
                    entity.upDown.isInitialized = true;
                }
            }
        }
    }
}
