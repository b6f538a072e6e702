/*
 * Keeps this object's local Z rotation in step with an accordion element's open state by polling
 * the element every frame. When the state flips, it rotates to -90 degrees for open and 0 for
 * closed, either tweened over the accordion's transition time or set at once. Enabling snaps to
 * the current state without animation, and clicking toggles the element.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.UI.Extensions;

namespace Garbenex.UI
{
    public class CollapseExpandButton : MonoBehaviour
    {
        private const float TargetZRot = -90f;

        [SerializeField] private AccordionElement driver;
        [SerializeField] private bool animate = true;

        private Accordion m_Accordion;

        private bool cachedIsOn;
        
        public void OnClick()
        {
            if (driver)
            {
                driver.isOn = !driver.isOn;
            }
        }

        protected virtual void Awake()
        {
            if (driver)
            {
                m_Accordion = driver.gameObject.GetComponentInParent<Accordion>();
            }
            else
            {
                // With no element to follow, there is nothing to poll, so Update stops running.
                enabled = false;
            }
        }

        protected virtual void OnEnable()
        {
            // Forced because the cached flag starts false and may be stale after a disable, so the
            // rotation is applied even if the flags already match.
            CheckIsOn(false, true);
        }

        protected virtual void Update()
        {
            CheckIsOn(animate);
        }

        private void CheckIsOn(bool animate, bool force = false)
        {
            if(!driver) return;
            
            if (cachedIsOn != driver.isOn || force)
            {
                float transDuration = Accordion ? Accordion.transitionDuration : 0;
                cachedIsOn = driver.isOn;
                
                if (animate && transDuration > 0)
                {
                    float targetZRot = GetZRotTarget(cachedIsOn);

                    // Stops any running tween first, so a quick re-toggle doesn't leave two
                    // rotations competing.
                    LeanTween.cancel(gameObject);
                    LeanTween.rotateZ(gameObject, targetZRot, transDuration)
                       .setOnComplete(() =>
                        {
                            // Sets the exact target angle once the tween ends.
                            ZRot = targetZRot;
                        });
                }
                else
                {
                    ZRot = GetZRotTarget(cachedIsOn);
                }
            }
        }
        
        private float GetZRotTarget(bool state)
        {
            // For example, true gives -90 and false gives 0.
            return !state ? 0 : TargetZRot;
        }

        private Accordion Accordion => !driver ? null : driver.Accordion;

        private float ZRot
        {
            get => transform.localEulerAngles.z;
            set
            {
                Vector3 eulers = transform.localEulerAngles;
                eulers.z = value;
                transform.localEulerAngles = eulers;
            }
        }
    }
}
