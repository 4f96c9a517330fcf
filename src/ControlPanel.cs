/*
 * Drives the in-race HUD. Each frame it writes the distance record, the speed and a colored
 * countdown, and reveals bomb markers as time runs low. Under phone control it also turns touches
 * on four on-screen buttons into drive and steering calls on the car. Start routes the speed and
 * timer label clicks to the shared client handler and hides every bomb marker, and OnEnable shows
 * at most one pending tutorial guide. State is shared through GameData and the PlayerControl
 * singleton: the countdown reads it and CarControl writes it every frame.
 */
using UnityEngine;

public class ControlPanel : MonoBehaviour
{
    /// <summary>
    /// Touch positions are turned into rays through this camera, so it must be the camera that sees
    /// the button colliders.
    /// </summary>
    public Camera uiCamera;
    public UIButton runUIButton;
    public UIButton backUIButton;
    public UIButton leftUIButton;
    public UIButton rightUIButton;

    /// <summary>
    /// Which on-screen buttons are held this frame; CarControl clears and rebuilds all four every
    /// call.
    /// </summary>
    private bool isRun;
    private bool isBack;
    private bool isLeft;
    private bool isRight;

    public UILabel runBomb1Label;
    public UILabel bomb2Label;
    public UILabel currentRecord;
    public UILabel currentSpeed;
    public UILabel timeDown;

    /// <summary>
    /// In Start, clicks on these two listeners go to the client's OnOtherButtonClick.
    /// </summary>
    public UIEventListener speedListener;
    public UIEventListener timeDownListener;

    void Start()
    {
        // Reads the client singleton in Start, so MotoClientPeer.clientInsta must already be set
        // when this panel starts.
        speedListener.onClick = MotoClientPeer.clientInsta.OnOtherButtonClick;
        timeDownListener.onClick = MotoClientPeer.clientInsta.OnOtherButtonClick;

        // Every marker starts hidden, and Update switches each one on as the remaining time
        // reaches its showTime.
        foreach (BombNoControl bombNoControl in PlayerControl.playerControlInsta.bombNoControlList)
        {
            bombNoControl.gameObject.SetActive(false);
        }
    }

    void OnEnable()
    {
        // While the current guide step is Ingot2, no control guide is shown.
        if (GameData.currentGuid == enGuid.Ingot2)
        {
            return;
        }
        // The checks run in order and only the first one that passes shows its guide, so each
        // enable shows at most one guide.
        if (GameData.GuidCheck(enGuid.Control_Time))
        {
            MotoClientPeer.clientInsta.guidPanel.guidList[(int)enGuidIndex.Control_Time].ShowGuid();
        }
        else if (GameData.GuidCheck(enGuid.Control_Speed))
        {
            MotoClientPeer.clientInsta.guidPanel.guidList[(int)enGuidIndex.Control_Speed].ShowGuid();
        }
        else if (GameData.GuidCheck(enGuid.Control_Zhuanxiang))
        {
            MotoClientPeer.clientInsta.guidPanel.guidList[(int)enGuidIndex.Control_Zhuanxiang].ShowGuid();
        }
        else if (GameData.GuidCheck(enGuid.Control_Stop))
        {
            MotoClientPeer.clientInsta.guidPanel.guidList[(int)enGuidIndex.Control_Stop].ShowGuid();
        }
        else if (GameData.GuidCheck(enGuid.Control_Run))
        {
            MotoClientPeer.clientInsta.guidPanel.guidList[(int)enGuidIndex.Control_Run].ShowGuid();
        }
        else if (GameData.GuidCheck(enGuid.Revive_Time))
        {
            MotoClientPeer.clientInsta.guidPanel.guidList[(int)enGuidIndex.Revive_Time].ShowGuid();
        }
    }

    void Update()
    {
        currentRecord.text = "成绩:" + ((int)(GameData.GetCurrentRecord())) + "M";
        // The cast truncates before Abs, so reversing at -12.7 shows "12KM/H".
        currentSpeed.text = Mathf.Abs((int)(PlayerControl.playerControlInsta.carControl.carCurrentSpeed)) + "KM/H";

        // A gameTimeCount of -1 marks untimed play, which shows a fixed message and skips both the
        // countdown and the bomb markers.
        if (GameData.gameTimeCount == -1)
        {
            timeDown.text = "[00ff00]单机模式不限时";
        }
        else
        {
            // Ceil keeps a partial second on screen, so with gameTimeCount 60 and gameTime 59.3
            // the result is 1 and not 0. Zero is reached only when the time is fully used.
            int residueTime = (int)Mathf.Ceil(GameData.gameTimeCount - GameData.gameTime);

            // When time runs out the player crashes, and DoCrash is called again every frame while
            // residueTime stays at or below zero.
            if (residueTime <= 0)
            {
                PlayerControl.playerControlInsta.DoCrash();
                return;
            }
            else
            {
                string m = ((byte)(residueTime / 60)).ToString();
                string s = ((byte)(residueTime % 60)).ToString();
                // Prefixes zeros until the string is two characters long; with residueTime 75, m
                // goes from "1" to "01" and s stays "15".
                for (; m.Length != 2; m = "0" + m) ;
                for (; s.Length != 2; s = "0" + s) ;

                // Red rises and green falls as the time drains, so the color fades from green to
                // red. With gameTimeCount 300 and residueTime 75, r is 191 (BF) and g is 63 (3F),
                // which gives the NGUI color markup "[BF3F00]01:15".
                byte r = (byte)(255.0f * (1 - (float)residueTime / GameData.gameTimeCount));
                byte g = (byte)(255.0f * residueTime / GameData.gameTimeCount);
                byte b = 0x00;

                timeDown.text = "[" + r.ToString("X2") + g.ToString("X2") + b.ToString("X2") + "]" + m + ":" + s;
            }

            // A marker turns on once the remaining seconds drop to its showTime and is never
            // turned off here.
            foreach (BombNoControl bombNoControl in PlayerControl.playerControlInsta.bombNoControlList)
            {
                if (bombNoControl.showTime >= residueTime)
                {
                    if (!bombNoControl.gameObject.activeSelf)
                    {
                        bombNoControl.gameObject.SetActive(true);
                    }
                }
            }
        }

        // Touch steering runs only under phone control.
        if (GameData.isPhoneControl) CarControl();
    }

