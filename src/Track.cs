/*
 * Builds a BGCurve spline from server bezier data, then places spawn points on it, spawns balls
 * along it and moves them each frame. Init must run first, because it caches the curve and math
 * components and adds the points through ConfigureTrackBezier. PositionSpawnPointAtDistance caches
 * the curve length in m_totalDistance, which CalculateTrackSpeed and the ball creation methods
 * read, so it must be called before them. Update moves every game and example ball by speed times
 * frame time until a BallsCollided event sets m_ballsDead, and nothing here clears that flag
 * again.
 */
using System.Collections.Generic;
using UnityEngine;
using BansheeGz.BGSpline.Curve;
using BansheeGz.BGSpline.Components;
using Core.Events;
using LooperServerObject;
using Core.Utils;

public class Track : MonoBehaviour
{
    /// <summary>
    /// Inventory category key that GetBeat uses to look up the equipped ball prefab.
    /// </summary>
    public const string BEAT_CATEGORY = "beat";

    /// <summary>
    /// Prefab used by CreateEvilBall, which gets no beat colour.
    /// </summary>
    [SerializeField] 
    private Ball m_prefabEvilBall;
    private BansheeGz.BGSpline.Curve.BGCurve m_bgCurve;
    private BansheeGz.BGSpline.Components.BGCcMath m_math;

    /// <summary>
    /// Balls from CreateBall and CreateEvilBall, the only balls ResetBallPositions touches.
    /// </summary>
    private List<Ball> m_gameBalls = new List<Ball>();
    /// <summary>
    /// Translucent preview balls with no collider, made by CreateExmapleBall and destroyed by
    /// RemoveExample.
    /// </summary>
    private List<Ball> m_exampleBalls = new List<Ball>();
    
    private float m_timer;
    /// <summary>
    /// Curve length in world units, set in PositionSpawnPointAtDistance. Until then it is 0, and
    /// CalculateTrackSpeed would also give 0.
    /// </summary>
    private float m_totalDistance = 0;
    private bool m_ballsDead = false;
    
    private LooperServerObject.Level.Track m_serverTrack;
    private LevelBezierInfo.BezierCurve m_serverBezierCurve;

    /// <summary>
    /// Speed in world units per second, set by CalculateTrackSpeed.
    /// </summary>
    private float m_trackSpeed;

    /// <summary>
    /// Arc-length step from the spawn point to a probe point, used only to find which way the arrow
    /// faces.
    /// </summary>
    private const float ARROW_MOVE_DISTANCE = 0.45f;
    /// <summary>
    /// Distance from the spawn point centre at which the arrow is placed.
    /// </summary>
    private const float ARROW_RADIUS = 0.45f;

#region UnityMethods

	public void Awake()
	{   
	    // Paired with the removal in OnDestroy so the static event keeps no reference to a
	    // destroyed track.
	    GameEvents.BallsCollided += HandleBallsCollided;
	}

	public void OnDestroy()
	{   
	    GameEvents.BallsCollided -= HandleBallsCollided;
	}

#endregion

#region EventHandlers

    private void HandleBallsCollided()
    {   
        m_ballsDead = true;
    }

#endregion

#region Private

    private void Start(){
    }
    
#endregion

    /// <summary>
    /// Must be called before any other public method. Scale multiplies every server coordinate, and
    /// the Closed flag is set only after the points are added.
    /// </summary>
    public void Init(LooperServerObject.Level.Track serverTrack, LevelBezierInfo.BezierCurve serverBezierCurve, float scale) {
        m_bgCurve = GetComponent<BGCurve>();
        m_math = m_bgCurve.GetComponent<BGCcMath>();
        m_serverTrack = serverTrack;
        m_serverBezierCurve = serverBezierCurve;
        
        ConfigureTrackBezier(scale);
        
        m_bgCurve.Closed = serverTrack.isClosed;
    }
    
