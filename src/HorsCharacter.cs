/*
 * Drives the character's animation from two kinds of input: discrete lane-change and jump
 * commands, and a continuous move vector. indexTraectory holds the current lane as -1, 0 or 1.
 * Each sideways step moves it one lane and sets animatorSide's Left/Right flags to match, so at
 * most one flag is true. Jump and Move set the Jump flag on both the own Animator and
 * animatorSide. MoveLeft, MoveRight and Jump also notify tutorial, but lane changes made through
 * Move do not.
 */
using UnityEngine;

[RequireComponent(typeof(Animator))]
[RequireComponent(typeof(Rigidbody))]
public class HorsCharacter : MonoBehaviour
{
    public Tutorial tutorial;
	public float walkSpeed = 0f;
	public float runSpeed = 3f;
    public Speed speed;
    public Animator animatorSide;

	private Speed lastSpeed;
    float m_ForwardAmount;
    Vector3 m_GroundNormal;
    Animator m_Animator;
    /// <summary>
    /// Current lane, starting at 0. Lane 0 has both flags false, lane 1 has Right true, and lane -1
    /// has Left true.
    /// </summary>
    private int indexTraectory;

    void Start()
    {
        m_Animator = GetComponent<Animator>();
    }

    /// <summary>
    /// Steps from 0 to 1 or from -1 to 0. At lane 1 nothing changes and the tutorial is not
    /// notified.
    /// </summary>
    public void MoveLeft()
    {
        if (indexTraectory == 0)
        {
            indexTraectory = 1;
            animatorSide.SetBool("Left", false);
            animatorSide.SetBool("Right", true);

            tutorial.OnLeftMove();
        }
        else if (indexTraectory == -1)
        {
            indexTraectory = 0;
            animatorSide.SetBool("Left", false);
            animatorSide.SetBool("Right", false);

            tutorial.OnLeftMove();
        }

    }
    /// <summary>
    /// Mirror of MoveLeft: steps from 0 to -1 or from 1 to 0, and does nothing at -1.
    /// </summary>
    public void MoveRight()
    {
        if (indexTraectory == 0)
        {
            indexTraectory = -1;
            animatorSide.SetBool("Left", true);
            animatorSide.SetBool("Right", false);

            tutorial.OnRightMove();
        }
        else if (indexTraectory == 1)
        {
            indexTraectory = 0;
            animatorSide.SetBool("Left", false);
            animatorSide.SetBool("Right", false);

            tutorial.OnRightMove();
        }

    }

    public void Jump(bool state)
    {
        m_Animator.SetBool("Jump", state);
        animatorSide.SetBool("Jump", state);

        // Runs for both true and false, so a jump that is started and later ended notifies the
        // tutorial twice.
        tutorial.OnUpMove();
    }

    public void Move(Vector3 move, bool jump)
    {

        // convert the world relative move vector into a local-relative
        // forward amount
        if (move.magnitude > 1f) move.Normalize();
        // Oversized input is first clamped to unit length, so (2,0,0) becomes (1,0,0). The vector
        // is then turned into local space and flattened onto the ground plane, and its z is kept
        // as the forward amount.
        move = transform.InverseTransformDirection(move);
        move = Vector3.ProjectOnPlane(move, m_GroundNormal);
        m_ForwardAmount = move.z;

        m_Animator.SetBool("Jump", jump);
        animatorSide.SetBool("Jump", jump);

        UpdateAnimator(move);
    }

    void UpdateAnimator(Vector3 move)
    {
        // changes parameters for horizontal movement
        if (move.x > 0.5f)
        {
            if (indexTraectory == 0)
            {
                indexTraectory = -1;
                animatorSide.SetBool("Left", true);
                animatorSide.SetBool("Right", false);
            }
            else if (indexTraectory == 1)
            {
                indexTraectory = 0;
                animatorSide.SetBool("Left", false);
                animatorSide.SetBool("Right", false);
            }
        }
        else if (move.x < -0.5f)
        {
            if (indexTraectory == 0)
            {
                indexTraectory = 1;
                animatorSide.SetBool("Left", false);
                animatorSide.SetBool("Right", true);
            }
            else if (indexTraectory == -1)
            {
                indexTraectory = 0;
                animatorSide.SetBool("Left", false);
                animatorSide.SetBool("Right", false);
            }
        }
    }

    public enum Speed
    {
        Walk,
        Run
    }

}
