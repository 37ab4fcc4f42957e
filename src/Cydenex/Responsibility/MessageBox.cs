/*
 * A generic pop-up that shows a title and message and, on Click, hides itself and runs an optional
 * one-shot callback.
 */
using UnityEngine;
using System;
using UnityEngine.UI;

namespace Cydenex.Responsibility
{
    public class MessageBox : PopUp
    {
        [SerializeField]
        Text titleText;

        [SerializeField]
        Text messageText;

        Action _clickAction = null;

        public override void Show()
        {
            Show("Title", "Message");
        }

        public void Show(string title, string message)
        {
            Show(title, message, null);
        }

        public void Show(string title, string message, System.Action clickAction)
        {
            titleText.text = title;
            messageText.text = message;
            _clickAction = clickAction;
            this.gameObject.SetActive(true);
        }

        internal void Click()
        {
            // The callback is cleared and the box hidden before the callback runs, so a callback
            // that calls Show again keeps its new callback and stays visible.
            Action clickAction = _clickAction;
            _clickAction = null;
            this.gameObject.SetActive(false);
            if (clickAction != null)
            {
                clickAction();
            }
        }
    }
}