    /// <summary>
    /// Each path element becomes spline points. Element 0 adds both its start and its end, and each
    /// later element adds only its end, so n elements give n+1 points. A point's first control is
    /// the incoming end control, and its second is the next element's start control. At the two
    /// open ends the control equals the point itself. For 3 elements the points are start0, end0,
    /// end1 and end2.
    /// </summary>
    private void ConfigureTrackBezier(float scale) {
        for (int i = 0; i < m_serverBezierCurve.pathElements.Length; ++i) {
            LevelBezierInfo.PathElement pathElement = m_serverBezierCurve.pathElements[i];

            Vector3 position;
            Vector3 controlPoint;
            Vector3 axis;

            // This test comes before the last-element test, so a one-element path is handled here
            // and still gets two points.
            if (i == 0) {
                LevelBezierInfo.PathElement nextElement = (m_serverBezierCurve.pathElements.Length > 1)
                    ? m_serverBezierCurve.pathElements[i + 1]
                    : null;

                position = new Vector3(pathElement.start.x * scale, pathElement.start.y * scale, 0);
                // The start point has no incoming handle, since its first control is its own
                // position.
                controlPoint = new Vector3(position.x, position.y);
                axis = new Vector3(pathElement.startControl.x * scale, pathElement.startControl.y * scale);
                
                m_bgCurve.AddPoint(new BGCurvePoint(
                    m_bgCurve,
                    position,
                    BGCurvePoint.ControlTypeEnum.BezierIndependant,
                    controlPoint,
                    axis,
                    true
                ));
                
                position = new Vector3(pathElement.end.x * scale, pathElement.end.y * scale, 0);
                controlPoint = new Vector3(pathElement.endControl.x * scale, pathElement.endControl.y * scale);

                // The join takes its outgoing handle from the next element's start control. With
                // no next element the handle falls onto the point.
                if (nextElement != null) {
                    axis = new Vector3(nextElement.startControl.x * scale, nextElement.startControl.y * scale);
                } else {
                    axis = new Vector3(position.x, position.y);
                }

                m_bgCurve.AddPoint(new BGCurvePoint(
                    m_bgCurve,
                    position,
                    BGCurvePoint.ControlTypeEnum.BezierIndependant,
                    controlPoint,
                    axis,
                    true
                ));
            } else if (i == m_serverBezierCurve.pathElements.Length - 1) {
                // The last element adds only its end, since the previous element's end already
                // stands for its start. The outgoing handle falls onto the point.
                position = new Vector3(pathElement.end.x * scale, pathElement.end.y * scale, 0);
                controlPoint = new Vector3(pathElement.endControl.x * scale, pathElement.endControl.y * scale);
                axis = new Vector3(position.x, position.y);
                
                m_bgCurve.AddPoint(new BGCurvePoint(
                    m_bgCurve,
                    position,
                    BGCurvePoint.ControlTypeEnum.BezierIndependant,
                    controlPoint,
                    axis,
                    true
                ));
            } else {
                // Index i+1 exists here because i is below Length-1.
                LevelBezierInfo.PathElement nextElement = m_serverBezierCurve.pathElements[i + 1];
                
                position = new Vector3(pathElement.end.x * scale, pathElement.end.y * scale, 0);
                controlPoint = new Vector3(pathElement.endControl.x * scale, pathElement.endControl.y * scale);
                axis = new Vector3(nextElement.startControl.x * scale, nextElement.startControl.y * scale);
                
                m_bgCurve.AddPoint(new BGCurvePoint(
                    m_bgCurve,
                    position,
                    BGCurvePoint.ControlTypeEnum.BezierIndependant,
                    controlPoint,
                    axis,
                    true
                ));
            }
        }
    }

    /// <summary>
    /// Puts a spawn point at a fraction of the curve length and, if the setting allows, aims its
    /// arrow. On open tracks, inputs 0 to 0.5 run along the track and 0.5 to 1 run back: 0.7
    /// doubles to 1.4 and folds to 0.6.
    /// </summary>
    public void PositionSpawnPointAtDistance(SpawnPoint spawnPoint, float distance)
    {
        // Also caches the length read by CalculateTrackSpeed and the Create methods.
        m_totalDistance = m_math.GetDistance();

        if (!m_serverTrack.isClosed)
        {   
            //make it so the distance flips over at a value of 1f
            distance *= 2;

            if (distance > 1f)
            {
                distance = 1f - (distance - 1f);
                // Only ever set to false here. A point in the first half keeps whatever forward
                // state it already had.
                spawnPoint.SetStartsForward(false);
            }
        }
        else if (!m_serverTrack.isReversed)
        {
            // Closed tracks that are not reversed move balls in the negative direction (see
            // UpdateBallMovement), so the fraction is mirrored: 0.3 becomes 0.7.
            distance = 1f - distance;
        }

        Vector3 newPosition = m_math.CalcPositionByDistance(m_totalDistance * distance);

        spawnPoint.transform.position = newPosition;

        LooperServerObject.LooperGameSettings gameSettings = LooperGameSettingsManager.Instance.GetGameSettings();

        if (gameSettings.spawnPointIndicatorVisible)
        {
            //one radius along from the centre of the object, depending on arrow direction
            float arrowMoveDistance = ARROW_MOVE_DISTANCE;

            // The probe steps backward when balls will move that way: on closed tracks that are
            // not reversed, or on open tracks where the point starts backward.
            if (m_serverTrack.isClosed)
            {
                if (!m_serverTrack.isReversed)
                {
                    arrowMoveDistance *= -1;
                }
            }
            else
            {
                if (!spawnPoint.GetStartsForward())
                {
                    arrowMoveDistance *= -1;
                }
            }
            
            float arrowDistance = (m_totalDistance * distance) + arrowMoveDistance;

            //if the point is outside of the track, then we need to offset it
            if (arrowDistance < 0)
            {
                // Wraps once around the length: with length 10, -0.45 becomes 9.55 and 10.3
                // becomes 0.3.
                arrowDistance = m_totalDistance + arrowDistance;
            }
            else if (arrowDistance > m_totalDistance)
            {
                arrowDistance = arrowDistance - m_totalDistance;
            }

            //then calculate the position for this point along the track
            Vector3 arrowPosition = m_math.CalcPositionByDistance(arrowDistance);

            //we use the position of the point to calculate which direction the arrow should face
            Vector3 newForward = (arrowPosition - newPosition).normalized;

            //set final position of the arrow by adding the arrow radius in the new forward direction
            Vector3 finalPosition = newPosition + newForward * ARROW_RADIUS;

            //finally send this back to the spawn point
            spawnPoint.SetArrowPosition(finalPosition, newForward);
        }

        // Visibility follows the setting even when the arrow position was not updated.
        spawnPoint.SetArrowVisible(gameSettings.spawnPointIndicatorVisible);
    }

