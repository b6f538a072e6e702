/*
 * Keeps every enabled PilotActor in a static list, so static calls can set the "Speaking" bool on
 * each one's Animator. Actors whose name matches are marked speaking and all others are marked not
 * speaking. Awake clears the flag, and enabling or disabling adds or removes the actor from the
 * list.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Garbenex
{
    public class PilotActor : GarbenexActor
    { 
        [SerializeField] protected UnityEngine.UI.Image dimmerImage;

        /// <summary>
        /// Shared by all instances; the loops skip entries that Unity reports as destroyed.
        /// </summary>
        private static List<PilotActor> allPilotActors = new List<PilotActor>();

        public static void MarkNoPilotSpeaking()
        {
            foreach (var actor in allPilotActors)
            {
                if (actor)
                {
                    actor.MarkNotSpeaking();
                }
            }
        }

        public static void MarkPilotSpeaking(string charName)
        {
            // Both sides are lowercased, so "PILOT" matches an actor named "pilot"; a null
            // charName throws here.
            string lower = charName.ToLower();
            foreach (var actor in allPilotActors)
            {
                if (!actor)
                {
                    continue;
                }

                if (actor.ActorName.ToLower() == lower)
                {
                    actor.MarkSpeaking();
                }
                else
                {
                    actor.MarkNotSpeaking();
                }
            }
        }
        
        private Animator animator;
        /// <summary>
        /// Caches the Animator found on the same GameObject on first use; if there is none, each
        /// access repeats GetComponent and SetBool throws on null.
        /// </summary>
        private Animator Animator
        {
            get
            {
                if (animator)
                {
                    return animator;
                }
                else
                {
                    return animator = GetComponent<Animator>();
                }
            }
        }

        protected override void Awake()
        {
            // Runs before base Awake, so the Speaking flag starts false.
            MarkNotSpeaking();
            base.Awake();
        }

        protected override void OnEnable()
        {
            // Actors are registered only while enabled, so the static calls never update a
            // disabled actor.
            allPilotActors.Add(this);
            base.OnEnable();
        }

        protected override void OnDisable()
        {
            allPilotActors.Remove(this);
            base.OnDisable();
        }

        protected override void DidStartShowing(bool animating)
        {
            if (Application.isPlaying)
            {
            }
        }

        protected override ZalnoFen.TerminableYieldInstruction Hide(float duration)
        {
            return base.Hide(duration);
        }

        public void MarkSpeaking()
        {
            Animator.SetBool("Speaking", true);
        }

        public void MarkNotSpeaking()
        {
            Animator.SetBool("Speaking", false);
        }
    }
}
