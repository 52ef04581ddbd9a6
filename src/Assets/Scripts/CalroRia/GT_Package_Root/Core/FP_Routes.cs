/* Football Player Routes
 * 
 * Script that control's a gameobject's current list of Routes
 * and returns their next expected route target position.
 */

using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Keeps one player's route as a list of WayPoint objects, loaded from the Routes table or built by
/// a swipe reroute, plus a cursor into that list. It draws the route on the field as a RageSpline
/// line with an arrowhead. It also reacts to messenger events: the route is shown just after
/// PreSnapStart and hidden on a pass, scramble, down, timeout, sudden death, game over or quit.
/// </summary>
public class FP_Routes : MessengerEnabledBehavior
{
    public enum RouteType { In10, Out10, Post, Flag, Hook10, TestingRoute, OutAndUp, CrazyRoute, QuickSlantLeft, QuickSlantRight };
    /// <summary>
    /// Read only by flipRoute, which turns it into a -1 or 1 multiplier.
    /// </summary>
    public bool RouteFlipper;

    /// <summary>
    /// RouteTarget and NextTarget index into this list with the shared cursor; Reset clears it.
    /// </summary>
    List<Vector3> _routePositions;
    /// <summary>
    /// The route that is walked and drawn: element 0 is the start point, and the last element is
    /// the end, whose depth ScaleCorrectWaypoint uses to decide on compression.
    /// </summary>
    List<WayPoint> _routeWayPoints;

    /// <summary>
    /// The spline and the arrowhead are instances created by ShowRoute and destroyed by HideRoute,
    /// so a null spline means no route is on screen.
    /// </summary>
    RageSpline _routeSpline;
    Transform _routeTip;

    FP_Controller_Base _player;

    public int _route = 1;
    /// <summary>
    /// Cursor shared by RouteTarget, NextTarget and NextWayPoint; -1 marks running off the end of
    /// the position list, and Reset and both SetRoute forms put it back to 0.
    /// </summary>
    int _currentWayPoint = -1;

    /// <summary>
    /// Chosen from the object's name in ShowRoute; it sets the line's height offset and its color.
    /// </summary>
    enum RouteAssignment
    {
        x,
        y,
        z
    }
    enum LeftOrRight
    {
        Center,
        Left,
        Right
    }

    void Start()
    {
        // Cached once here; the hook and comeback reroutes read its velocity and tolerate null.
        if (_player == null)
        {
            _player = gameObject.GetComponent<FP_Controller_Base>();
        }

        Reset();
    }

    /// <summary>
    /// Existing list instances are cleared instead of replaced, so a list already obtained from
    /// RoutePositions sees the same, now empty, contents.
    /// </summary>
    void Reset()
    {
        if (_routePositions == null)
        {
            _routePositions = new List<Vector3>();
        }
        else
        {
            _routePositions.Clear();
        }

        if (_routeWayPoints == null)
        {
            _routeWayPoints = new List<WayPoint>();
        }
        else
        {
            _routeWayPoints.Clear();
        }

        _currentWayPoint = 0;
    }

    public List<Vector3> RoutePositions
    {
        get { return _routePositions; }
    }

    public int CurrentRouteTargetNum
    {
        get { return _currentWayPoint; }
    }

    public int Route
    {
        get
        {
            return _route;
        }
        set
        {
            _route = value;
        }
    }

    int flipRoute
    {
        get
        {
            if (RouteFlipper)
                return -1;
            else
                return 1;
        }
    }

