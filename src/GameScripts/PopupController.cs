/*
 * Runs one confirmation popup and one timed toast for the scene through static methods that use
 * the instance set in Awake. A popup keeps its OK and cancel callbacks and runs the chosen one
 * once it has closed. A toast stays up for toastDuration seconds, counted down in Update.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

namespace GameScripts {
    public enum ToastPost {
        Top,
        Center,
    }

    public class PopupController : MonoBehaviour {
        static PopupController instance;

        public static bool isShowing { get; private set; }

        public GameObject gojPopup;
        public Text txtMessage;
        public Text txtOk;
        public Button btOk;
        public Button btCancel;
        public Text txtToast;
        public float toastDuration = 1.5f;

        Action _onOk, _onCancel;
        float _toastTime;

        void Awake() {
            // Static calls made before this Awake find instance null and throw.
            instance = this;
            isShowing = false;
            // The handlers read _onOk and _onCancel when the button is clicked, so they run the
            // callbacks of the most recent Open.
            btOk.onClick.AddListener(() => Close(_onOk));
            btCancel.onClick.AddListener(() => Close(_onCancel));
            gojPopup.SetActive(false);
            txtToast.gameObject.SetActive(false);
        }

        void Update() {
            if (_toastTime <= 0) return;
            _toastTime -= Time.deltaTime;
            // With the default 1.5 s and frames of 0.5 s each, the toast hides on the third frame.
            if (_toastTime <= 0) txtToast.gameObject.SetActive(false);
        }

        public static void ShowPopup(string message, Action onOk = null, Action onCancel = null, bool isShowCancel = true) {
            instance.Open(message, onOk, onCancel, "OK", isShowCancel);
        }

        /// <summary>
        /// This overload always shows the cancel button; a call whose fourth argument is a string
        /// picks it over the bool form.
        /// </summary>
        public static void ShowPopup(string message, Action onOk, Action onCancel, string okText) {
            instance.Open(message, onOk, onCancel, okText, true);
        }

        // OK opens the shop to buy the coins that are missing
        public static void ShowBuyCoinPopup(int coinNeeded) {
            ShowPopup("You need " + coinNeeded + " more coins !", () => MainMenuUIController.instance.pnlShop.Show(), null, "BUY COIN");
        }

        public static void ShowToast(string message, ToastPost post) {
            instance.txtToast.text = message;
            instance.txtToast.transform.localPosition = post == ToastPost.Top ? new Vector3(0, 300) : Vector3.zero;
            instance.txtToast.gameObject.SetActive(true);
            // A new toast replaces the text and restarts the full countdown.
            instance._toastTime = instance.toastDuration;
        }

        void Open(string message, Action onOk, Action onCancel, string okText, bool isShowCancel) {
            txtMessage.text = message;
            txtOk.text = okText;
            _onOk = onOk;
            _onCancel = onCancel;
            btCancel.gameObject.SetActive(isShowCancel);
            gojPopup.SetActive(true);
            isShowing = true;
        }

        void Close(Action callback) {
            gojPopup.SetActive(false);
            isShowing = false;
            // The popup closes before the callback runs, so a callback that opens another popup
            // leaves that one showing.
            if (callback != null) callback();
        }
    }
}
