/*
 * Starts or stops the Animator's attack state by setting its Attack bool.
 */
using UnityEngine;

public class HeroAnimator : MonoBehaviour
{
    public Animator animator;

   public void PlayerAnimator()
    {
        animator.SetBool("Attack", true);
    }

    public void StopPlayerAnimator()
    {
        animator.SetBool("Attack", false);
    }
}