    /// <summary>
    /// Draws the current waypoints once: an existing spline makes this return at once, so a redraw
    /// needs HideRoute first. The first waypoint is drawn unscaled, later ones go through
    /// ScaleCorrectWaypoint, and the arrowhead sits on the final point facing along the last
    /// segment.
    /// </summary>
    public void ShowRoute()
    {
        if (_routeSpline != null)
            return;

        RouteAssignment routeAssignment = RouteAssignment.x;
        // "Y_" is checked first, so a name containing both markers is treated as y.
        if (transform.name.Contains("Y_"))
            routeAssignment = RouteAssignment.y;
        else if (transform.name.Contains("Z_"))
            routeAssignment = RouteAssignment.z;

        // Y routes sit 0.012 and Z routes 0.015 above X routes, so overlapping lines of different
        // assignments don't share one height.
        float routeYOffset = 0.0f;

        if (routeAssignment == RouteAssignment.y)
            routeYOffset = 0.012f;
        if (routeAssignment == RouteAssignment.z)
            routeYOffset = 0.015f;

        if (_routeSpline == null)
        {
            _routeSpline = Resources.Load("Routes/Route", typeof(RageSpline)) as RageSpline;
            _routeSpline = Instantiate(_routeSpline) as RageSpline;

            Vector3 pos = _routeSpline.transform.position;
            pos.y += routeYOffset;

            _routeSpline.transform.position = pos;

            _routeSpline.transform.parent = Settings.InstacesRootTransform();
        }

        if (_routeTip == null)
        {
            _routeTip = Resources.Load("Routes/FieldArrowhead", typeof(Transform)) as Transform;
            _routeTip = Instantiate(_routeTip) as Transform;
            Vector3 rTipPosition = _routeTip.transform.position;
        }

        _routeSpline.ClearPoints();
        Vector3 tangentStart = Vector3.zero;
        Vector3 tangentFinish = Vector3.zero;
        // Overwritten on every pass; after the loop it holds the final drawn point, which places
        // the arrowhead.
        Vector3 currentPos = new Vector3(0.0f, 0.03f, 0.0f);

        for (int i = 0; i < _routeWayPoints.Count; i++)
        {
            if (i > 0)
                currentPos = ScaleCorrectWaypoint(_routeWayPoints[i]).WayPointPosition;
            else
                currentPos = _routeWayPoints[i].WayPointPosition;

            currentPos.y += routeYOffset;
            _routeSpline.AddPointWorldSpace(i, currentPos, tangentStart, tangentFinish);
        }

        // Needs at least two waypoints. The reroutes always add a start and an end, so they meet
        // this.
        Vector3 lastWaypoint = ScaleCorrectWaypoint(_routeWayPoints[_routeWayPoints.Count - 2]).WayPointPosition;
        Vector3 routeDir = currentPos - lastWaypoint;
        float routeRotOffset = 0.0f;

        // Vector3.Angle is unsigned (0 to 180), so it is negated for leftward routes. For example,
        // a direction of (-1,0,1) gives 45, which becomes -45 degrees of yaw.
        float angleBetween = Vector3.Angle(Vector3.forward, routeDir.normalized);
        if (routeDir.x < 0)
        {
            angleBetween *= -1;
        }
        // The arrowhead keeps the spline's height rather than the offset point's height.
        _routeTip.position = new Vector3(currentPos.x, _routeSpline.transform.position.y, currentPos.z);
        _routeTip.localRotation = Quaternion.Euler(0, (angleBetween + routeRotOffset), 0);

        Color routeColor = GT_Colors.XRoute;
        Color arrowColor = GT_Colors.XRoute;

        if (routeAssignment == RouteAssignment.y)
        {
            routeColor = GT_Colors.YRoute;
            arrowColor = GT_Colors.YRoute;
        }
        if (routeAssignment == RouteAssignment.z)
        {
            routeColor = GT_Colors.ZRoute;
            arrowColor = GT_Colors.ZRoute;
        }

        _routeSpline.GetComponent<MeshRenderer>().material.color = routeColor;
        _routeTip.gameObject.GetComponentInChildren<Renderer>().material.color = arrowColor;

        _routeTip.gameObject.GetComponentInChildren<Renderer>().enabled = true;
        _routeSpline.RefreshMesh();
    }

    /// <summary>
    /// Unity's equality treats a destroyed object as null, so after this the next ShowRoute builds
    /// fresh instances. The arrowhead is only touched when a spline exists.
    /// </summary>
    public void HideRoute()
    {
        if (_routeSpline == null) return;

        _routeSpline.GetComponent<Renderer>().enabled = false;
        DestroyImmediate(_routeSpline.gameObject);

        _routeTip.GetComponentInChildren<Renderer>().enabled = false;
        DestroyImmediate(_routeTip.gameObject);
    }


