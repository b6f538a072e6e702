/*
 * Shows the sprite that matches a given character on this object's Image, and hides the Image when
 * there is no sprite for that character. ApplyForCharacter looks up one of three serialized
 * sprites, and ApplySprite then sets or clears it. The Image is fetched lazily, so calls that
 * arrive before Awake still work.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Garbenex.UI
{
    [RequireComponent(typeof(Image))]
    public class PerCharacterImage : PerCharacterUIBehaviour
    {
        [SerializeField]
        string description;

        [SerializeField]
        Sprite ltSprite;

        [SerializeField]
        Sprite plutoSprite;

        [SerializeField]
        Sprite saturnSprite;

        private Image image;

        /// <summary>
        /// If the cached field is still null, it is filled from GetComponent on first access.
        /// </summary>
        private Image Image
        {
            get
            {
                if (image == null)
                {
                    image = GetComponent<Image>();
                }
                return image;
            }
        }

        protected virtual void Awake() { image = GetComponent<Image>(); }

        public override void ApplyForCharacter(GarbenexCharacter character)
        {
            ApplySprite(GetSpriteForCharacter(character));
        }

        private void ApplySprite(Sprite sprite)
        {
            // Unity's bool conversion is false for a missing or destroyed Image, so nothing is
            // changed in either case.
            if (!Image)
            {
                return;
            }

            if (!sprite)
            {
                // Hide
                Image.enabled = false;
                Image.sprite = null;
            }
            else
            {
                Image.sprite = sprite;
                Image.enabled = true;
            }
        }

        private Sprite GetSpriteForCharacter(GarbenexCharacter character)
        {
            switch (character)
            {
                case GarbenexCharacter.LunaTerra:
                    return ltSprite;
                case GarbenexCharacter.Pluto:
                    return plutoSprite;
                case GarbenexCharacter.Saturn:
                    return saturnSprite;
            }
            // Any other character value reaches this line and gets null, which hides the Image. An
            // unassigned sprite field hides it too.
            return null;
        }
    }
}
