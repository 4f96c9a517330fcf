/*
 * Runs one play session of the driving scene and is reached through the static playerControlInsta
 * set in Awake. Awake adjusts panels for alone mode and binds dgc1 to GameCtrol and dgc2 to
 * CommonFunction.GameCtrol2. Start then starts play, shows results, offers a revive or submits the
 * result. While isPlaying, Update adds time and distance to GameData, refreshes the bomb countdown
 * labels and calls DoCrash when the car falls below crashY. GameCtrol sends the result to the
 * server, and SetBomb applies one of two timed effects through coroutines.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using CommonDll;

public class PlayerControl : MonoBehaviour
{
    /// <summary>
    /// dgc1 and dgc2 stay null until Awake binds them, so Start and DoGameCtrol1 depend on Awake
    /// having run first.
    /// </summary>
    private delegate void DelGameControl1();
    private DelGameControl1 dgc1;
    /// <summary>
    /// ocgc1 is the operation code GameCtrol sends the result with, and ocgc2 is the status
    /// GameCtrol stores when the game ends.
    /// </summary>
    private CommonDll.C2SOperationCode ocgc1 = CommonDll.C2SOperationCode.DataCode;
    private delegate string DelGameControl2(ref string result);
    private DelGameControl2 dgc2;
    private enGameStatueCount ocgc2 = enGameStatueCount.End;
    /// <summary>
    /// Update calls DoCrash once the car's local y drops below this value, for example at -20.5.
    /// </summary>
    public const float crashY = -20;
    public bool isPlaying = false;
    public CarControl carControl;
    public GameStartPanel gameStartPanel;
    public GameEndPanel gameEndPanel;
    public GamePositionPanel gamePositionPanel;
    public PromptPanel promptPanel;
    public PlayerPanel playerPanel;
    public ReviviePanel reviviePanel;
    public MovePromptPanel movePromptPanel;
    public OilLessPanel oilLessPanel;
    public IngotLessPanel ingotLessPanel;
    public UIEventListener showChatButton;
    public OilPromptPanel oilPromptPanel;
    public IngotPromptPanel ingotPromptPanel;
    public RewardPanel rewardPanel;
    public GameObject singlePanels;
    public RewardIngotPanel rewardIngotPanel;
    public GameObject multPanels;
    public GameObject allPanels;
    public GameObject runEffect;
    public GameObject stopEffect;
    public AudioSource runAudioSource;
    public AudioSource stopAudioSource;
    public AudioSource shotAudioSource;
    public AudioSource backgroundAudioSource;
    public AudioListener audioListener;
    public GameObject soundsGameObject;
    public GameObject chatMoveObject;
    /// <summary>
    /// Awake assigns this, so if more than one instance wakes, the last one to do so wins.
    /// </summary>
    public static PlayerControl playerControlInsta;
    public Camera gameCamera;
    public GameObject bombNamePanel;
    public Object preBombName;
    public AudioClip bombSound;
    void Awake()
    {
        playerControlInsta = this;
        this.gameStartPanel.settingPanel.ShowPanel();
        if (GameData.isAlone)
        {
            this.rewardPanel.showButton.gameObject.SetActive(false);
            this.playerPanel.oilAndIngot.SetActive(false);
            this.gameStartPanel.oilLabel.gameObject.SetActive(false);
            this.gameEndPanel.oilLabel.gameObject.SetActive(false);
        }

        this.dgc1 = new DelGameControl1(this.GameCtrol);
        this.dgc2 = new DelGameControl2(CommonFunction.GameCtrol2);

        if (GameData.serverCloseText != string.Empty)
        {
            MotoClientPeer.clientInsta.ShowServerCloseText();
        }
    }
    void Start()
    {
        GameData.PlayGameSound(enSound.RunSound);
        GameData.PlayGameSound(enSound.BackgroundMusic);
        MotoClientPeer.clientInsta.chatPanel.SetShowChatButton(this.showChatButton);
        if (GameData.isAlone)
        {
            // In alone mode, a distance above zero shows the end panel with zeros, while zero
            // distance starts play at once.
            if (GameData.GetCurrentRecord() > 0.0)
            {
                this.gameEndPanel.ShowGameEndData(0, 0, 0);
            }
            else
            {
                this.StartGame();
            }
        }
        else
        {
            if (GameData.GetCurrentRecord() > 0.0 && GameData.gameStatueCount == enGameStatueCount.Play)
            {
                // Remaining time is truncated to an int. With gameTimeCount 60 and gameTime 45.7,
                // it is 14 and the revive panel opens. With gameTime 59.6 it becomes 0, so the
                // result is submitted through dgc1.
                int residueTime = (int)(GameData.gameTimeCount - GameData.gameTime);
                if (residueTime > 0)
                {
                    this.reviviePanel.ShowReviviePanel((int)GameData.GetCurrentRecord(), residueTime);
                }
                else
                {
                    this.dgc1();
                }
            }
        }

        if (GameData.isInit)
        {
            MotoClientPeer.clientInsta.StartPromptTongGaoTimer();
            if (!GameData.isAlone)
            {
                MotoClientPeer.clientInsta.ShowFree();
            }
        }
        // isInit is cleared here, so the announcement timer and ShowFree run only on the first
        // Start after it was set.
        GameData.isInit = false;
    }
    void Update()
    {
        if (this.isPlaying)
        {
            if (!GameData.isRevivePrompt)
            {
                // Time and distance freeze while the revive prompt is shown. Distance grows by
                // speed / 3.6 times the frame time, so a speed of 72 over a 0.02 s frame adds 20 *
                // 0.02 = 0.4.
                GameData.gameTime += Time.deltaTime;
                //记录里程
                GameData.SetCurrentRecord(GameData.GetCurrentRecord() + ((this.carControl.carCurrentSpeed / 3.6) * Time.deltaTime));
            }
            if (isBomb1)
            {
                // Remaining slow time is the configured duration minus the time since the hit.
                // With a duration of 5, a hit at 10 s and now at 12.3 s, the label shows 2.7.
                // Negative values leave the label alone until Bomb1 hides it.
                float timer = GameData.bomb1Time - (Time.time - this.bomb1Time);
                if (timer >= 0)
                {
                    MotoClientPeer.clientInsta.controlPanel.runBomb1Label.text = "减速剩余" + timer.ToString("0.0") + "秒";
                }
            }
            if (isBomb2)
            {
                float timer = GameData.bomb2Time - (Time.time - this.bomb2Time);
                if (timer >= 0)
                {
                    MotoClientPeer.clientInsta.controlPanel.bomb2Label.text = "反向剩余" + timer.ToString("0.0") + "秒";
                }
            }
            // This check runs only while isPlaying, and DoCrash clears that flag, so a fall
            // triggers a crash once.
            if (this.carControl.transform.localPosition.y < crashY)
            {
                this.DoCrash();
            }
        }
    }
    public void StartGame()
    {

        // isPlaying gates Update and the press handlers, so nothing is tracked before this call.
        this.isPlaying = true;
        MotoClientPeer.clientInsta.controlPanel.DoGameStart();
        this.playerPanel.gameObject.SetActive(false);
        GameData.gameStatueCount = enGameStatueCount.Play;
    }

    public List<BombNoControl> bombNoControlList = new List<BombNoControl>();

    void OnRunPress(GameObject go, bool state)
    {
        if (!this.isPlaying) return;
        if (this.isBomb1) return;
        if (state) { }
        else { }
    }
    void OnStopPress(GameObject go, bool state)
    {
        if (!this.isPlaying) return;
        if (state)
        {
        }
    }
    void OnLeftPress(GameObject go, bool state)
    {
        if (!this.isPlaying) return;
        if (state)
        {
            
        }    
    }
    void OnRightPress(GameObject go, bool state)
    {
        if (!this.isPlaying) return;
        if (state)
        {
           
        }    
    }

    ///游戏结束逻辑控制(包括成绩等)
    void GameCtrol()
    {
        // gameTime is reset to 0 before sending, so a later Start computes the remaining time from
        // zero.
        GameData.gameStatueCount = this.ocgc2;
        MotoClientPeer.clientInsta.connectNetwork.ShowPanel("通讯中");
        GameData.gameTime = 0;
        Dictionary<byte, object> data = new Dictionary<byte, object>();
        // Distance is truncated before sending, so 1234.9 becomes "1234".
        string record = ((int)GameData.GetCurrentRecord()).ToString();
        //校验码
        data.Add((byte)0, this.dgc2(ref record));
        //里程
        data.Add((byte)1, record);
        //消费金币数
        data.Add((byte)2, GameData.gameCount);
        MotoClientPeer.clientInsta.SendData(this.ocgc1, data, true);
    }

    /// <summary>
    /// Lets other classes trigger the result submission without seeing the private delegate.
    /// </summary>
    public void DoGameCtrol1()
    {
        this.dgc1();
    }

    public bool isBomb1 = false;
    private Coroutine bomb1Coroutine;
    /// <summary>
    /// This is the moment the effect was applied, in Time.time seconds, unlike GameData.bomb1Time,
    /// which is the effect's length.
    /// </summary>
    private float bomb1Time;
    public bool isBomb2 = false;
    private Coroutine bomb2Coroutine;
    private float bomb2Time;

    /// <summary>
    /// 设置明星的炸弹
    /// </summary>
    public void SetBomb()
    {
        // Each hit picks slow or reverse with equal chance. A repeat hit stops the running
        // coroutine and starts a new one, so the effect lasts the full duration from the latest
        // hit.
        if (CommonMethod.RandomHit(0.5f))
        {
            this.isBomb1 = true;
            this.bomb1Time = Time.time;
            MotoClientPeer.clientInsta.controlPanel.runBomb1Label.gameObject.SetActive(true);
            MotoClientPeer.clientInsta.controlPanel.runBomb1Label.text = "减速剩余" + GameData.bomb1Time + "秒";
            this.movePromptPanel.ShowPanel("炸弹效果.慢速：" + GameData.bomb1Time + "秒内无法加速！");
            if (this.bomb1Coroutine != null)
            {
                StopCoroutine(this.bomb1Coroutine);
            }
            this.bomb1Coroutine = StartCoroutine(Bomb1());
            // Runs after the slow flag is set and its coroutine is started.
            this.carControl.InitMotorTorque();
        }
        else
        {
            this.isBomb2 = true;
            this.bomb2Time = Time.time;
            // The buttons are swapped only when no reverse coroutine is running. Bomb2 swaps them
            // back and clears the coroutine, so repeat hits never swap twice.
            if (this.bomb2Coroutine == null)
            {
                MotoClientPeer.clientInsta.controlPanel.LeftRightButtonChange();
            }
            MotoClientPeer.clientInsta.controlPanel.bomb2Label.gameObject.SetActive(true);
            MotoClientPeer.clientInsta.controlPanel.bomb2Label.text = "反向剩余" + GameData.bomb2Time + "秒";
            this.movePromptPanel.ShowPanel("炸弹效果.反向：" + GameData.bomb2Time + "秒内左右转向键互换！");
            if (this.bomb2Coroutine != null)
            {
                StopCoroutine(this.bomb2Coroutine);
            }
            this.bomb2Coroutine = StartCoroutine(Bomb2());
        }
    }

    IEnumerator Bomb1()
    {
        // The wait is read from GameData.bomb1Time when the coroutine starts, so a later change to
        // it does not shorten a running effect.
        yield return new WaitForSeconds(GameData.bomb1Time);
        this.isBomb1 = false;
        this.bomb1Coroutine = null;
        MotoClientPeer.clientInsta.controlPanel.runBomb1Label.gameObject.SetActive(false);
    }

    IEnumerator Bomb2()
    {
        yield return new WaitForSeconds(GameData.bomb2Time);
        this.isBomb2 = false;
        MotoClientPeer.clientInsta.controlPanel.LeftRightButtonChange();
        // Clearing this lets the next reverse hit swap the buttons again.
        this.bomb2Coroutine = null;
        MotoClientPeer.clientInsta.controlPanel.bomb2Label.gameObject.SetActive(false);
    }

    /// <summary>
    /// 发送请求进入游戏
    /// </summary>
    public bool SendStartGame()
    {
        // With oil enabled and too little of it, the oil panel opens, nothing is sent, and the
        // method returns false.
        if (GameData.isEnableOil && GameData.GetOil() < GameData.gameOilCount)
        {
            this.oilLessPanel.ShowPanel(); return false;
        }
        this.gameStartPanel.gameObject.SetActive(false);
        this.gameEndPanel.gameObject.SetActive(false);
        this.reviviePanel.gameObject.SetActive(false);
        // The start request carries no data, and the status becomes Start until the server
        // answers.
        MotoClientPeer.clientInsta.SendData(CommonDll.C2SOperationCode.StartGameCode, null, true);
        MotoClientPeer.clientInsta.connectNetwork.ShowPanel("通讯中");
        GameData.gameStatueCount = enGameStatueCount.Start;
        return true;
    }

    public void ChangeNickName(string newNickName)
    {
        // Names over 20 characters are dropped without sending or any message. A 21-character name
        // does nothing.
        if (newNickName.Length > 20) return;
        Dictionary<byte, object> data = new Dictionary<byte, object>();
        data.Add((byte)0, newNickName);
        MotoClientPeer.clientInsta.SendData(CommonDll.C2SOperationCode.ChangeNickName, data, true);
    }

    /// <summary>
    /// 撞击山体
    /// </summary>
    public void DoCrash()
    {
        // The guard makes repeated calls harmless. isPlaying is cleared before the scene resets,
        // so Update stops accumulating at once.
        if (!this.isPlaying) return;
        this.isPlaying = false;
        MotoClientPeer.clientInsta.InitGameScene();
    }
}