    /// <summary>
    /// Returns (-1,-1,-1) as a sentinel whenever the cursor is outside the list, including -1 and
    /// the empty list.
    /// </summary>
    public Vector3 RouteTarget()
    {
        if (_currentWayPoint < 0 || _currentWayPoint > (_routePositions.Count - 1))
        {
            return new Vector3(-1, -1, -1);
        }

        return _routePositions[_currentWayPoint];
    }

    /// <summary>
    /// Advances first and then reads. Past the last entry it returns the sentinel and sets -1, so
    /// the following call starts again at index 0. For example, with 3 positions and the cursor at
    /// 2, the call returns the sentinel; the next call moves from -1 to 0.
    /// </summary>
    public Vector3 NextTarget()
    {
        if (_currentWayPoint < (_routePositions.Count - 1))
        {
            _currentWayPoint++;
            return _routePositions[_currentWayPoint];
        }
        else
        {
            _currentWayPoint = -1;
            return new Vector3(-1, -1, -1);
        }

    }

    public void ResetRoute()
    {
    }

    // Return the next waypoint
    public WayPoint NextWayPoint()
    {
        if (_routeWayPoints.Count == 0)
        {
            SetRoute();
        }

        if (_currentWayPoint < (_routeWayPoints.Count - 1))
        {
            _currentWayPoint++;
        }
        else
        {
            _currentWayPoint = 0;
        }


        WayPoint wp = _routeWayPoints[_currentWayPoint];
        return ScaleCorrectWaypoint(wp);
    }

    /// <summary>
    /// Compresses depths only when the route's last waypoint lies beyond z 57. Each waypoint's
    /// distance from the line of scrimmage is scaled so the last one lands exactly at 57; otherwise
    /// wp is returned as is. For example, with the scrimmage line at 20 and the last point at 77,
    /// scale = 37/57 ≈ 0.649, so a point at 50 moves to 20 + 30·0.649 ≈ 39.5.
    /// </summary>
    public WayPoint ScaleCorrectWaypoint(WayPoint wp)
    {
        float fieldDepth = 57;
        float scale = 1f;
        float losZ = DownAndDistanceController.Instance.LineOfScrimmage;

        if (_routeWayPoints[_routeWayPoints.Count - 1].WayPointPosition.z > fieldDepth)
        {
            scale = (fieldDepth - losZ) / (_routeWayPoints[_routeWayPoints.Count - 1].WayPointPosition.z - losZ);
        }
        else
        {
            return wp;
        }

        float zDist = wp.WayPointPosition.z - losZ;
        zDist *= scale;

        Vector3 scaledPos = wp.WayPointPosition;
        scaledPos.z = DownAndDistanceController.Instance.LineOfScrimmage + zDist;
        wp.WayPointPosition = scaledPos;

        return wp;
    }

    /// <summary>
    /// Empties the waypoint list and resets the cursor without touching the database.
    /// </summary>
    void SetRoute()
    {
        _routeWayPoints = new List<WayPoint>();
        _currentWayPoint = 0;
    }

    public void SetRoute(int routeNum, bool randomize = true)
    {
        SetRoute(routeNum, 1, randomize);
    }

    /// <summary>
    /// Loads the route from this object's current position and restarts the cursor at the first
    /// waypoint.
    /// </summary>
    public void SetRoute(int routeNum, int routeVersion, bool randomize = true)
    {
        _routeWayPoints = RetrieveRouteFromDBForField(routeNum, routeVersion, randomize);
        _currentWayPoint = 0;
    }

    public List<WayPoint> RetrieveRouteFromDB(int routeNumber, int routeVersion, bool randomize = true)
    {
        return RetrieveRouteFromDB(routeNumber, routeVersion, transform.position, randomize);
    }

    public List<WayPoint> RetrieveRouteFromDBForField(int routeNumber, int routeVersion, bool randomize = true)
    {
        return RetrieveRouteFromDB(routeNumber, routeVersion, transform.position, randomize);
    }

