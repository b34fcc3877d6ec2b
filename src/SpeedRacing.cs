/*
 * Controls a racer's speed and reports what lies ahead of it. Update changes the speed held on the
 * linked RoadMoving. Bots re-roll it at random intervals based on their countMetres gap to the
 * player. Other racers speed up while the button is held and slow toward minSpeed when it is
 * released. Obstacle and slow-zone triggers pull the speed toward fixed slow values. RoadMoving
 * calls WhoForwardState each physics step to sphere-cast ahead, and trigger enter and exit also
 * toggle incline flags on sideAnimator.
 */
using UnityEngine;

public class SpeedRacing : MonoBehaviour
{
    public Animator sideAnimator;
    public RoadMoving roadMoving;
    public float accelerationSlow;
    public FinishGame finishGame;

    public string tagObstacle = "Obstacle";
    public string tagSlowSpedTrigger = "SlowSpeed";
    public string tagInclineLeft = "InclineLeft";
    public string tagInclineRight = "InclineRight";
    public string tagBot = "Bot";

    public float slowSpeed = 20; 
    public float slowSpeedOnTrigger = 50;
    public float speedIncPerSecond = 1;     
    public float speedDecPerSecond = 1;
    public float maxSpeed = 200;
    public float minSpeed = 0.8f;
    public float forwardRayDistance = 20;
    private bool slow;
    private Collider myCollider;
    private bool interSlowTrigger;
    private bool pressBtnAcceleration;
    public Vector3 deltaPositionRay = new Vector3(0, 20, 0);
    public bool showDebugRay = true;
    private bool isBotRandomRangeSpeed;
    private float lastTime;
    private float botChangeSpeedTime;
    private Transform trPlayer;
    private RoadMoving roadmovingPlayer;


    public enum TypeObstacle
    {
        None,
        Obstacle,
        Bot,
        Player
    }

    void Awake()
    {
        myCollider = GetComponent<Collider>();
    }

    void Start()
    {
        // Only objects whose tag equals tagBot get random speed changes; all others depend on the
        // acceleration button.
        isBotRandomRangeSpeed = tag == tagBot;
        botChangeSpeedTime = Random.Range(1f, 3f);
        trPlayer = GameObject.FindGameObjectWithTag("Player").transform;

        // Expects the player's RoadMoving to sit three parents above the object tagged "Player".
        roadmovingPlayer = trPlayer.parent.parent.parent.GetComponent<RoadMoving>();
    }

    float ForwardDistanceToPlayer()
    {
        // Positive when the player has covered more metres than this racer.
        return roadmovingPlayer.countMetres - roadMoving.countMetres;
    }
    
    public void OnBtnDownAcceleration()
    {
        pressBtnAcceleration = true;
    }

    public void OnBtnUpAcceleration()
    {
        pressBtnAcceleration = false;
    }

