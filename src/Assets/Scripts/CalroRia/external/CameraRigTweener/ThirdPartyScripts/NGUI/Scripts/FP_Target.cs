/* Football Player Target
 * 
 * A generic class that allows a player to have a target they are chasing.
 */

using UnityEngine;

/// <summary>
/// Records what a player is chasing: a fixed position, a transform or a waypoint. TargetPos reports
/// that position, and each SetTarget overload switches the type and recomputes a catch offset. It
/// needs an FP_Controller_Base on the same object, which Awake caches.
/// </summary>
public class FP_Target : MonoBehaviour {

    public enum TargetTypes { PositionTarget, TransformTarget, WaypointTarget };

    public TargetTypes _targetType;

    // Cached components
    FP_Controller_Base _controller;

    WayPoint _wayPointTarget;
    [SerializeField]
    Transform _transformTarget;
    [SerializeField]
    Vector3 _positionTarget = Vector3.zero;
    /// <summary>
    /// Recomputed by every SetTarget overload through CalculateTargetOffset.
    /// </summary>
    Vector3 _targetOffset = Vector3.zero;
    public Transform OffsetIndicator;


    // Helper methods (UI related, useful for debugging).
    void dummy()
    {
        Debug.Log(_targetOffset.ToString());
    }

    void Awake()
    {
        _controller = GetComponent<FP_Controller_Base>();
    }

    void Start()
    {
    }

    void OnEnable()
    {
    }

    // Properties

    public Transform TransformTarget
    {
        get { return _transformTarget; }
        set { _transformTarget = value; }
    }

    // Targeting
    public Vector3 TargetPos()
    {
        // A transform target is reported 2 units ahead in z; a missing transform or an unknown
        // type gives Vector3.zero.
        Vector3 v = Vector3.zero;
        switch (_targetType)
        {
            case TargetTypes.WaypointTarget:
                v = _wayPointTarget.WayPointPosition;
                break;
            case TargetTypes.TransformTarget:
                if (_transformTarget != null)
                    v = _transformTarget.position + new Vector3(0f, 0f, 2);
                else
                    v = Vector3.zero;
                break;
            case TargetTypes.PositionTarget:
                v = _positionTarget;
                break;
            default:
                v = Vector3.zero;
                break;
        }

        return v;
    }

    public WayPoint WayPointTarget
    {
        get { return _wayPointTarget; }
        set { _wayPointTarget = value; }
    }

    /// <summary>
    /// t must not be null, because its position is read right away.
    /// </summary>
    public void SetTarget(Transform t)
    {
        _targetType = TargetTypes.TransformTarget;
        _transformTarget = t;

        _targetOffset = CalculateTargetOffset(t.position);
        ShowOffsetIndicator();
    }

    public void SetTarget(Vector3 p)
    {
        _targetType = TargetTypes.PositionTarget;

        _positionTarget = p;
        _targetOffset = CalculateTargetOffset(p);
        ShowOffsetIndicator();
    }

    public void SetTarget(WayPoint wp)
    {
        SetTarget(wp, Color.green);
    }

    public void SetTarget(WayPoint wp, Color indicatorColor)
    {
        _targetType = TargetTypes.WaypointTarget;

        _wayPointTarget = wp;
        _targetOffset = CalculateTargetOffset(wp.WayPointPosition);
        ShowOffsetIndicator(indicatorColor);
    }

    void ShowOffsetIndicator()
    {
        ShowOffsetIndicator(Color.green);
    }

    void ShowOffsetIndicator(Color indicatorColor)
    {
    }

    /// <summary>
    /// Moves the pivot to the origin, rotates, then moves back. For example, point (1,0,0) around
    /// the origin by Euler(0,90,0) gives (0,0,-1).
    /// </summary>
    public static Vector3 RotateAroundPoint(Vector3 pointToRotate, Vector3 pivot, Quaternion angle)
    {
        Vector3 point = pointToRotate - pivot;
        point = angle * point;
        point += pivot;
        return point;
    }


    /// <summary>
    /// Places a point on the target-to-player line, at a distance equal to the length of the catch
    /// offset, then rotates it around the target by the offset's yaw from +z.
    /// </summary>
    Vector3 CalculateTargetOffset(Vector3 targetPosition)
    {

        // Distance from offset to center of player;
        float offsetMagnitudeFromCenter = _controller.CurrentCatchOffsetPosition.MakePlanar().magnitude;

        // Figure out Direction vector.
        Vector3 dirVect = transform.position - targetPosition;

        // Where on the target's vector does the offset end up?
        Vector3 endPoint = targetPosition + dirVect.normalized * offsetMagnitudeFromCenter;
        Vector3 offset = _controller.CurrentCatchOffsetPosition;

        // Vector3.Angle is unsigned, so the sign comes from offset.x. For example, (1,0,0) gives
        // 90 and (-1,0,0) gives -90.
        float theta = Vector3.Angle(new Vector3(0f, 0f, 1f), offset);
        // Conditions to establish the offset angle theta from positive z-axis.
        if (offset.x < 0)
        {
            theta = -theta;
        }
        else if (offset.x == 0)
        {
            // With x at zero the offset points straight along z, so theta is pinned to 0 or 180.
            if (offset.z >= 0)
            {
                theta = 0;
            }
            else
            {
                theta = 180;
            }
        }

        return RotateAroundPoint(endPoint, targetPosition, Quaternion.Euler(0, theta, 0));
    }
}
