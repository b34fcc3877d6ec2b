/*
 * Moves an object around a looped list of waypoint transforms held by a WayPointsManager. Each
 * physics step it moves toward the current waypoint in the XZ plane at `speed` units per second
 * and turns toward it at `speedLookAt` degrees per second. Each step also asks the linked
 * SpeedRacing what is ahead, and undoes the move when a bot or the player blocks the way. Update
 * sets the horse animator's speed from `speed` or from a fixed jump scale. Once a second it adds
 * the distance covered to countMetres, which SpeedRacing compares between racers.
 */
using UnityEngine;

public class RoadMoving : MonoBehaviour {

    public HorsController horsController;
    public AIHorse AIHorse;
    public SpeedRacing speedRacing;
    public Animator horceAnimator;

    public float sclaleAnimationSpeed = 1.0f;
    public float closeDistance = 0.3f;
    public float speed = 1.0f;
    public float speedLookAt = 1.0f;
    public WayPointsManager wayPointsManager;
    public MovingType movingType;
    /// <summary>
    /// Index into wayPointsManager.points of the waypoint being approached; it wraps at both ends
    /// of the array.
    /// </summary>
    public int indexCurrentPoint;

    public bool findPoint = true;


    private Vector3 targetPosition;
    private Quaternion targetForwardAngle;
    private bool fail;
    public float countMetres;
    private float lastTimeMetres;
    public float sclaleAnimationJump = 1.0f;
    private Vector3 firstPos;


    public enum MovingType
    {
        ToPerson,
        FromPerson,
    }

    void Start()
    {        
        if (findPoint)
            indexCurrentPoint = wayPointsManager.GetCloseIndexViewPoint(transform.position);
        firstPos = transform.position;
    }

    void Update()
    {
        bool chack = false;
        // Time is accumulated so that distance is sampled about once per second instead of every
        // frame.
        lastTimeMetres += Time.deltaTime;
        if(lastTimeMetres >= 1)
        {
            lastTimeMetres = 0;
            chack = true;
        }

        if (horsController != null)
        {
            if (horsController.isJumping)
                horceAnimator.speed = sclaleAnimationJump;
            else
                horceAnimator.speed = sclaleAnimationSpeed * speed;
        }
        else
        if (AIHorse != null)
        {
            if (AIHorse.isJumping)
                horceAnimator.speed = sclaleAnimationJump;
            else
                horceAnimator.speed = sclaleAnimationSpeed * speed;
        }

        if (chack)
        {
            // Only the straight-line distance since the last sample is added, so a curved path
            // within one second counts slightly short.
            countMetres += Vector3.Distance(firstPos, transform.position);
            firstPos = transform.position;
        }
        
    }

    void FixedUpdate()
    {        
        targetPosition = wayPointsManager.points[indexCurrentPoint].position;
        Vector3 curPos = transform.position;
        Vector2 from = new Vector2(curPos.x, curPos.z);
        Vector2 to = new Vector2(targetPosition.x, targetPosition.z);
        // Height is ignored while moving: x and z advance by speed times the step time, and y is
        // set to the waypoint's height.
        Vector2 p = Vector2.MoveTowards(from,to, Time.fixedDeltaTime * speed);

        Vector3 lastPosition = transform.position;        
        transform.position = new Vector3(p.x,targetPosition.y, p.y);

        SpeedRacing.TypeObstacle 
            typeObstacle = speedRacing.WhoForwardState();

        // On a Bot or Player hit, the position is restored and the speed on speedRacing's
        // RoadMoving drops by up to 1 per step; Obstacle and None keep the move.
        switch(typeObstacle)
        {
            case SpeedRacing.TypeObstacle.Bot:
                transform.position = lastPosition;
                speedRacing.roadMoving.speed = Mathf.MoveTowards(speedRacing.roadMoving.speed, 0, 1);
                break;

            case SpeedRacing.TypeObstacle.Player:
                transform.position = lastPosition;
                speedRacing.roadMoving.speed = Mathf.MoveTowards(speedRacing.roadMoving.speed, 0, 1);
                break;
        }

        // Once within closeDistance in the XZ plane, the target advances: ToPerson walks the array
        // backwards, FromPerson forwards.
        if (Vector2.Distance(p, to) <= closeDistance)
        {
            if(movingType == MovingType.ToPerson)
                indexCurrentPoint--;
            else
            if(movingType == MovingType.FromPerson)
                indexCurrentPoint++;

            // Wraps the index, e.g. with 5 points, -1 becomes 4 and 5 becomes 0.
            if(indexCurrentPoint < 0)
            {
                indexCurrentPoint = wayPointsManager.points.Length - 1;
            }
            else
            if(indexCurrentPoint > wayPointsManager.points.Length - 1)
            {
                indexCurrentPoint = 0;
            }
        }

        targetPosition = wayPointsManager.points[indexCurrentPoint].position;
        // The facing direction is taken from the position before this step's move and includes the
        // height difference.
        targetForwardAngle = Quaternion.LookRotation(targetPosition - curPos);
        transform.rotation = Quaternion.RotateTowards(
            transform.rotation, targetForwardAngle, Time.fixedDeltaTime * speedLookAt);

    }

}
