/*
 * Drives the player from WASD and the mouse. Each frame it sums a world-axis step from the held
 * keys and encodes the key combination as an integer dir. It turns the player to face the point
 * under the cursor. It then moves the player when allowed and sets the Forward, Backwards, Left
 * and Right animator flags. Those flags come from the screen-space angle between the cursor
 * direction and the movement direction, both measured from the screen centre. CharAttack clears
 * canMove during swings and CharEntity sets dead.
 */
using UnityEngine;

public class CharMove : MonoBehaviour
{

    public Camera cam;
    public LayerMask lookMask;

    public float movementSpeed;
    public float backwards_modificator;
    public float forwardAnimationAngle;
    public float backwardsAnimationAngle;

    bool backwards;
    public float realSpeed;

    private Animator animator;
    /// <summary>
    /// 0.71 is close to 1/√2, so two keys held together give a combined step of about 0.71 × 1.414
    /// ≈ 1.004 times the straight speed.
    /// </summary>
    private float diagonalSpeedM = 0.71f;

    public bool dead;

    public bool canMove = true;

    private void Start()
    {
        animator = GetComponent<Animator>();

        realSpeed = movementSpeed;
    }

    private void Update()
    {
        if (backwards)
        {
            movementSpeed *= backwards_modificator;
        }

        if (Input.GetKey(KeyCode.W) || Input.GetKey(KeyCode.S) || Input.GetKey(KeyCode.A) || Input.GetKey(KeyCode.D))
        {
            // Only adjacent key pairs count as diagonal; W+S or A+D keeps full speed, and their
            // moves cancel.
            if(Input.GetKey(KeyCode.W) && Input.GetKey(KeyCode.D)||
                Input.GetKey(KeyCode.W) && Input.GetKey(KeyCode.A) ||
                Input.GetKey(KeyCode.A) && Input.GetKey(KeyCode.S) ||
                Input.GetKey(KeyCode.D) && Input.GetKey(KeyCode.S))
            {
                realSpeed = movementSpeed * diagonalSpeedM;
            }
            else
            {
                realSpeed = movementSpeed;
            }
        }
        else
        {
            animator.SetBool("Running", false);
        }


        Vector3 posChangeVector = new Vector3();

        // W and S add ±2 and A and D add ±3, so each combination gets a distinct sum: W+D=5,
        // W+A=-1, S+D=1, S+A=-5. Opposite keys sum to 0 and count as no movement.
        int dir = 0;

            if (Input.GetKey(KeyCode.W))
            {
                posChangeVector += new Vector3(0f, 0f, realSpeed * Time.deltaTime);
                dir += 2;
            }
            if (Input.GetKey(KeyCode.S))
            {
                posChangeVector += new Vector3(0f, 0f, -realSpeed * Time.deltaTime);
                dir += -2;
            }
            if (Input.GetKey(KeyCode.A))
            {
                posChangeVector += new Vector3(-realSpeed * Time.deltaTime, 0f, 0f);
                dir += -3;
            }
            if (Input.GetKey(KeyCode.D))
            {
                posChangeVector += new Vector3(realSpeed * Time.deltaTime, 0f, 0f);
                dir += 3;
            }

        Vector2 center = new Vector2(Screen.width / 2, Screen.height / 2);
        Vector2 tempCenter = center;

        // Each dir value picks a screen point 100 pixels from the centre in the movement
        // direction. For example, dir 5 (W+D) gives centre + (100, 100), up and to the right.
        switch (dir)
        {
            case 2:
                tempCenter.y += 100 ;

                break;
            case 5:
                tempCenter.x += 100;
                tempCenter.y += 100 ;

                break;
            case 3:
                tempCenter.x += 100 ;

                break;
            case 1:
                tempCenter.x += 100;
                tempCenter.y -= 100 ;

                break;
            case -2:
                tempCenter.y -= 100 ;

                break;
            case -5:
                tempCenter.x -= 100;
                tempCenter.y -= 100 ;

                break;
            case -3:
                tempCenter.x -= 100 ;

                break;
            case -1:
                tempCenter.x -= 100;
                tempCenter.y += 100 ;

                break;
            default:
                break;
        }

        Vector2 mousePos = Input.mousePosition;

        if (!dead)
        {
            Vector3 rawScreenPos = Input.mousePosition;
            rawScreenPos = new Vector3(rawScreenPos.x, rawScreenPos.y, cam.transform.position.z);

            Ray lookRay = cam.ScreenPointToRay(rawScreenPos);
            RaycastHit hit;

            // The ray hits only lookMask layers. lookVector is flattened to y=0, so the player
            // turns only about the vertical axis toward the cursor's ground point.
            if (Physics.Raycast(lookRay, out hit, Mathf.Infinity, lookMask))
            {
                Vector3 lookVector = hit.point - transform.position;
                lookVector.y = 0;

                Quaternion targetRotation = Quaternion.LookRotation(lookVector);

                transform.rotation = targetRotation;
            }
        }

        // Position is changed directly by the transform, not by physics, and only when some
        // direction is held, movement is not locked and the player is alive.
        if (dir != 0 && canMove && !dead)
        {
            transform.position = transform.position + posChangeVector;

            if(tempCenter != Vector2.zero)
            {
                animator.SetBool("Running", true);
                // The signed angle runs from the cursor direction to the movement direction, both
                // measured from the screen centre. With W held and the cursor straight above the
                // centre, it is 0 and gives Forward. With the cursor below the centre, it is 180.
                float angle = GetAngle(mousePos, center, tempCenter);

                // forwardAnimationAngle should be smaller than backwardsAnimationAngle, or the
                // Left and Right bands are empty. Positive angles select Left and negative ones
                // select Right.
                if(angle <= forwardAnimationAngle && angle >= -forwardAnimationAngle)
                {
                    animator.SetBool("Forward", true);
                    animator.SetBool("Backwards", false);
                    animator.SetBool("Left", false);
                    animator.SetBool("Right", false);
                }
                else if (angle > forwardAnimationAngle &&  angle < backwardsAnimationAngle)
                {
                    animator.SetBool("Forward", false);
                    animator.SetBool("Backwards", false);
                    animator.SetBool("Left", true);
                    animator.SetBool("Right", false);
                }
                else if (angle < -forwardAnimationAngle && angle > -backwardsAnimationAngle)
                {
                    animator.SetBool("Forward", false);
                    animator.SetBool("Backwards", false);
                    animator.SetBool("Left", false);
                    animator.SetBool("Right", true);
                }
                else if (angle >= backwardsAnimationAngle || angle <= -backwardsAnimationAngle)
                {
                    animator.SetBool("Forward", false);
                    animator.SetBool("Backwards", true);
                    animator.SetBool("Left", false);
                    animator.SetBool("Right", false);
                }
            }
            
        }
        else
        {
            animator.SetBool("Running", false);
            animator.SetBool("Forward", false);
            animator.SetBool("Backwards", false);
            animator.SetBool("Left", false);
            animator.SetBool("Right", false);
        }
    }

    /// <summary>
    /// Vector2.SignedAngle returns degrees from -180 to 180, positive when c lies counter-clockwise
    /// of a around b.
    /// </summary>
    public float GetAngle(Vector2 a, Vector2 b, Vector2 c)
    {
        return Vector2.SignedAngle(a - b, c - b);
    }
}