    /// <summary>
    /// Each row is a step added to a running position rather than an absolute point, and the list
    /// always begins with a Start waypoint at routeOrigin with speed 1. rDepthVariance is a
    /// fraction of the row's rZPos; for example, rZPos 10 with 0.2 gives a z step anywhere from 8
    /// to 12 when randomized.
    /// </summary>
    public static List<WayPoint> RetrieveRouteFromDB(int routeNumber, int routeVersion, Vector3 routeOrigin, bool randomizeVariance)
    {
        List<WayPoint> routeList = new List<WayPoint>();
        string query = "SELECT * FROM Routes WHERE nRouteID = " + routeNumber.ToString() + " AND nRouteVersion = " + routeVersion.ToString();

        SQLiteQuery queryResult = new SQLiteQuery(DB.Instance.db, query);

        bool mirrored = false;
        // Origins on the positive-x side mirror every x step; an origin at exactly x = 0 is not
        // mirrored.
        if (routeOrigin.x > 0)
        {
            mirrored = true;
        }

        Vector3 currentPos = routeOrigin;
        routeList.Add(new WayPoint(WayPoint.WayPointTypes.Start, currentPos, 1f));
        while (queryResult.Step())
        {
            float variance = (float)queryResult.GetDouble("rZPos");

            float range = (float)queryResult.GetDouble("rDepthVariance");
            range *= variance;

            if (randomizeVariance)
            {
                variance += UnityEngine.Random.Range(-range, range);
            }

            float xVariance = (float)queryResult.GetDouble("rXPos");
            if (mirrored)
            {
                xVariance *= -1;
            }

            currentPos += new Vector3(xVariance, (float)queryResult.GetDouble("rYPos"), variance);

            WayPoint.WayPointTypes type = (WayPoint.WayPointTypes)queryResult.GetInteger("nWaypointType");
            float speed = (float)queryResult.GetDouble("rArrivalSpeed");

            routeList.Add(new WayPoint(type, currentPos, speed));
        }

        // The query handle is released after all rows are read.
        queryResult.Release();
        return routeList;
    }

    /// <summary>
    /// Takes the name from the first version-1 row and returns "NOT FOUND" when there are no rows.
    /// </summary>
    public static string RouteNameFromDB(int routeNumber)
    {
        string query = "SELECT * FROM Routes WHERE nRouteID = " + routeNumber.ToString() + " AND nRouteVersion = 1";

        SQLiteQuery queryResult = new SQLiteQuery(DB.Instance.db, query);

        string routeName = "NOT FOUND";
        if (queryResult.Step())
        {
            routeName = queryResult.GetString("sRouteName");
        }
        queryResult.Release();

        return routeName;
    }


    /// <summary>
    /// Debug lines last 8 seconds and start at the object's position. A segment ending at a
    /// PassThrough waypoint is skipped, but the line still continues from that point.
    /// </summary>
    public void DrawRoute()
    {
        Vector3 lastPosition = transform.position;
        foreach (WayPoint wayPoint in _routeWayPoints)
        {
            if (wayPoint.WayPointType != WayPoint.WayPointTypes.PassThrough)
                Debug.DrawLine(lastPosition, wayPoint.WayPointPosition, Color.gray, 8);
            lastPosition = wayPoint.WayPointPosition;
        }
    }

    /// <summary>
    /// Destroys every RageSpline in the scene, not only the ones this class made.
    /// </summary>
    public static void RemoveAllRoutesInScene()
    {
        RageSpline[] routes = (RageSpline[])FindObjectsOfType(typeof(RageSpline));
        foreach (RageSpline route in routes)
        {
            if (route.gameObject != null)
                Destroy(route.gameObject);
        }
    }

    protected override System.Collections.IEnumerator PreSnapStart()
    {
        yield return new WaitForSeconds(0.1f);
        ShowRoute();
    }

    protected override System.Collections.IEnumerator Passed(Football football)
    {
        HideRoute();
        return base.Passed(football);
    }

    protected override System.Collections.IEnumerator QBScramble(FP_Controller_Base ballCarrier)
    {
        HideRoute();
        yield return null;
    }

    protected override System.Collections.IEnumerator Snapped(Football football)
    {
        yield return null;
    }

    protected override System.Collections.IEnumerator Down(FP_Controller_Base ballCarrier)
    {
        HideRoute();
        yield return null;
    }

    protected override System.Collections.IEnumerator TimeOut()
    {
        HideRoute();
        yield return null;
    }

    /// <summary>
    /// Unlike the other end-of-play handlers, GameOver and GameQuit hide the route one frame after
    /// the event.
    /// </summary>
    protected override System.Collections.IEnumerator GameOver()
    {
        yield return null;
        HideRoute();
    }

