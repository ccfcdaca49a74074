/*
 * Requests an email verification code and, on success, locks its button into a per-second
 * countdown. Execute sends emailNum and codeType through APIHelper.ApplyAuthCode, and only a zero
 * status starts the countdown. The countdown runs on the MiniMonoBehaviour instance, not on this
 * component. TimeCount re-enables the button and restores time to 60 when it reaches zero.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using Lanvafen.MelvoVio;

public class EmailGetCode : MonoBehaviour
{
    public string emailNum;
    public int codeType;//类型 验证码类型(0注册1密码重置2邮箱变更3绑定邮箱), 
    Button button;
    Text text;
    IEnumerator routine;
    /// <summary>
    /// Seconds left, shared across runs; it is reset to 60 only when a countdown finishes, so a
    /// restarted routine continues from the current count.
    /// </summary>
    private float time = 60;

    private void Awake()
    {
        button = GetComponent<Button>();
        text = GetComponentInChildren<Text>();
        routine = TimeCount();
    }

    public void Execute()
    {
        if (string.IsNullOrEmpty(emailNum))
        {
            return;
        }
        APIHelper.ApplyAuthCode(emailNum, codeType, (empty, status) =>
        {
            if (status == 0)
            {
                text.text = "重新发送(" + time + ")";
                text.color = new Color32(150, 150, 150, 255);
                text.fontSize = 28;
                button.interactable = false;
                // Stopping the previous routine before starting a new one keeps two countdowns
                // from decrementing time together.
                MiniMonoBehaviour.Instance.StopCoroutine(routine);
                routine = TimeCount();
                MiniMonoBehaviour.Instance.StartCoroutine(routine);
            }
        });
    }

    void OnDestroy()
    {
        MiniMonoBehaviour.Instance.StopCoroutine(routine);
    }

    IEnumerator TimeCount()
    {
        while (time > 0)
        {
            yield return new WaitForSeconds(1f);
            time--;
            text.text = "重新发送(" + time + ")";
        }

        if (time <= 0)
        {
            text.text = "发送验证码";
            text.color = new Color32(150, 150, 150, 255);
            text.fontSize = 30;
            button.interactable = true;
            time = 60;
        }
    }
}
