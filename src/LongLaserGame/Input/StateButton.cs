/*
 * Turns taps from a TapGesture on a sprite into an OnClick event. When an on sprite is assigned,
 * each tap also flips IsActive, which swaps the renderer between onSprite and offSprite.
 */
namespace LongLaserGame.Input
{
    using System;
    using TouchScript.Gestures;
    using UnityEngine;

    [RequireComponent(typeof(SpriteRenderer))]
    [RequireComponent(typeof(TapGesture))]
    public class StateButton : MonoBehaviour
    {
        private TapGesture tap;

        [SerializeField]
        protected Sprite offSprite;

        [SerializeField]
        protected Sprite onSprite;

        protected SpriteRenderer spriteRenderer;

        /// <summary>
        /// Computed once in Awake, so assigning onSprite afterwards does not turn on toggling.
        /// </summary>
        protected bool haveOnState;

        public event EventHandler OnClick;

        private bool _isActive;

        public bool IsActive
        {
            get 
            {
                return _isActive;
            }
            set
            {
                this._isActive = value;
                // Before Awake the renderer is null, so only the flag is stored and the sprite
                // keeps its current image.
                if (this.spriteRenderer != null)
                {
                    this.spriteRenderer.sprite = (value) ? this.onSprite : this.offSprite;
                }
			}
        }

        protected virtual void Awake()
        {
            this.spriteRenderer = this.GetComponent<SpriteRenderer>();
            this.tap = this.GetComponent<TapGesture>();
            this.haveOnState = this.onSprite != null;
        }

        protected virtual void OnEnable()
        {
            // Subscribing on enable and unsubscribing on disable stops inactive buttons from
            // reacting; Awake must have set tap first.
            tap.Tapped += HandleTapped;
        }

        protected virtual void OnDisable()
        {
            tap.Tapped -= HandleTapped;
        }

        private void HandleTapped(object sender, EventArgs e)
        {
            if (haveOnState)
            {
                // The state flips before OnClick, so handlers read the new value.
                IsActive = !IsActive;
            }
            if (OnClick != null)
            {
                OnClick(this, e);
            }
        }
    }
}
