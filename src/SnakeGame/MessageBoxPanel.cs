/*
 * Shows one timed message on a panel that hides itself. Awake stores the shared instance and hides
 * the panel. ShowMessage sets the text and the hide time and clears any earlier OK action, so
 * PositiveButtonAddListener must come after ShowMessage. OnClick hides the panel first and then
 * runs the action.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace SnakeGame
{
    public class MessageBoxPanel : MonoBehaviour
    {
        public static MessageBoxPanel instance;
        public Text messageText;
        private UnityAction positiveAction;
        private float hideTime;

        void Awake()
        {
            instance = this;
            gameObject.SetActive(false);
        }

        void Update()
        {
            if (Time.time >= hideTime)
                gameObject.SetActive(false);
        }

        public MessageBoxPanel ShowMessage(string message, float seconds)
        {
            messageText.text = message;
            hideTime = Time.time + seconds;
            positiveAction = null;
            gameObject.SetActive(true);
            return this;
        }

        public void PositiveButtonAddListener(UnityAction action)
        {
            positiveAction = action;
        }

        /// <summary>
        /// the OK button
        /// </summary>
        public void OnClick()
        {
            gameObject.SetActive(false);
            if (positiveAction != null)
                positiveAction();
        }
    }
}
