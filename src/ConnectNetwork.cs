/*
 * Shows a spinning overlay while communicating: Update rotates the pivot every frame. ShowPanel
 * sets the prompt text, hides sm and cancels any pending timer. SetIAP starts a 15-second timer
 * that hides the overlay by itself.
 */
using System.Collections;
using UnityEngine;
using CommonDll;

public class ConnectNetwork : MonoBehaviour
{
    public Transform rotateTrans; // 旋转轴心transform
    public UILabel promptText;      // 提示文本控件
    public GameObject sm;
    public bool isIAP;
    private float rotateSpeed = -300f;
    private Coroutine iapCoroutine;

    void Start()
    {

    }

    void Update()
    {
        rotateTrans.transform.Rotate(new Vector3(0, 0, rotateSpeed * Time.deltaTime));
    }

    public void ShowPanel(string promptText = "通讯中")
    {
        sm.SetActive(false);
        this.promptText.text = promptText;
        this.gameObject.SetActive(true);
        this.isIAP = false;
        if (iapCoroutine != null)
        {
            StopCoroutine(iapCoroutine);
            iapCoroutine = null;
        }
    }

    public void SetIAP()
    {
        this.isIAP = true;
        if (iapCoroutine != null)
        {
            // Stopping the earlier coroutine keeps only one timer alive, so the 15 seconds count
            // from the latest call.
            StopCoroutine(iapCoroutine);
        }
        iapCoroutine = StartCoroutine(IAPTimer());
    }

    IEnumerator IAPTimer()
    {
        yield return new WaitForSeconds(15f);
        this.gameObject.SetActive(false);
        iapCoroutine = null;
    }

    public void ShowSM()
    {
        this.sm.SetActive(true);
    }
}
