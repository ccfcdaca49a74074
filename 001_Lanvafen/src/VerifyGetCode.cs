/*
 * Drives a verification-code button. Execute requests a code for VerifyNum; when the request
 * succeeds, the button is disabled and a countdown from time runs on the shared MiniMonoBehaviour
 * singleton, updating the label each second. When the countdown ends, the button is enabled again
 * and time is reset to 60.
 */
using Lanvafen.MelvoVio;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class VerifyGetCode : MonoBehaviour {
    public string VerifyNum;
    public int codeType = 0;
    private Button button;
    private Text text;
    private IEnumerator routine;
    private float time = 60f;

    private void Awake() {
        button = GetComponent<Button>();
        text = GetComponentInChildren<Text>();
        // Created in Awake so the first StopCoroutine in Execute and in OnDestroy has a routine to
        // refer to.
        routine = TimeCount();
    }

    public void Execute() {
        if (string.IsNullOrEmpty(VerifyNum)) {
            return;
        }

        // Does nothing unless status is OK.
        APIHelper.ApplyAuthCode(VerifyNum, codeType, (empty, status) => {
            if (status == HTTPStatus.OK) {
                text.text = "重新发送(" + time + ")";
                text.color = new Color32(150, 150, 150, 255);
                text.fontSize = 28;
                button.interactable = false;

                // Stops any earlier countdown before starting a new enumerator, because the
                // coroutine runs on the singleton and not on this button.
                MJSingleton<MiniMonoBehaviour>.Instance.StopCoroutine(routine);
                routine = TimeCount();
                MJSingleton<MiniMonoBehaviour>.Instance.StartCoroutine(routine);
            }
        });
    }

    private void OnDestroy() {
        // The singleton outlives this object, so the countdown is stopped here.
        MJSingleton<MiniMonoBehaviour>.Instance.StopCoroutine(routine);
    }

    private IEnumerator TimeCount() {
        while (time > 0) {
            yield return new WaitForSeconds(1f);
            time--;
            text.text = "重新发送(" + time + ")";
        }

        // After 60 ticks, time reaches 0 and the label, size and button are restored.
        if (time <= 0) {
            text.text = "发送验证码";
            text.color = new Color32(150, 150, 150, 255);
            text.fontSize = 30;
            button.interactable = true;
            time = 60;
        }
    }

}
