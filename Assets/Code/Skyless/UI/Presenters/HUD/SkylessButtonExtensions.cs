/*
 * Extension methods for UnityEngine.UI.Button. SetOnClick adds a click action, and the rest manage
 * a numeric notification badge found at a fixed place under the button. The count lives only in
 * the badge's TextMeshPro text, so UpdateNotification reads it back, adds the change and either
 * shows the sum or clears the badge.
 */
using System;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Skyless.Assets.Code.Skyless.UI.Presenters.HUD
{
    public static class SkylessButtonExtensions
    {
        public static void SetOnClick(this Button button, Action toFireOnClick)
        {
            // A null action or a null button is ignored without throwing, and listeners already on
            // the button are kept.
            if (toFireOnClick == null || button == null)
            {
                return;
            }

            button.onClick.AddListener(() => toFireOnClick());
        }

        public static void ClearNotification(this Button button)
        {
            GameObject notification = FetchNotificationGameObject(button);
            notification.SetActive(false);
            // Writing "0" means a later UpdateNotification starts its sum from zero.
            notification.GetComponentInChildren<TextMeshProUGUI>().text = 0.ToString();
        }

        public static void UpdateNotification(this Button button, int changeValue)
        {
            GameObject notification = FetchNotificationGameObject(button);
            // If the text is not a number, TryParse leaves i at 0, so the change is added to zero.
            // For example, text "2" with a change of -3 gives -1, which clears the badge.
            int.TryParse(notification.GetComponentInChildren<TextMeshProUGUI>().text, out int i);
            int summedValue = i + changeValue;

            if (summedValue > 0)
            {
                notification.SetActive(true);
                notification.GetComponentInChildren<TextMeshProUGUI>().text = summedValue.ToString();
            }
            else
            {
                button.ClearNotification();
            }
        }

        /// <summary>
        /// Unlike UpdateNotification, this ignores the old text, and any value of zero or less
        /// clears the badge.
        /// </summary>
        public static void SetNotification(this Button button, int newValue)
        {
            GameObject notification = FetchNotificationGameObject(button);
            if (newValue > 0)
            {
                notification.SetActive(true);
                notification.GetComponentInChildren<TextMeshProUGUI>().text = newValue.ToString();
            }
            else
            {
                button.ClearNotification();
            }
        }

        public static GameObject FetchNotificationGameObject(this Button button)
        {
            try
            {
                // The badge must be the third child of the button's second child. Any other
                // layout, or a null button, ends in the exception thrown by the catch below.
                return button.transform.GetChild(1).gameObject.transform.GetChild(2).gameObject;
            }
            catch
            {
                throw new Exception($"GameObject's Notification object not found to have a Notification - Check the structure of the object against {nameof(FetchNotificationGameObject)} in {nameof(SkylessButtonExtensions)}.");
            }

        }
    }
}
