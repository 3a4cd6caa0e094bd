/*
 * Fills a chat entry's name and message texts, then sizes the entry to an estimated line count.
 */
using UnityEngine;
using UnityEngine.UI;

public class ChatMsgBundle : MonoBehaviour {

    public Text goName;
    public Text goMsg;
    public float height;

    public void SetData(string name,string msg)
    {
        goName.text = name;
        goMsg.text = msg;

        // Restarts height from the name row, so repeated calls don't accumulate.
        height = goName.gameObject.GetComponent<RectTransform>().sizeDelta.y;
        // Assumes about 25 characters per line, with at least one line: 30 characters gives 55/25
        // = 2.2, cut to 2 lines below.
        var lineCount = (msg.Length + 25.0f) / 25.0f;
        height += (goMsg.gameObject.GetComponent<RectTransform>().sizeDelta.y) * (int)lineCount;

        Vector2 sizeV2 = this.gameObject.GetComponent<RectTransform>().sizeDelta;
        sizeV2.y = height;
        this.gameObject.GetComponent<RectTransform>().sizeDelta = sizeV2;

        Vector3 namePos = goName.transform.localPosition;
        namePos.y = 0.0f;
        goName.transform.localPosition = namePos;

        Vector3 msgPos = goMsg.transform.localPosition;
        msgPos.y = -80.0f;
        goMsg.transform.localPosition = msgPos;
    }
}
