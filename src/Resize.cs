/*
 * Fits the UI and a perspective camera to the screen once, in Awake, so later resolution changes
 * are not applied. Both steps use the 960x540 design size as the reference.
 */
using UnityEngine;

public class Resize : MonoBehaviour
{
    public UIRoot uiRoot;
    public Camera setCamera;
    public float currentFOV;
    public int manualWidth = 960;
    public int manualHeight = 540;

    void Awake()
    {
        AdaptiveUI();
        GetCameraFOV();
    }
    void Update()
    {
    }

    void AdaptiveUI()
    {
        if (this.uiRoot != null)
        {
            //Screen.height/Screen.width大于manualHeight/manualWidth则uiRoot.manualHeight等于manualWidth*Screen.height/Screen.width
            //否则uiRoot.manualHeight等于固定值manualHeight
            if (Screen.height * manualWidth > manualHeight * Screen.width)
            {
                uiRoot.manualHeight = manualWidth * Screen.height / Screen.width;
            }
            else
            {
                uiRoot.manualHeight = manualHeight;
            }
        }
    }
    void GetCameraFOV()
    {
        //计算摄像机竖直方向视野角度公式如下：
        //Mathf.Tan(Mathf.PI * currentFOV / 360) = tan(currentFOV / 2)得到水平方向一半的视野，根据这个值在已知manualWidth的前提下求得manualHeight的一半
        //将竖直方向转换到内置值的2倍即是整个竖直方向的视野，这里为了方便直接替换了摄像机的内置FieldOfView值

        //这里有几个计算中使用的变量名需要说明：
        //wAndH为在游戏中显示的宽高比
        //halfFOVR为游戏预设显示画面宽度对应角度一半的tan值
        //halfResultR为经过预设显示画面比例（480:270 = 16:9）计算后得到垂直方向角度一半的tan值
        //explain为摄像机内置FieldOfView值，单位为角度

        if (setCamera != null && !setCamera.isOrthoGraphic)
        {
            // On a 16:9 screen wAndH is 1 and the field of view stays currentFOV. Screen 1024x768:
            // wAndH = 737280/552960 ≈ 1.333, and currentFOV 60 gives tan 30° ≈ 0.577, then ≈
            // 0.770, so the field of view becomes about 75.2. The horizontal view is kept equal to
            // a 960:540 screen.
            float wAndH = (float)(manualWidth * Screen.height) / (Screen.width * manualHeight);
            float halfFOVR = Mathf.Tan(Mathf.PI * currentFOV / 2 / 180);
            float halfResultR = halfFOVR * wAndH;
            float explain = Mathf.Atan(halfResultR) * 180 / Mathf.PI * 2;
            setCamera.fieldOfView = explain;
        }
    }
}
