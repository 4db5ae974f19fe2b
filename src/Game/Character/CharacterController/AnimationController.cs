using System;
using UnityEngine;

namespace Game.Character.CharacterController
{
    public class AnimationController : MonoBehaviour
    {
        public float gravityMultiplier = 1f;
        private float forwardAmount;

        public bool AnimOnGround { get; private set; } = true;

        public float AnimationMultiplier
        {
            get { return GetComponent<Animator>().speed; }
            set { GetComponent<Animator>().speed = value; }
        }

        public event Action JumpEvent;
        public event Action OnGroundEvent;
        public event Action InAirEvent;

        public float GetForwardAmount()
        {
            return forwardAmount;
        }

        /// <summary>
        /// Called each frame by the character's input and ground check; a jump from the ground
        /// leaves it at once.
        /// </summary>
        public void Move(float forwardAmount, bool onGround, bool jump)
        {
            this.forwardAmount = forwardAmount;
            if (jump && AnimOnGround)
            {
                if (JumpEvent != null) JumpEvent();
                onGround = false;
            }
            if (onGround != AnimOnGround)
            {
                AnimOnGround = onGround;
                Action groundEvent = onGround ? OnGroundEvent : InAirEvent;
                if (groundEvent != null) groundEvent();
            }
        }

        void FixedUpdate()
        {
            if (!AnimOnGround)
            {
                // The Rigidbody already falls with gravity once; this adds the extra multiples.
                Rigidbody body = GetComponent<Rigidbody>();
                body.velocity += UnityEngine.Physics.gravity * ((gravityMultiplier - 1f) * Time.fixedDeltaTime);
            }
        }
    }
}