    private void UpdateBallMovement()
    {
        // Distance for this frame. On closed tracks that are not reversed it is negated, matching
        // the mirrored spawn placement.
        float distanceToTravel = Time.deltaTime * m_trackSpeed;

        if (!m_serverTrack.isReversed && m_serverTrack.isClosed)
        {   
            distanceToTravel *= -1;
        }

        foreach (Ball ball in m_gameBalls)
            ball.ProcessMovement(distanceToTravel);

        foreach (Ball exampleBall in m_exampleBalls)
            exampleBall.ProcessMovement(distanceToTravel);
    }

    private void Update()
    {
        // Balls stop once a collision is reported, because m_ballsDead is never reset here.
        if (!m_ballsDead)
            UpdateBallMovement();
    }

    /// <summary>
    /// Only game balls are reset, and example balls stay where they are.
    /// </summary>
    public void ResetBallPositions()
    {
        foreach (Ball ball in m_gameBalls)
            ball.ResetBallPosition();
    }

    public void RemoveExample()
    {
        // Walks backward so RemoveAt never shifts items not yet visited.
        for (int i = m_exampleBalls.Count - 1; i >= 0; --i)
        {
            Destroy(m_exampleBalls[i].gameObject);
            m_exampleBalls.RemoveAt(i);
        }
    }

    public GameObject GetBeat()
    {
        // The cast assumes the equipped beat item is a BeatAccessor; any other type throws
        // InvalidCastException.
        BeatAccessor beat = (BeatAccessor)MonoSingleton<InventoryItemThemeManager>.Instance.GetCurrentlyEquippeditemFromCatagory(BEAT_CATEGORY);
        return beat.beat;
    }
    
    /// <summary>
    /// Makes a preview ball with 30% alpha on each sprite and its collider off, then moves it by
    /// startTime as a fraction of the curve length. The move doubles on open tracks and is negated
    /// on closed tracks that are not reversed. For example, length 20 and startTime 0.25 give 5
    /// units, 10 on an open track, or -5 on a closed one that is not reversed.
    /// </summary>
    public Ball CreateExmapleBall(SpawnPoint spawnPoint, Vector3 position, bool forward, Transform parent, int ballIndex, float startTime)
    {
        
        Ball newBall = SpawnBallAndSetColour(parent, ballIndex);

        float closestDistance;
        // The ball starts at the arc length of the curve point nearest to position. The returned
        // point itself is thrown away.
        m_math.CalcPositionByClosestPoint(position, out closestDistance);

        newBall.transform.position = position;
        // With the collider off, the preview takes no part in 2D physics contacts.
        newBall.GetComponent<Collider2D>().enabled = false;
        SpriteRenderer[] renderers = newBall.GetComponentsInChildren<SpriteRenderer>();
        for (int i=0; i<renderers.Length; ++i)
        {
            Color c = renderers[i].color;
            c.a = 0.3f;
            renderers[i].color = c;
        }

        float totalDistanceToMove = m_totalDistance * startTime;

        if (!m_serverTrack.isClosed)
            totalDistanceToMove = totalDistanceToMove * 2;
        else
        {
            if (!m_serverTrack.isReversed)
            {
                totalDistanceToMove = totalDistanceToMove * -1;
            }
        }

        m_exampleBalls.Add(newBall);
        // Initialise runs before ProcessMovement so the ball has its curve and start distance
        // before it is moved.
        newBall.Initialise(m_math, closestDistance, m_totalDistance, m_bgCurve.Closed, forward);

        newBall.ProcessMovement(totalDistanceToMove); //distance should only be relative to the first ball, the others should be offset from that
        return newBall;
    }

