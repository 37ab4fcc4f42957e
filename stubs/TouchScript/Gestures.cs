// Replacement for TouchScript's gestures (TouchScript.Gestures: Gesture, TapGesture,
// PressGesture, ReleaseGesture, PanGesture, MetaGesture): small components that something
// outside, such as the start's tap command or a test, fires with a plain method: Tap() or
// Pan(delta). A gesture fires only while its component is enabled and its object is
// active in the hierarchy.
using System;
using UnityEngine;

namespace TouchScript.Gestures
{
    /// <summary>
    /// A gesture on an object: its state, and StateChanged on each change.
    /// </summary>
    public abstract class Gesture : MonoBehaviour
    {
        public enum GestureState
        {
            Possible,
            Began,
            Changed,
            Ended,
            Recognized
        }

        public event EventHandler<GestureStateChangeEventArgs> StateChanged;

        public GestureState State { get; private set; }

        /// <summary>
        /// Sets the state and raises StateChanged.
        /// </summary>
        protected void SetState(GestureState state)
        {
            State = state;
            if (StateChanged != null)
            {
                StateChanged(this, new GestureStateChangeEventArgs(state));
            }
        }

        /// <summary>
        /// Recognizes a one-step gesture: Recognized, then back to Possible.
        /// </summary>
        protected bool Recognize(EventHandler<EventArgs> handler)
        {
            if (!isActiveAndEnabled)
            {
                return false;
            }
            SetState(GestureState.Recognized);
            if (handler != null)
            {
                handler(this, EventArgs.Empty);
            }
            SetState(GestureState.Possible);
            return true;
        }
    }

    public class GestureStateChangeEventArgs : EventArgs
    {
        public GestureStateChangeEventArgs(Gesture.GestureState state)
        {
            State = state;
        }

        public Gesture.GestureState State { get; private set; }
    }

    public class TapGesture : Gesture
    {
        public event EventHandler<EventArgs> Tapped;

        /// <summary>
        /// Fires a tap: StateChanged (Recognized) and Tapped. False when the gesture is off.
        /// </summary>
        public bool Tap()
        {
            return Recognize(Tapped);
        }
    }

    public class PressGesture : Gesture
    {
        public event EventHandler<EventArgs> Pressed;
    }

    public class ReleaseGesture : Gesture
    {
        public event EventHandler<EventArgs> Released;
    }

    public class PanGesture : Gesture
    {
        /// <summary>
        /// The movement, in world units, since the last state change.
        /// </summary>
        public Vector3 WorldDeltaPosition { get; private set; }

        /// <summary>
        /// Fires a drag by delta (world units): StateChanged Began with the whole delta, then
        /// Ended with none. False when the gesture is off.
        /// </summary>
        public bool Pan(Vector3 delta)
        {
            if (!isActiveAndEnabled)
            {
                return false;
            }
            WorldDeltaPosition = delta;
            SetState(GestureState.Began);
            WorldDeltaPosition = Vector3.zero;
            SetState(GestureState.Ended);
            SetState(GestureState.Possible);
            return true;
        }
    }

    /// <summary>
    /// Named only.
    /// </summary>
    public class MetaGesture : Gesture
    {
    }
}
