/*
 * Turns touch swipes into lane changes and jumps for the attached HorsCharacter. Each frame,
 * Update first advances a jump timer, then picks one touch that is not over a UI element and
 * reacts to its phase. Began records the start point and re-arms the swipe; Moved and Ended pass
 * the touch to InputController. InputController measures the offset from the start point and
 * issues at most one sideways move and one jump per swipe. Sideways moves are also spaced at least
 * timeNewRoad seconds apart.
 */
using UnityEngine;
using UnityEngine.EventSystems;

[RequireComponent(typeof(HorsCharacter))]
public class HorsController : MonoBehaviour
{
    public SpeedRacing speedRacing;
    private HorsCharacter m_Character;
    private bool m_Jump;
    private float lastTimeJumping;
	public float timeJumping = 0.8f;
    public bool isJumping = false;
	public float timeNewRoad = 0.5f;
	private float lastTimeNewRoad;
	private bool isMultitouch;
	private Touch touch0;
	private Touch touch1;
	private Vector3 dp;
	private Vector2 firstTouch;
	private bool oncemoving, oncejumping;
	public float sw8 = 1f;
	public float sh8 = 1f;

    private void Start()
    {
        isMultitouch = Input.multiTouchEnabled;
        m_Character = GetComponent<HorsCharacter>();
    }

    private void Update()
    {
        // A jump lasts timeJumping seconds of frame time; with 0.8 at 60 fps it ends after about
        // 48 frames. It then clears both flags and sends Jump(false).
        if (isJumping)
        {
            lastTimeJumping += Time.deltaTime;
            if (lastTimeJumping >= timeJumping)
            {
                lastTimeJumping = 0;
                m_Jump = isJumping = false;
                m_Character.Jump(false);
            }
        }

		// Work with first touch
		if (isMultitouch && Input.touchCount > 0) {
			if (Input.touchCount >= 2) {
				Touch t0 = Input.GetTouch (0);
				Touch t1 = Input.GetTouch (1);

				bool o0 = EventSystem.current.currentInputModule.IsPointerOverGameObject (0);
				bool o1 = EventSystem.current.currentInputModule.IsPointerOverGameObject (1);

				// Uses the first touch that is not over UI, and skips the frame if both are over
				// UI. touch0 is a field, so it keeps its value across frames.
				if (o0 && !o1) {
					touch0 = t1;
				} else if (!o0) {
					touch0 = t0;
				} else if (o0 && o1) {
					return;
				}

			} else if (Input.touchCount == 1) {
				bool o0 = EventSystem.current.currentInputModule.IsPointerOverGameObject (0);
				if (!o0) {
					touch0 = Input.GetTouch (0);
				} else {
					return;
				}
			}

			switch (touch0.phase) {
			case TouchPhase.Began:
				// Backdating by timeNewRoad lets the first sideways move of a swipe pass the
				// strict greater-than check right away. A touch at 10 s with 0.5 gives 9.5, so at
				// 10.1 s the gap is 0.6.
				lastTimeNewRoad = Time.time - timeNewRoad;
				firstTouch = touch0.position;
				oncemoving = oncejumping = false;
				break;
			case TouchPhase.Ended:
			case TouchPhase.Moved:
				InputController(touch0);
				break;

			}
		}
    }

	void InputController(Touch touch0){
		// Offset from the swipe start. Both axes use the sw8 threshold, while a jump also needs an
		// upward offset above sh8, so downward swipes do nothing.
		dp = touch0.position - firstTouch;
		float xx = Mathf.Abs (dp.x);
		float yy = Mathf.Abs (dp.y);
		bool vx, vy;
		vx = xx > sw8;
		vy = yy > sw8;

		if (vx && vy)
		{
			// When both axes pass, the larger one wins: (30, 10) becomes a move to the right. A
			// tie goes to the jump branch.
			if (xx > yy)
			{
				if (!oncemoving)
				{
					if (dp.x < 0)
					{
						if (Time.time - lastTimeNewRoad > timeNewRoad)
						{
							lastTimeNewRoad = Time.time;
							oncemoving = true;
							m_Character.MoveLeft ();
						}
					}
					else if (dp.x > 0)
					{
						if (Time.time - lastTimeNewRoad > timeNewRoad)
						{
							oncemoving = true;
							lastTimeNewRoad = Time.time;
							m_Character.MoveRight ();
						}
					}
				}
			}
			else if (dp.y > sh8 && !m_Jump && !oncejumping)
			{
				// m_Jump blocks any new jump until the timer in Update clears it, even across
				// later swipes.
				m_Jump = isJumping = true;
				oncejumping = true;
				m_Character.Jump (m_Jump);
			}
		}
		else if (vx){
			if (!oncemoving)
			{
				if (dp.x < 0)
				{
					if (Time.time - lastTimeNewRoad > timeNewRoad)
					{
						lastTimeNewRoad = Time.time;
						oncemoving = true;
						m_Character.MoveLeft ();
					}
				}
				else if (dp.x > 0)
				{
					if (Time.time - lastTimeNewRoad > timeNewRoad)
					{
						lastTimeNewRoad = Time.time;
						oncemoving = true;
						m_Character.MoveRight ();
					}
				}
			}
		}
		else if (vy && !oncejumping && dp.y > sh8 && !m_Jump)
		{
			m_Jump = isJumping = true;
			oncejumping = true;
			m_Character.Jump (m_Jump);
		}
	}
}
