/*
 * Coroutine extension that plays an Animator state and keeps yielding until layer 0's normalized
 * time reaches 1.
 */
using System.Collections;
using UnityEngine;

namespace ZalnoFen
{
    public static class AnimatorExtensions
    {
        public static IEnumerator PlayAsync(this Animator animator, string stateName)
        {
            var time = 0f;
            animator.Play(stateName);
            yield return new WaitForEndOfFrame();

            while (time < 1f)
            {
                var currentState = animator.GetCurrentAnimatorStateInfo(0);
                time = currentState.normalizedTime;
                // Yielding a plain value resumes the coroutine on the next frame.
                yield return false;
            }
        }
    }
}