    protected override System.Collections.IEnumerator GameQuit()
    {
        yield return null;
        HideRoute();
    }
    protected override System.Collections.IEnumerator SuddenDeathStarted()
    {
        HideRoute();
        yield return null;
    }

    /// <summary>
    /// Each mapped swipe replaces the waypoints with a start at the player's position plus one or
    /// two new end points, then redraws. An unmapped swipe only logs, so ShowRoute redraws the
    /// existing waypoints.
    /// </summary>
    public void SetRedirectRoute(InputController.ControllerInputs direction)
    {
        HideRoute();
        switch (direction)
        {
            case InputController.ControllerInputs.SwipeUp:
                RerouteStreak();
                break;
            case InputController.ControllerInputs.SwipeLeft:
                RerouteSideways(LeftOrRight.Left);
                break;
            case InputController.ControllerInputs.SwipeRight:
                RerouteSideways(LeftOrRight.Right);
                break;
            case InputController.ControllerInputs.SwipeUpLeft:
                ReroutePostFlag(LeftOrRight.Left);
                break;
            case InputController.ControllerInputs.SwipeDownLeft:
                RerouteHookCurl(LeftOrRight.Left);
                break;
            case InputController.ControllerInputs.SwipeDown:
                RerouteComeback();
                break;
            case InputController.ControllerInputs.SwipeUpRight:
                ReroutePostFlag(LeftOrRight.Right);
                break;
            case InputController.ControllerInputs.SwipeDownRight:
                RerouteHookCurl(LeftOrRight.Right);
                break;
            default:
                Debug.Log("Swipe Direction: " + direction.ToString());
                break;
        }

        ShowRoute();
    }

    private void RerouteSideways(LeftOrRight routeDirection)
    {
        AddStartReroutePosition();
        // The end point keeps the player's depth and moves to x = 13 or -13; for example, right
        // gives (13, 0, z).
        int lateralPosition = routeDirection == LeftOrRight.Right ? 13 : -13;
        WayPoint endWayPoint = new WayPoint(WayPoint.WayPointTypes.End, new Vector3(lateralPosition, 0f, transform.position.z), 0f);
        _routeWayPoints.Add(endWayPoint);
    }

    private void ReroutePostFlag(LeftOrRight routeDirection)
    {
        AddStartReroutePosition();

        float goalZ = 14.5f;

        if (routeDirection != LeftOrRight.Right)
        {
            goalZ = -goalZ;
        }


        // Despite its name, goalZ holds the end x, and goalX holds the end depth.
        float distFromGoalZ = goalZ - transform.position.x;


        // tan 45° is 1, so the depth gain equals the lateral distance. For example, a player at x
        // 2 and z 30 going right gives goalZ 14.5, a distance of 12.5, and a depth of 42.5.
        float goalX = Mathf.Abs(Mathf.Tan(Mathf.Deg2Rad * 45) * (distFromGoalZ)) + transform.position.z;

        goalX = Mathf.Min(58, goalX);

        WayPoint.WayPointTypes endType = WayPoint.WayPointTypes.End;
        Vector3 endPoint = new Vector3(goalZ, 0f, goalX);
        WayPoint postFlagWayPoint = new WayPoint();

        // When the end is closer than √128 ≈ 11.3, it becomes PassThrough and another End point 10
        // deeper (capped at 58) is queued. For example, a player at (12, 0, 50) gives an end at
        // (14.5, 0, 52.5), a squared distance of 12.5, and a follow-on at z 58.
        if (Vector3.SqrMagnitude(endPoint - transform.position) < 128)
        {
            endType = WayPoint.WayPointTypes.PassThrough; // drops you all the way back to endzone when too close to endzone.
            float extendedGoal = Mathf.Min(58, goalX + 10); // extend too close to endzone;
            postFlagWayPoint = new WayPoint(WayPoint.WayPointTypes.End, new Vector3(endPoint.x, 0.05f, extendedGoal), 50);
        }


        WayPoint endWayPoint = new WayPoint(endType, endPoint, 0f);
        _routeWayPoints.Add(endWayPoint);

        // Only the close-range branch gives the extra point a nonzero position, since its y is
        // 0.05.
        if (postFlagWayPoint.WayPointPosition != Vector3.zero)
        {
            _routeWayPoints.Add(postFlagWayPoint);
        }
    }