    /// <summary>
    /// Instantiates the equipped beat prefab under parent, which must carry a Ball component, and
    /// colours it from ballIndex through BeatColourManager.
    /// </summary>
    private Ball SpawnBallAndSetColour(Transform parent, int ballIndex)
    {
        GameObject prefab = GetBeat();
        GameObject go = Instantiate(prefab, parent, false);
        
        Ball ball = go.GetComponent<Ball>();
        BeatColourData colourData = Core.Utils.MonoSingleton<BeatColourManager>.Instance.GetColourData(ballIndex);
        ball.SetColour(colourData);
        return ball;
    }

    /// <summary>
    /// Places the ball like the preview path but keeps it opaque with its collider on. It gets no
    /// start offset and joins m_gameBalls, so ResetBallPositions covers it.
    /// </summary>
    public Ball CreateBall(Vector3 position, bool forward, Transform parent, int ballIndex)
    {
        Ball newBall = SpawnBallAndSetColour(parent, ballIndex);

        float closestDistance;
        m_math.CalcPositionByClosestPoint(position, out closestDistance);
        newBall.transform.position = position;

        m_gameBalls.Add(newBall);
        newBall.Initialise(m_math, closestDistance, m_totalDistance, m_bgCurve.Closed, forward);
        
        return newBall;
    }
    
    /// <summary>
    /// Uses m_prefabEvilBall instead of the equipped beat and sets no colour. Otherwise it matches
    /// CreateBall.
    /// </summary>
    public Ball CreateEvilBall(Vector3 position, bool forward, Transform parent)
    {
        Ball ball = GameObject.Instantiate(m_prefabEvilBall, parent, false);

        float closestDistance;
        m_math.CalcPositionByClosestPoint(position, out closestDistance);
        ball.transform.position = position;

        m_gameBalls.Add(ball);
        ball.Initialise(m_math, closestDistance, m_totalDistance, m_bgCurve.Closed, forward);
        
        return ball;
    }

    /// <summary>
    /// Speed is length times animateTime times slowdown times startSpeed, since dividing by
    /// 1/animateTime is the same as multiplying. Length 10, animateTime 0.5, no slowdown and
    /// startSpeed 1 give 5 units per second.
    /// </summary>
    public void CalculateTrackSpeed(){
        int currentLevel = Core.Utils.MonoSingleton<LevelManager>.Instance.GetCurrentLevel();

        LooperServerObject.LooperGameSettings gameSettings = LooperGameSettingsManager.Instance.GetGameSettings();
        
        float slowdownModifier = gameSettings.gameVideoRewards.slowDown.value;
        bool isSlowdownActive = VideoRewards.IsSlowDownActive(currentLevel);
        // The slowdown multiplier applies only while the video reward is active for this level.
        // Otherwise it is 1.
        float slowdownMovement = isSlowdownActive ? slowdownModifier : 1.0f;

        float startSpeed = gameSettings.dynamicDifficulty.startSpeed;
		if (gameSettings.dynamicDifficulty.active)
		{
			// With dynamic difficulty on, a saved speed replaces the configured one, which is
			// passed as the default.
			startSpeed = SaveDataManager.GetFloat("dynamic_difficulty", gameSettings.dynamicDifficulty.startSpeed);
		}

        // A zero speed would stop the balls, so it is replaced by 1.
        if (startSpeed == 0.0f)
        {
            startSpeed = 1.0f;
        }

        m_trackSpeed = (m_totalDistance / (1 / m_serverTrack.animateTime)) * slowdownMovement * startSpeed;

        int currentLevelIndex = MonoSingleton<LevelManager>.Instance.GetCurrentLevel();

        // This modifier stacks on the speed above and applies only when it is positive. At 0 or
        // below the speed stays the same.
        if (MonoSingleton<LevelManager>.Instance.IsLevelIndexAllowedSlowDownOnResume(currentLevelIndex))
        {
            if (gameSettings.resumeLevelLostSpeedModifier > 0f)
            {
                m_trackSpeed *= gameSettings.resumeLevelLostSpeedModifier;
            }
        }
    }
}