    void Update()
    {
      
        if (isBotRandomRangeSpeed)
        {
            lastTime += Time.deltaTime;
            if (lastTime >= botChangeSpeedTime)
            {
                lastTime = 0;
                botChangeSpeedTime = Random.Range(0.2f, 3);
                float _distance = ForwardDistanceToPlayer();
                // Integer Random.Range excludes its upper bound, so it gives 1 to 9 and 6 to 9
                // pass: a 4 in 9 chance to flip the gap's sign.
                bool _reverse = Random.Range(1, 10) > 5;

                if (_reverse)
                    _distance *= -1;

                // Branch order decides the result: a gap above -7 speeds up, e.g. speed 30 becomes
                // 33.5 to 50 before clamping; a gap below -10 slows down; the band from -10 to -7
                // takes the third branch.
                if (_distance > -7)
                {
                    roadMoving.speed = Random.Range(roadMoving.speed + 3.5f, roadMoving.speed + 20);
                    roadMoving.speed = Mathf.Clamp(roadMoving.speed, minSpeed, maxSpeed);
                }
                else
                    if (_distance < -10)
                {
                    roadMoving.speed = Random.Range(roadMoving.speed - 7.5f, roadMoving.speed - 40);                    
                    roadMoving.speed = Mathf.Clamp(roadMoving.speed, minSpeed, maxSpeed);
                }
                else
                    if (_distance > -20)
                {
                    roadMoving.speed = Random.Range(roadMoving.speed + 15f, roadMoving.speed + 80);
                    roadMoving.speed = Mathf.Clamp(roadMoving.speed, minSpeed, maxSpeed);
                }
                else
                {
                   roadMoving.speed = Random.Range(minSpeed, maxSpeed);
                }
                

                // Within 400 metres of lapMetters times maxLap, a flipped roll forces a crawl
                // between minSpeed and minSpeed + 15.
                if(_reverse && roadMoving.countMetres > finishGame.lapMetters * finishGame.maxLap - 400)
                {
                    roadMoving.speed = Random.Range(minSpeed, minSpeed + 15);
                    roadMoving.speed = Mathf.Clamp(roadMoving.speed, minSpeed, maxSpeed);
                }
            }
        }


        if (pressBtnAcceleration)
        {
            // A held button raises speed by speedIncPerSecond per second up to maxSpeed; when it
            // is released, non-bots lose speedDecPerSecond per second down to minSpeed.
            roadMoving.speed = Mathf.MoveTowards(roadMoving.speed, maxSpeed, Time.deltaTime * speedIncPerSecond);
        }
        else
        if(!isBotRandomRangeSpeed)
        {
            roadMoving.speed = Mathf.MoveTowards(roadMoving.speed, minSpeed, Time.deltaTime * speedDecPerSecond);
        }
        
        if (slow)
        {
            // Runs after the button logic, so while the racer is inside an obstacle trigger this
            // easing toward slowSpeed is applied on top of it every frame.
            roadMoving.speed = Mathf.Lerp(roadMoving.speed, slowSpeed, Time.deltaTime * accelerationSlow);            
        }

        if(interSlowTrigger)
        {
            roadMoving.speed = Mathf.Lerp(roadMoving.speed, slowSpeedOnTrigger, Time.deltaTime * accelerationSlow);
        }
    }

    public TypeObstacle WhoForwardState()
    {
        Vector3 _forward = transform.forward;
        // The ray origin is shifted by deltaPositionRay multiplied component-wise by forward, then
        // raised by deltaPositionRay.y.
        Vector3 deltaPos = new Vector3(_forward.x * deltaPositionRay.x, _forward.y * deltaPositionRay.y, _forward.z * deltaPositionRay.z);
        deltaPos.y += deltaPositionRay.y;
        Ray _ray = new Ray(this.transform.position + deltaPos, transform.forward);

        if (showDebugRay)
            Debug .DrawRay(_ray.origin, _ray.direction * forwardRayDistance, Color.red);

        RaycastHit _hit;
        // Sphere of radius 2 cast up to forwardRayDistance; a hit on its own collider or on an
        // untagged collider gives None.
        if (Physics.SphereCast(_ray, 2, out _hit, forwardRayDistance))
        {
            if (myCollider == _hit.collider)            
                return TypeObstacle.None;

            if (_hit.collider.CompareTag(tagBot))            
                return TypeObstacle.Bot;            
            else
            if (_hit.collider.CompareTag(tagObstacle))
                return TypeObstacle.Obstacle;
            else
            if (_hit.collider.CompareTag("Player"))            
                return TypeObstacle.Player;                        
        }

        return TypeObstacle.None;
    }

    void OnTriggerEnter(Collider other)
    {

        // Only one tag branch runs per collider, and OnTriggerExit clears the same flag that was
        // set on enter.
        if (other.CompareTag(tagObstacle))
        {
            slow = true;
        }
        else
        if (other.CompareTag(tagSlowSpedTrigger))
        {
            interSlowTrigger = true;
        }
        else
        if (other.CompareTag(tagInclineLeft))
        {
            sideAnimator.SetBool("InclineLeft", true);
        }
        else
        if (other.CompareTag(tagInclineRight))
        {
            sideAnimator.SetBool("InclineRight", true);
        }
    }

    void OnTriggerExit(Collider other)
    {
        if (other.CompareTag(tagObstacle))
        {
            slow = false;
        }
        else
        if (other.CompareTag(tagSlowSpedTrigger))
        {
            interSlowTrigger = false;
        }
        else
        if (other.CompareTag(tagInclineLeft))
        {
            sideAnimator.SetBool("InclineLeft", false);
        }
        else
        if (other.CompareTag(tagInclineRight))
        {
            sideAnimator.SetBool("InclineRight", false);
        }
    }
}