    /// <summary>
    /// Activating the panel also triggers OnEnable and its guide check.
    /// </summary>
    public void DoGameStart()
    {
        gameObject.SetActive(true);
    }

    void CarControl()
    {
        // Every button is reset to Normal each frame so a released button loses its pressed look;
        // touches found below press it again.
        this.runUIButton.SetState(UIButtonColor.State.Normal, true);
        this.backUIButton.SetState(UIButtonColor.State.Normal, true);
        this.leftUIButton.SetState(UIButtonColor.State.Normal, true);
        this.rightUIButton.SetState(UIButtonColor.State.Normal, true);

        this.isRun = this.isBack = this.isLeft = this.isRight = false;

        if (Input.touchCount > 0)
        {
            // Each touch is tested on its own, so two fingers can hold, for example, run and left
            // together.
            foreach (Touch finger in Input.touches)
            {
                Ray ray = this.uiCamera.ScreenPointToRay(finger.position);
                RaycastHit hit;
                // Only the nearest collider hit by the ray counts, and a hit on anything other
                // than the four buttons is ignored.
                if (Physics.Raycast(ray, out hit))
                {
                    if (hit.collider.gameObject == this.runUIButton.gameObject)
                    {
                        this.isRun = true;
                        this.runUIButton.SetState(UIButtonColor.State.Pressed, true);
                    }
                    else if (hit.collider.gameObject == this.backUIButton.gameObject)
                    {
                        this.isBack = true;
                        this.backUIButton.SetState(UIButtonColor.State.Pressed, true);
                    }
                    else if (hit.collider.gameObject == this.leftUIButton.gameObject)
                    {
                        this.isLeft = true;
                        this.leftUIButton.SetState(UIButtonColor.State.Pressed, true);
                    }
                    else if (hit.collider.gameObject == this.rightUIButton.gameObject)
                    {
                        this.isRight = true;
                        this.rightUIButton.SetState(UIButtonColor.State.Pressed, true);
                    }
                }
            }
        }

        // Both car flags are cleared before the drive calls below.
        PlayerControl.playerControlInsta.carControl.isBreak = false;
        PlayerControl.playerControlInsta.carControl.isRun = false;

        // If run and back are both held, run wins.
        if (this.isRun || this.isBack)
        {
            if (this.isRun)
            {
                // While isBomb1 is set, run does not accelerate and only the effects are turned
                // off.
                if (!PlayerControl.playerControlInsta.isBomb1)
                {
                    PlayerControl.playerControlInsta.carControl.Run();
                }
                else
                {
                    PlayerControl.playerControlInsta.runEffect.SetActive(false);
                }
                PlayerControl.playerControlInsta.stopEffect.SetActive(false);
            }
            else
            {
                PlayerControl.playerControlInsta.carControl.Back();
                PlayerControl.playerControlInsta.runEffect.SetActive(false);
            }
        }
        else
        {
            // With no drive button held, the torque is reset, the stop sound ends and both effects
            // are hidden.
            PlayerControl.playerControlInsta.carControl.InitMotorTorque();
            PlayerControl.playerControlInsta.stopAudioSource.Stop();
            PlayerControl.playerControlInsta.runEffect.SetActive(false);
            PlayerControl.playerControlInsta.stopEffect.SetActive(false);
        }

        // Left wins over right; with neither held, TurnInit is called.
        if (this.isLeft || this.isRight)
        {
            if (this.isLeft)
            {
                PlayerControl.playerControlInsta.carControl.CarTurn(-1);
            }
            else if (this.isRight)
            {
                PlayerControl.playerControlInsta.carControl.CarTurn(1);
            }
        }
        else
        {
            PlayerControl.playerControlInsta.carControl.TurnInit();
        }
    }

    /// <summary>
    /// Swaps the two steer buttons through a temporary, so calling it twice restores the layout.
    /// </summary>
    public void LeftRightButtonChange()
    {
        Vector3 v = leftUIButton.transform.localPosition;
        leftUIButton.transform.localPosition = rightUIButton.transform.localPosition;

        rightUIButton.transform.localPosition = v;
    }
}