    private void RerouteStreak()
    {
        AddStartReroutePosition();

        float endzoneZ = 58;

        float dist = 20;

        // For example, a player at z 45 gets an end at z 58 rather than 65.
        float goalZ = Mathf.Min(transform.position.z + dist, endzoneZ);


        Vector3 endPoint = new Vector3(transform.position.x, 0, goalZ);
        WayPoint endWayPoint = new WayPoint(WayPoint.WayPointTypes.End, endPoint, 0f);
        _routeWayPoints.Add(endWayPoint);
    }

    /// <summary>
    /// Places the end point back toward the line of scrimmage at 40° from the depth axis.
    /// verticalChange is applied to x and horizontalChange to z. With the default depth of 8, the
    /// shifts are 8·sin40 ≈ 5.14 in x and 8·cos40 ≈ 6.13 in z.
    /// </summary>
    private void RerouteHookCurl(LeftOrRight routeDirection)
    {
        AddStartReroutePosition();

        bool isLeftBased = transform.position.x < 0 ? true : false;

        float lateralDistance = 15;
        float los = DownAndDistanceController.Instance.LineOfScrimmage;
        float depthDistance = 8f;
        float theta = 40;

        float verticalChange = 0;
        float horizontalChange = 0;
        float orientation = routeDirection == LeftOrRight.Left ? -1 : 1;

        if (_player != null)
        {
            // A player moving upfield faster than 5 only drops 3 instead of 8.
            if (_player.Motor.CurrentVelocity.z > 5)
            {
                depthDistance = 3;
            }
        }
        verticalChange = depthDistance * Mathf.Sin(Mathf.Deg2Rad * theta);
        horizontalChange = depthDistance * Mathf.Cos(Mathf.Deg2Rad * theta);

        // When breaking toward the sideline on the player's own side, the x shift is trimmed so
        // |x| stays within 15, and the depth change is recomputed to keep 40°. For example, at x
        // -12 going left: 12 + 5.14 > 15, so x shifts 3 and z shifts 3/tan40 ≈ 3.58.
        if ((routeDirection == LeftOrRight.Left && isLeftBased) ||
            (routeDirection == LeftOrRight.Right && !isLeftBased) )
        {
            if (Mathf.Abs(transform.position.x) + verticalChange > lateralDistance)
            {
                verticalChange = lateralDistance - Mathf.Abs(transform.position.x);
                horizontalChange = verticalChange / Mathf.Tan(theta * Mathf.Deg2Rad);
            }
        }

        // The end depth never goes behind the line of scrimmage.
        Vector3 endPoint = new Vector3(transform.position.x + orientation * verticalChange, 0f, Mathf.Max(transform.position.z- horizontalChange, los));
        WayPoint endWayPoint = new WayPoint(WayPoint.WayPointTypes.End, endPoint, 0f);
        _routeWayPoints.Add(endWayPoint);
    }

    private void RerouteComeback()
    {
        AddStartReroutePosition();

        float depthDistance = 8f;

        if (_player != null)
        {
            if (_player.Motor.CurrentVelocity.z > 5)
            {
                depthDistance = 3;
            }
        }

        float los = DownAndDistanceController.Instance.LineOfScrimmage;

        // Drops straight back by 8 (or 3 when moving fast upfield) but not past the line of
        // scrimmage.
        float goalZ = Mathf.Max(transform.position.z - depthDistance,los);

        Vector3 endPoint = new Vector3(transform.position.x, 0f, goalZ);
        WayPoint endWayPoint = new WayPoint(WayPoint.WayPointTypes.End, endPoint, 0f);
        _routeWayPoints.Add(endWayPoint);
    }

    /// <summary>
    /// Every reroute calls this first: it clears both lists, resets the cursor and adds a Start
    /// waypoint at the player's position with speed 0.
    /// </summary>
    private void AddStartReroutePosition()
    {
        Reset();

        WayPoint startWayPoint = new WayPoint(WayPoint.WayPointTypes.Start, transform.position, 0f);
        _routeWayPoints.Add(startWayPoint);
    }
}
