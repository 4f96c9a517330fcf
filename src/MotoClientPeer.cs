/*
 * Drives the game client's link to the Photon server and routes each server reply into shared
 * GameData state and the UI panels. Connect opens the TCP peer, and Update pumps it so callbacks
 * arrive on the main thread. The handshake runs in a fixed order: status Connect, then encryption,
 * then the version message from DoConnect, then DoVersion, then SendLogon, and finally
 * DoLogonSuccess builds the scene. SendData holds back every other operation until login has
 * succeeded. When the link drops, the player is either asked whether to play offline or
 * reconnected through a throttled Connect. The panel helpers keep a list of single panels so that
 * only one shows at a time.
 */
using UnityEngine;
using System.Collections;
using System;
using ExitGames.Client.Photon;
using CommonDll;
using System.Collections.Generic;
using com.google.zxing.qrcode.encoder;
using Umeng;

//游戏客户端的网络通讯类
public class MotoClientPeer : MonoBehaviour, IPhotonPeerListener
{
    /// <summary>
    /// Set in Awake so the panels and PlayerControl can reach this peer without a reference; the
    /// last instance to wake replaces it.
    /// </summary>
    public static MotoClientPeer clientInsta = null;

    //封包类
    public PhotonPeer photonPeer;

    /// <summary>
    /// Instantiated by CreateMotorScene and InitGameScene, and the result is kept in
    /// GameData.motorGameObject.
    /// </summary>
    public UnityEngine.Object motorPrefab;

    public LoadProgress loadProgress;
    //连接网络的读取框
    public ConnectNetwork connectNetwork;

    //选择类型的面板
    public SelectPanel selectPanel;

    //聊天面板
    public ChatPanel chatPanel;

    //滚动公告面板
    public TongGaoControl tongGaoControl;

    //小提示窗口
    public PromptPanel promptPanel;

    //游戏操作面板
    public ControlPanel controlPanel;

    //新手引导面板
    public GuidPanel guidPanel;

    //上次连接服务器的时间
    private DateTime lastConnectTime = DateTime.MinValue;

    //上一次提示的文本
    private int lastPromptIndex = -1;

    //所有显示单独界面的集合容器
    private List<GameObject> showSingleList = new List<GameObject>();

    //用于发包，每设备唯一识别的号码
    private string deviceUniqueIdentifier;
    //异步加载场景
    private ResourceRequest resourceRequest;
    //提示体力不足时的协程
    private Coroutine revivePromptCoroutine;
    //初始化网络时的协程
    private Coroutine initNetworkCoroutine;
    //带有超时计算的连接服务器的协程
    private Coroutine timeConnectCoroutine;

	private string debugText=string.Empty;

    /// <summary>
    /// The peer is created here, before any Start runs, so Connect in Start and OnStatusChanged
    /// always have a peer to use.
    /// </summary>
    void Awake()
    {
        clientInsta = this;
        //用于通讯的封包协议
        photonPeer = new PhotonPeer(this, ConnectionProtocol.Tcp);
        deviceUniqueIdentifier = SystemInfo.deviceUniqueIdentifier;
        //不是16:9的屏幕比例，最终计算出来的UGUI的摄像机坐标却跟16:9的一样也就是960x540
        GameData.screenWidthScale = 960f / Screen.width;
        // UI positions are mapped onto a 960x540 reference: a 1920x1080 screen gives a scale of
        // 0.5 on both axes, and a 1280x720 screen gives 0.75.
        GameData.screenHeightScale = 540f / Screen.height;
        //屏幕不休眠
        Screen.sleepTimeout = SleepTimeout.NeverSleep;

    }



    /// <summary>
    /// The loading panel is shown before Connect so that it is visible while the handshake runs;
    /// DoDisconnect, CreateMotorScene and the response handlers hide it again.
    /// </summary>
    void Start()
    {
        QualitySettings.SetQualityLevel(2);
        //显示读条界面
        connectNetwork.ShowPanel("通讯中");
        //连接服务器
        Connect();
        // A watchdog for the first connection. DoConnect and DoLogonSuccess stop it if the server
        // answers in time.
        initNetworkCoroutine = StartCoroutine(InitDisconnect());

        //初始化友盟的数据
        UmengControl.umengInsta = new UmengControl(CommonMethod.DeCrypt(GameData.checkName), "UMENG_APP_KEY", "UMENG_SECRET", enChannel.Cannel360.ToString(), GameData.versionCode);
        UmengControl.umengInsta.AddAdData(enADType.APPX, "APPX_APP_ID", "APPX_SECRET");
        UmengControl.umengInsta.AddAdData(enADType.SSP, "SSP_APP_ID", "SSP_AD_ID");
        UmengControl.umengInsta.AddAdData(enADType.AD_360, "AD_360_APP_ID", string.Empty);
        // InitAd runs after the three AddAdData calls, so every ad source is registered before it
        // is used.
        UmengControl.umengInsta.InitAd();
    }


    /// <summary>
    /// Connection attempts are throttled. If fewer than GameData.connectTime seconds have passed
    /// since the last attempt, the call is postponed by the remaining time and this method returns.
    /// </summary>
    void Connect(bool isCheckTime = true)
    {
        // On the very first call lastConnectTime is DateTime.MinValue, so the elapsed time is
        // huge, the remaining time is negative and the connection starts at once.
        if (isCheckTime)
        {
            //计算当前时间和最后连接的时间之间的时间间隔
            float time = (float)(GameData.connectTime - (DateTime.Now - lastConnectTime).TotalSeconds);
            //如果时间合适的话
            if (time > 0)
            {
                // Only one delayed attempt may be pending. A new call cancels the old timer, so a
                // burst of disconnects gives a single reconnect.
                if (timeConnectCoroutine != null)
                {
                    StopCoroutine(timeConnectCoroutine);
                }
                // Worked case: if connectTime is 5 and the last attempt was 2 seconds ago, time is
                // 3 and this call reconnects 3 seconds from now. The float argument selects the
                // coroutine overload, not this method.
                timeConnectCoroutine = StartCoroutine(Connect(time));
                return;
            }
        }

        //记录上次连接的时间
        lastConnectTime = DateTime.Now;

        // Cleared before every attempt, so SendData blocks game operations until the new session
        // has logged in again.
        GameData.isLogonSuccess = false;
        //连接游戏服务器（创建服务器1-1个Room,，。connect方法参数；1.网络服务器地址，2.要登陆的应用，会自动找对象Room）
		photonPeer.Connect("1-1motopc.game.example:5055", "RunnerServer");
    }

    //真正连接之前修改时间的延时协程
    IEnumerator Connect(float time)
    {

        // The time value was computed when the delay was scheduled, so when the wait ends the
        // throttle window has passed.
        yield return new WaitForSeconds(time);
        timeConnectCoroutine = null;
        // The handle is cleared first, then the connection uses false to skip the time check. This
        // records a new lastConnectTime and really connects.
        Connect(false);
    }

    #region  


    //刚刚打开游戏 5秒取消ui显示
    IEnumerator InitDisconnect()
    {
        // After GameData.firstConnectTime seconds, the disconnect dialog is forced only if the
        // peer is still not connected and no account has ever logged in.
        yield return new WaitForSeconds(GameData.firstConnectTime);
        if (photonPeer.PeerState != PeerStateValue.Connected && GameData.account == string.Empty)
        {
            photonPeer.Disconnect();
            DoDisconnect();
        }
        // Cleared so that DoConnect and DoLogonSuccess do not try to stop a coroutine that has
        // already finished.
        initNetworkCoroutine = null;
    }


    /// <summary>
    /// photonPeer.Service must run every frame. It sends queued operations and dispatches
    /// OnStatusChanged and OnOperationResponse; without it no callback would arrive.
    /// </summary>
    void Update()
    {
        //自动执行服务
        photonPeer.Service();
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            // The first callback, ExitGame, goes with the confirm label. The null second callback
            // means cancel only closes the dialog.
            selectPanel.ShowSelect("是否退出游戏？", ExitGame, null, "确定", "取消");

        }

    }
    // Input.GetKeyDown(KeyCode.Escape) 键盘返回值 

    void OnGUI()
    {
    }

    #endregion

	/// <summary>
	/// 开始播放推广公告
	/// </summary>
    public void StartPromptTongGaoTimer()
    {
        // Shows a rotating notice at once and then every 60 seconds. Calling it again adds another
        // repeating timer.
        InvokeRepeating("PromptTongGao", 0, 60);
    }
	/// <summary>
	/// 提示公告
	/// </summary>
    void PromptTongGao()
    {
        // The index wraps around the list: with 3 prompts it goes -1→0, 1, 2, then reaches 3 and
        // resets to 0.
        lastPromptIndex++;

        if (lastPromptIndex == GameData.promptList.Count)
        {
            lastPromptIndex = 0;
        }

        chatPanel.AddSystemText(GameData.promptList[lastPromptIndex],true);
    }

    //退出游戏
    void ExitGame()
    {
        photonPeer.Disconnect();
        Application.Quit();
    }
	/// <summary>
	/// 服务端操作的反馈
	/// </summary>
    #region  会话响应========================
    public void OnOperationResponse(OperationResponse operationResponse)
    {

        // The raw byte code is cast to the server-to-client enum. Codes without a case are
        // ignored.
        S2COperationCode operationCode = (S2COperationCode)operationResponse.OperationCode;

        switch (operationCode)
        {
            case S2COperationCode.Version:
                DoVersion(operationResponse.Parameters);
                break;
            //玩家登陆成功
            case S2COperationCode.Logon:
                DoLogonSuccess(operationResponse.Parameters);
                break;


            //注册玩家失败
            case S2COperationCode.RegisterFail:
                DoRegisterFail(operationResponse.Parameters);
                break;


            //基础数据
            case S2COperationCode.Config:
                DoConfig(operationResponse.Parameters);
                break;

            //开始游戏
            case S2COperationCode.GameStart:
                DoGameStart(operationResponse.Parameters);
                break;

            //游戏结束
            case S2COperationCode.GameEnd:
                DoGameEnd(operationResponse.Parameters);
                break;

            //玩家死亡，复活成功
            case S2COperationCode.ReviveSuccess:
                DoReviveSuccess(operationResponse.Parameters);
                break;
            //更新排名列表
            case S2COperationCode.UpdatePosition:
                DoUpdatePosition(operationResponse.Parameters);
                break;
            //收到聊天信息
            case S2COperationCode.Chat:
                DoChat(operationResponse.Parameters);
                break;
            //玩家燃料改变
            case S2COperationCode.OilChange:
                DoOilChange(operationResponse.Parameters);
                break;
            //玩家红点改变
            case S2COperationCode.IngotChange:
                DoIngotChange(operationResponse.Parameters);
                break;
            //收到昵称修改反馈
            case S2COperationCode.ChangeNickNameResult:
                DoChangeNickNameResult(operationResponse.Parameters);
                break;
            //充值成功
            case S2COperationCode.RechargeSuccess:
                DoRechargeSuccess(operationResponse.Parameters);
                break;
            //红点换燃料成功
            case S2COperationCode.IngotChangeOilSuccess:
                DoIngotChangeOilSuccess(operationResponse.Parameters);
                break;
            //服务器提示玩家信息(弹出)
            case S2COperationCode.PromptText:
                DoPromptText(operationResponse.Parameters);
                break;
            //服务器提示玩家信息(漂过)
            case S2COperationCode.MovePromptText:
                DoMovePromptText(operationResponse.Parameters);
                break;
            //滚动公告
            case S2COperationCode.SystemText:
                DoSystemText(operationResponse.Parameters);
                break;
            //更新红点奖励的集合
            case S2COperationCode.RewardIngot:
                DoRewardIngot(operationResponse.Parameters);
                break;

        }
    }
    #endregion

    #region 具体流程
    

	/// <summary>
	/// 检查服务器信息
	/// </summary>
    void DoVersion(Dictionary<byte, object> data)
    {
        //检查版本
        int versionState = (int)data[(byte)0];
        // Every parameter is unboxed with an exact type cast, so the server must send these slots
        // with those types. For example, a byte sent where int is read throws
        // InvalidCastException.
        int versionLast = (int)data[(byte)1];
        //检查渠道
        int channelIsExamine = (int)data[(byte)2];
        // The two review flags decide two things: whether an outdated client is sent to the update
        // dialog, and whether GameData.isExamine is set further down.
        int requireIsExamine = (int)data[(byte)3];
        string url = (string)data[(byte)4];

        //不论是不是审核服都需要一样的检查版本
        if (versionState != (int)enVersionState.Current || versionLast != 1)
        {
            //不是审核服，进入单机的时候都进入下载游戏页面
            if (channelIsExamine != 1 || requireIsExamine != 1)
            {
                // Saved for CommitUpdate, which opens this address when the player chooses to
                // update.
                GameData.downUrl = url;

                // OnAloneOkButton switches to offline and CommitUpdate opens the download URL and
                // quits. They are passed in that order to match the "进入单机" and "我要更新" labels.
                selectPanel.ShowSelect("游戏有更新，更新后你将体验更多的游戏内容，是否立即更新？", OnAloneOkButton, CommitUpdate, "进入单机", "我要更新");

                // Returning here skips SendLogon, so an outdated client never logs in. It either
                // updates or goes offline through the dialog.
                return;
            }

        }

        //是审核服务区
        if (channelIsExamine == (int)enChannelStatues.Examine && requireIsExamine == (int)enRequireStatues.Examine)
        {
            // The flag is set only when both the channel status and the requirement status equal
            // their Examine values.
            GameData.isExamine = true;
        }
        else
        {
            GameData.isExamine = false;
        }

        //发送登陆网络 
        SendLogon();
    }



    void SendLogon()
    {

        // Login sends only the device identifier read in Awake. The server replies with
        // S2COperationCode.Logon, which DoLogonSuccess handles.
        Dictionary<byte, object> sendData = new Dictionary<byte, object>();
        //设备的唯一识别号码
        sendData.Add((byte)LogonParameterCode.DeviceID, deviceUniqueIdentifier);

        // SendData lets Logon through even though isLogonSuccess is still false.
        SendData(C2SOperationCode.Logon, sendData);
    }

    void CommitUpdate()
    {
        // The URL is opened before the disconnect and the quit, so the browser request is made
        // while the app is still running.
        Application.OpenURL(GameData.downUrl);
        photonPeer.Disconnect();

        Application.Quit();
    }

    //当某个玩家登陆成功
    void DoLogonSuccess(Dictionary<byte, object> data)
    {
        //玩家昵称
        GameData.nickName = (string)data[(byte)LogonSuccessParameterCode.Nick];
        //玩家账户
        GameData.account = (string)data[(byte)LogonSuccessParameterCode.Account];
        //自己最好成绩
        GameData.bestRecord = (int)data[(byte)LogonSuccessParameterCode.BestRecord];
        //自己最好名次
        GameData.gamePosition = (int)data[(byte)LogonSuccessParameterCode.GamePosition];
        //上次游戏状态
        bool isContinue = (bool)data[(byte)LogonSuccessParameterCode.GameStatue];
        //自己可以复活的次数
        GameData.haveReviveCount = (byte)data[(byte)LogonSuccessParameterCode.ReviveCount];
        //自己是否允许播放音效
        GameData.isPlaySound = (bool)data[(byte)LogonSuccessParameterCode.IsPlaySound];

        //乐油
        GameData.SetOil((int)data[(byte)LogonSuccessParameterCode.GameOilCount]);
        //红点
        GameData.SetIngot((int)data[(byte)LogonSuccessParameterCode.Ingot]);
        //获取当前所在的引导状态
        GameData.currentGuid = (enGuid)(byte)data[(byte)LogonSuccessParameterCode.CurrentGuid];

        // From here on SendData forwards every operation code, including RecoverOil and
        // ChangeIngot.
        GameData.isLogonSuccess = true;

        //默认上去是第一场游戏的充值窗口值
        GameData.gameCount = 0;


        // Login proves the connection works, so the first-connection watchdog is cancelled and
        // cannot raise the offline dialog.
        if (initNetworkCoroutine != null)
        {
            this.StopCoroutine(initNetworkCoroutine);
            initNetworkCoroutine = null;
        }

        // The scene object is reused if it exists. Otherwise it is instantiated, and the loading
        // panel is hidden.
        CreateMotorScene();

        // isContinue comes from the server, but the branch reads the locally held
        // GameData.gameStatueCount to decide how to resume.
        if (isContinue)
        {
            // End restarts play through DoGameCtrol1, Revivie replays the revive confirmation, and
            // Start resends the start request. Free and Play do nothing.
            switch (GameData.gameStatueCount)
            {
                //上次游戏结束  复核成功的状态
                case enGameStatueCount.End:
                    PlayerControl.playerControlInsta.isPlaying = true;
                    PlayerControl.playerControlInsta.DoGameCtrol1();
                    break;
                //游戏在自由状态状态
                case enGameStatueCount.Free:
                    break;
                //游戏中
                case enGameStatueCount.Play:
                    break;
                //游戏中停止的状态
                case enGameStatueCount.Revivie:
                    PlayerControl.playerControlInsta.reviviePanel.OnOkButtonClick(null);
                    break;
                //某场游戏的开始状体
                case enGameStatueCount.Start:
                    PlayerControl.playerControlInsta.SendStartGame();
                    break;
            }
        }
        else if (GameData.gameStatueCount != enGameStatueCount.Free)
        {
            // Without a session to resume, any state other than Free is reset to the start screen.
            InitFree();
        }


        // The existing timer is cancelled first, so logging in again does not stack RecoverOil
        // repeats.
        CancelInvoke("RecoverOil");
        //开始回复体力的定时器
        if (GameData.isEnableOil)
        {
            // recoverOilTime is in minutes: a value of 5 sends a RecoverOil request every 300
            // seconds, with the first one after 300 seconds.
            InvokeRepeating("RecoverOil", GameData.recoverOilTime * 60, GameData.recoverOilTime * 60);
        }


    }

    public void InitFree()
    {
        //加载新手引导模块
        guidPanel.Init();
        //加载新手引导完成后隐藏新手引导模块
        guidPanel.gameObject.SetActive(false);

        // Game data is reset before the scene is rebuilt and before ShowFree reads bestRecord and
        // gamePosition.
        GameData.InitGameData();

        // Destroys and re-creates the game object, removes any Player object and hides the control
        // buttons.
        InitGameScene();

        ShowFree();
    }

    public void ShowFree()
    {
        //开始页的界面弹出
        PlayerControl.playerControlInsta.gameStartPanel.gameObject.SetActive(true);
        // Fills the start panel with the best record and position received at login or updated by
        // DoGameEnd.
        PlayerControl.playerControlInsta.gameStartPanel.ShowGameStartData(GameData.bestRecord, GameData.gamePosition);

        PlayerControl.playerControlInsta.playerPanel.gameObject.SetActive(true);
    }

    void RecoverOil()
    {

        // Sent without parameters. The server answers with OilChange, which DoOilChange handles.
        SendData(C2SOperationCode.RecoverOil, null);
    }


    //启动登陆时场景==============
    void CreateMotorScene()
    {

        // Creates the scene only when none exists, so it is safe to call on each login and when
        // entering offline mode.
        if (GameData.motorGameObject == null)
        {

            GameData.motorGameObject = Instantiate(motorPrefab, Vector3.zero, Quaternion.identity) as GameObject;
        }
        // The loading panel is hidden in both cases, which ends the "通讯中" state shown in Start and
        // OnAloneCancelButton.
        connectNetwork.gameObject.SetActive(false);
        resourceRequest = null;
    }


    //初始化游戏的房间
    //销毁当前游戏
    public void InitGameScene()
    {
        // Unity defers Destroy to the end of the frame, so the old and new instances exist
        // together until then.
        Destroy(GameData.motorGameObject);
        //加载一个新的游戏
        GameData.motorGameObject = Instantiate(motorPrefab, Vector3.zero, Quaternion.identity) as GameObject;

        // Find matches only an active object named "Player"; an inactive one is left in place.
        GameObject playerObj = GameObject.Find("Player");

        if (playerObj != null)
        {
            Destroy(playerObj);
        }

        //隐藏加速键
        controlPanel.gameObject.SetActive(false);
        //隐藏按钮集合
        controlPanel.bomb2Label.gameObject.SetActive(false);
        controlPanel.runBomb1Label.gameObject.SetActive(false);
    }





    //玩家注册失败
    void DoRegisterFail(Dictionary<byte, object> data)
    {

    }


    //初始化基础数据
    void DoConfig(Dictionary<byte, object> data)
    {
        //游戏时间
        GameData.gameTimeCount =(int)data[(byte)ConfigParameterCodes.GameTimeCount];

        //游戏消耗的体力
        GameData.gameOilCount = (byte)data[(byte)ConfigParameterCodes.GameOilCount];

        //返还几颗红点
        GameData.returnOilPosition = (byte)data[(byte)ConfigParameterCodes.ReturnOilPosition];

        //恢复体力的时间
        GameData.recoverOilTime = (byte)data[(byte)ConfigParameterCodes.RecoverOilTime];
        //是否开启体力
        GameData.isEnableOil = (bool)data[(byte)ConfigParameterCodes.IsEnableOil];
        
        //体力上限
        GameData.oilMax = (byte)data[(byte)ConfigParameterCodes.OilMax];

        //红点换体力比
        GameData.ingotOilScale = (byte)data[(byte)ConfigParameterCodes.IngotOilScale];

        //复活消耗的红点
        GameData.reviveIngot = (byte)data[(byte)ConfigParameterCodes.ReviveIngot];

        //复活消耗的红点的增加
        GameData.reviveIngotAdd = (byte)data[(byte)ConfigParameterCodes.ReviveIngotAdd];

        //红点奖励数量
        GameData.rewardIngot = (byte[])data[(byte)ConfigParameterCodes.RewardIngot];
    }

    //开始游戏
    void DoGameStart(Dictionary<byte, object> data)
    {
        // Hides the loading panel that IngotToOil or other senders showed while they waited for
        // the reply.
        connectNetwork.gameObject.SetActive(false);
        //闯关次数累加
        GameData.gameCount++;

        //播放面板显示
        PlayerControl.playerControlInsta.playerPanel.SetDoAnimationOver(delegate()
        {
            // The data reset and the game start wait until the player panel's animation calls
            // back, not until the server reply arrives.
            GameData.InitGameData();
            PlayerControl.playerControlInsta.StartGame();
        });

    }

    //游戏结束
    void DoGameEnd(Dictionary<byte, object> data)
    {
        connectNetwork.gameObject.SetActive(false);
        // Read in this order with exact casts; RewardOil must arrive as a byte.
        bool isBreakBest = (bool)data[(byte)GameEndParameterCode.IsBreakBest];
        int distance = (int)data[(byte)GameEndParameterCode.Distance];
        int position = (int)data[(byte)GameEndParameterCode.Position];

        byte rewardOil = (byte)data[(byte)GameEndParameterCode.RewardOil];


        // The best record comes from the local GameData.GetCurrentRecord and not from the distance
        // the server sent.
        if (isBreakBest)
        {
            //如果是破纪录的成绩，就更新最好成绩
           GameData.bestRecord = (int)GameData.GetCurrentRecord();
        }




        //隐藏加速键
        MotoClientPeer.clientInsta.controlPanel.gameObject.SetActive(false);

        //游戏结束页面弹出
        PlayerControl.playerControlInsta.gameEndPanel.ShowGameEndData(rewardOil, distance, position);


        //播放面板显示
        PlayerControl.playerControlInsta.playerPanel.gameObject.SetActive(true);

        //更新玩家最好成绩
        PlayerControl.playerControlInsta.playerPanel.RefreshBestRecord(GameData.bestRecord);

    }


    //复活成功
    void DoReviveSuccess(Dictionary<byte, object> data)
    {
        connectNetwork.gameObject.SetActive(false);
        // The revive counter goes up as soon as the reply arrives. The start itself waits for the
        // panel animation.
        GameData.haveReviveCount++;
        //播放面板显示
        PlayerControl.playerControlInsta.playerPanel.SetDoAnimationOver(delegate()
        {
            PlayerControl.playerControlInsta.movePromptPanel.ShowPanel("提速阶段，5秒内不计时、不记成绩");
            GameData.isRevivePrompt = true;
            // An earlier timer is stopped so it cannot clear isRevivePrompt partway through this
            // new grace period.
            if (revivePromptCoroutine != null)
            {
                this.StopCoroutine(revivePromptCoroutine);
            }
            revivePromptCoroutine = StartCoroutine(RevivePromptCoroutine());

            //开始游戏
            PlayerControl.playerControlInsta.StartGame();
        });
    }
	/// <summary>
	/// 复活之后的几秒不计成绩的协程
	/// </summary>
    IEnumerator RevivePromptCoroutine()
    {
        // This wait matches the "5秒内不计时" text shown when the revive starts.
        yield return new WaitForSeconds(GameData.revivePromptTime);

        // The flag set in DoReviveSuccess is cleared only after GameData.revivePromptTime seconds.
        GameData.isRevivePrompt = false;
        revivePromptCoroutine = null;
    }

    //收到更新自己排名名次的列表
    void DoUpdatePosition(Dictionary<byte, object> data)
    {
        // Stored even when no PlayerControl exists, so the latest rankings are kept in GameData.
        GameData.updatePositions = (Dictionary<byte, object>[])data[(byte)UpdatePositionParameters.UpdatePositions];

        if (PlayerControl.playerControlInsta != null)
        {
            PlayerControl.playerControlInsta.gamePositionPanel.ShowPositions(GameData.updatePositions);
        }
    }

    //收到聊天信息
    void DoChat(Dictionary<byte, object> data)
    {
        // The message is filtered by SensitiveWords before it reaches the chat panel; the nickname
        // is shown as received.
        string nick = (string)data[(byte)ChatParameterCode.Nick];
        string message = (string)data[(byte)ChatParameterCode.Message];

        //进行屏蔽字词检查
        message = SensitiveWords.CheckSensitiveWords(message);

        chatPanel.AddChatText(nick, message);

    }

    //自己的燃料发生变化
    void DoOilChange(Dictionary<byte, object> data)
    {
        //有正数和负数
        int change = (int)data[(byte)OilChangeParameterCode.OilChange] - GameData.GetOil();

        //把服务器发过来的数量设置为自己的
        GameData.SetOil((int)data[(byte)OilChangeParameterCode.OilChange]);

        // The server sends the new total, not a delta. The change is computed before SetOil: going
        // from 10 to 7 gives -3.
        if (PlayerControl.playerControlInsta != null)
        {
            //显式燃料改变的动画
            PlayerControl.playerControlInsta.playerPanel.ShowOilChangeAnimation(change);
        }
    }

    //自己的红点发生变化
    void DoIngotChange(Dictionary<byte, object> data)
    {
        //有正数和负数
        int change = (int)data[(byte)IngotChangeParameterCode.IngotChange] - GameData.GetIngot();

        //把服务器发过来的数量设置为自己的
        GameData.SetIngot((int)data[(byte)IngotChangeParameterCode.IngotChange]);

        if (PlayerControl.playerControlInsta != null)
        {
            PlayerControl.playerControlInsta.playerPanel.ShowIngotChangeAnimation(change);
        }
    }

    //用于在游戏三线界面中改变红点的，有动画的
    void DoIngotChange(int changeIngot)
    {

        // Applies a local delta. UpdatePoints calls this with its computed difference, so the
        // total ends up at the SDK value.
        GameData.SetIngot(GameData.GetIngot() + changeIngot);


        if (PlayerControl.playerControlInsta != null)
        {
            PlayerControl.playerControlInsta.playerPanel.ShowIngotChangeAnimation(changeIngot);
        }

    }


    /// <summary>
    /// 從SDK返回的結果
    /// </summary>
    /// <param name="points">转化成的乐油数量</param>
    public void UpdatePoints(string points)
    {
        //红点数量
        int change = int.Parse(points) - GameData.GetIngot(); 
      
        //补充红点
        DoIngotChange(change);
        //设置红点的数量
        GameData.SetIngot(int.Parse(points));
    }

    //红点和积分互换  正数为兑换积分
    void ChangeIngot(int changeIngot)
    {
        // Dropped before login. SendData would also block it, so no request is queued.
        if (GameData.isLogonSuccess == false)
        {
            return;
        }

        Dictionary<byte, object> sendData = new Dictionary<byte, object>();
        sendData.Add((byte)ChangeIngotParameterCode.IngotChange, changeIngot);
        SendData(C2SOperationCode.ChangeIngot, sendData);
    }



    //审批昵称是否可用的反馈
    void DoChangeNickNameResult(Dictionary<byte, object> data)
    {
        // The result byte is cast through byte to the enum, so the server must send it as a byte.
        enChangeNickNameResult changeNickNameResult = (enChangeNickNameResult)(byte)data[(byte)ChangeNickNameResultParameterCode.Result];

        Debug.Log("收到修改昵称反馈，result="+changeNickNameResult);

        if (changeNickNameResult == enChangeNickNameResult.Success)
        {
            PlayerControl.playerControlInsta.playerPanel.ChangeNickSuccess();

        }
        else
        {
            promptPanel.ShowPrompt("昵称被占用，修改失败！");
        }
    }


    //充值成功
    void DoRechargeSuccess(Dictionary<byte, object> data)
    {
        // Only the loading panel is hidden here. Balances change through the separate IngotChange
        // and OilChange replies.
        connectNetwork.gameObject.SetActive(false);

    }

    //红点换燃料成功
    void DoIngotChangeOilSuccess(Dictionary<byte, object> data)
    {
        connectNetwork.gameObject.SetActive(false);

        if (PlayerControl.playerControlInsta != null)
        {
            // beforeOilLessPanel was recorded by IngotToOil before sending, so the panel that
            // started the exchange is the one closed.
            switch (PlayerControl.playerControlInsta.oilLessPanel.beforeOilLessPanel)
            {
                case enBeforeOilLessPanel.OilLessPanel:
                    PlayerControl.playerControlInsta.oilLessPanel.HidePanel();
                    break;
                case enBeforeOilLessPanel.OilPromptPanel:
                    PlayerControl.playerControlInsta.oilPromptPanel.HidePanel();
                    break;
            }

        }
    }

    //服务端信息提示
    void DoPromptText(Dictionary<byte, object> data)
    {
        // Shown as a pop-up. DoMovePromptText handles the scrolling kind.
        string text = (string)data[(byte)PromptTextParameterCode.Text];

        promptPanel.ShowPrompt(text);
    }

    //移动的提示信息
    void DoMovePromptText(Dictionary<byte, object> data)
    {
        Debug.Log("DoMovePromptText");
        // The type byte selects the handling. Types without a case are ignored.
        enPromptType promptType = (enPromptType)(byte)data[(byte)MovePromptTextParameterCode.Type];
        string text = (string)data[(byte)MovePromptTextParameterCode.Text];

        switch (promptType)
        {
            case enPromptType.ServerClose:
                // The time text is stored so ShowServerCloseText can show the maintenance notice
                // again later.
                GameData.serverCloseText = text;
                ShowServerCloseText();
                break;
            case enPromptType.GameSkill:
                if (PlayerControl.playerControlInsta != null)
                {
                    PlayerControl.playerControlInsta.movePromptPanel.ShowPanel(text);
                }
                break;
        }
    }
    public void ShowServerCloseText()
    {
        if (PlayerControl.playerControlInsta != null)
        {
            // The stored text is placed inside the fixed maintenance sentence. Nothing is shown
            // while PlayerControl does not exist.
            string str = "我们将于" + GameData.serverCloseText + "对服务器进行维护，期间将无法连接服务器\n请合理安排游戏时间，以免造成损失！";
            PlayerControl.playerControlInsta.movePromptPanel.ShowPanel(str);
            
        }
    }


    //滚动的系统提示
    void DoSystemText(Dictionary<byte, object> data)
    {
        string text = (string)data[(byte)SystemTextParameterCode.Text];

        // The second argument is the same one PromptTongGao passes for the rotating notices.
        chatPanel.AddSystemText(text, true);
    }

    //更新红点奖励
    void DoRewardIngot(Dictionary<byte, object> data)
    {
        // Stored even when no PlayerControl exists, like the ranking list.
        GameData.rewardIngots = (Dictionary<byte, object>[])data[(byte)RewardIngotParameterCode.RewardIngot];

        if (PlayerControl.playerControlInsta != null)
        {
            PlayerControl.playerControlInsta.playerPanel.RefreshRewardIngot();
        }

    }
    #endregion




    #region  封包回调========================
    //当状态改变的时候回调
    public void OnStatusChanged(StatusCode statusCode)
    {
        // Only Connect, Disconnect and EncryptionEstablished are acted on; any other status code
        // is only logged.
        Debug.Log(statusCode);

        switch (statusCode)
        {

            //连接建立
            case StatusCode.Connect:
                // Encryption must be in place before any send, because SendData encrypts by
                // default. The handshake therefore continues only at EncryptionEstablished.
                photonPeer.EstablishEncryption();
                break;


            //连接断开
            case StatusCode.Disconnect:
                DoDisconnect();
                break;

            //加密成功
            case StatusCode.EncryptionEstablished:
                // Reached only after the encryption exchange, and only then does the version
                // message go out.
                DoConnect();
                break;
        }
    }


    //连接之后
    void DoConnect()
    {
        Debug.Log("--------DoConnect");

        //取消强制取消无法登陆的await
        if (initNetworkCoroutine != null)
        {
            // The watchdog is stopped once encryption is ready, so a slow login afterwards does
            // not force the offline dialog.
            StopCoroutine(initNetworkCoroutine);
        }
        initNetworkCoroutine = null;

        Dictionary<byte, object> sendData = new Dictionary<byte, object>();
        // Each value is boxed with its written type, byte for the first two and int for the last
        // two, and the receiver must unbox with those types.
        sendData.Add((byte)InitParameter.IsReady, (byte)1);
        sendData.Add((byte)InitParameter.VersionCurrent, (byte)7);
        sendData.Add((byte)InitParameter.VersionLast, 1);
        sendData.Add((byte)InitParameter.VersionMin, 1);
        SendData(C2SOperationCode.VersionCurrent, sendData);
    }

    //与服务端断开连接
    public void DoDisconnect()
    {

        Debug.Log("--------DoDisconnect");
        connectNetwork.gameObject.SetActive(false);

        // In offline mode a disconnect only hides the loading panel; no dialog appears and no
        // reconnect is attempted.
        if (GameData.isAlone == false)
        {
            // No account means no login has ever succeeded, so the player chooses between
            // reconnecting and playing offline.
            if (GameData.account == string.Empty)
            {
                selectPanel.ShowSelect("无法连接服务器，是否进入单机模式？", OnAloneCancelButton, OnAloneOkButton,"重连网络","进入单机");

            }
            else
            {
                // In the Start, End and Revivie states the player is asked instead of reconnected
                // automatically.
                if (PlayerControl.playerControlInsta != null)
                {
                    //玩家断线后自动进入单机模式==========================
                    if (GameData.gameStatueCount == enGameStatueCount.Start ||
                        GameData.gameStatueCount == enGameStatueCount.End ||
                        GameData.gameStatueCount == enGameStatueCount.Revivie )
                    {
                        selectPanel.ShowSelect("无法连接服务器，是否进入单机模式？", OnAloneCancelButton, OnAloneOkButton,"重连网络","进入单机");
                        return;
                    }
                    //===================================================
                }
                // Otherwise the reconnect is automatic and throttled by Connect's time check.
                Connect();
            }
        }
    }

    //游戏进入单机模式
    void OnAloneOkButton()
    {
        // The flag is set before Disconnect, so the Disconnect status that follows finds isAlone
        // true and triggers no dialog or reconnect.
        GameData.isAlone = true;

        // The old session's scene and any Player object are removed before a fresh scene is built
        // for offline play.
        photonPeer.Disconnect();
        if (GameData.motorGameObject != null)
        {
            Destroy(GameData.motorGameObject);
            GameData.motorGameObject = null;

            GameObject playerObj = GameObject.Find("Player");

            if (playerObj != null)
            {
                Destroy(playerObj);
            }
        }
        // Re-creates the scene, because motorGameObject was just set to null.
        CreateMotorScene();
    }

    void OnAloneCancelButton()
    {
        // The reconnect goes through the throttle, and the loading panel comes back until a status
        // change or a reply hides it.
        Connect();
        connectNetwork.ShowPanel("通讯中");
    }

    //当玩家点击了除ui界面以外的元素时进行的处理
    public void OnOtherButtonClick(UnityEngine.Object obj)
    {
        promptPanel.ShowPrompt("你点我干嘛？？坏蛋！！");
    }


    //隐藏多个单独显示界面
    public void HideMultPanels(GameObject singleObject)
    {
        //清空已经销毁的obj
        showSingleList.RemoveAll((GameObject go) =>
        {
            // Destroyed Unity objects compare equal to null, so panels destroyed since they were
            // added are removed here.
            if (go == null)
            {
                return true;
            }
            return false;
        });


        // Every other tracked panel is hidden, so only singleObject stays visible among the single
        // panels.
        foreach (var v in showSingleList)
        {
            if (v != singleObject)
            {
                //当前显示的obj都隐藏
                v.SetActive(false);
            }
        }


        // Each panel is added only once, even if it is opened again.
        if (showSingleList.Contains(singleObject) == false)
        {
            //把当前打开的obj加入集合容器
            showSingleList.Add(singleObject);
        }


        //公用显示的物件也隐藏
        if (PlayerControl.playerControlInsta != null)
        {
            // The shared panels, the notice bar and the control panel are hidden every time, and
            // ShowMultPanels restores them.
            PlayerControl.playerControlInsta.multPanels.SetActive(false);
        }

        tongGaoControl.tonggaoRoot.SetActive(false);
        controlPanel.gameObject.SetActive(false);
    }

    //隐藏所有
    public void HideAllPanels()
    {
        //公用显示的物件也隐藏
        if (PlayerControl.playerControlInsta != null)
        {
            PlayerControl.playerControlInsta.allPanels.SetActive(false);
        }

        tongGaoControl.tonggaoRoot.SetActive(false);
        controlPanel.gameObject.SetActive(false);
    }

    //显示多个界面
    public void ShowMultPanels(GameObject singleObject)
    {
        //清空已经销毁的obj
        showSingleList.RemoveAll((GameObject go) =>
        {
            // Destroyed panels are removed first, so the reactivation below never touches a
            // destroyed object.
            if (go == null)
            {
                return true;
            }
            return false;
        });

        //把传递过来的界面从集合中移除
        showSingleList.Remove(singleObject);


        //遍历显示字典的所有界面，把最后一个界面激活
        int index = showSingleList.Count - 1;
        // If any panel remains, the last one added is reactivated and the method returns, leaving
        // the shared panels hidden; they come back only after the list is empty.
        while (index >= 0)
        {
            showSingleList[index].SetActive(true);
            return;
        }


        //公用显示的物件也发生变化
        if (PlayerControl.playerControlInsta != null)
        {
            // Reached only with an empty list. The shared UI is restored, and the control panel
            // returns only while play is running.
            PlayerControl.playerControlInsta.multPanels.SetActive(true);
        }

        tongGaoControl.tonggaoRoot.SetActive(true);

        // Outside of play the control panel stays hidden, which matches InitGameScene and
        // DoGameEnd.
        if (PlayerControl.playerControlInsta != null && PlayerControl.playerControlInsta.isPlaying)
        {
            controlPanel.gameObject.SetActive(true);
        }
    }

    //显示所有
    public void ShowAllPanels()
    {
        //公用显示的物件也显示
        if (PlayerControl.playerControlInsta != null)
        {
            // The counterpart of HideAllPanels. The control panel again depends on isPlaying.
            PlayerControl.playerControlInsta.allPanels.SetActive(true);
        }

        tongGaoControl.tonggaoRoot.SetActive(true);

        if (PlayerControl.playerControlInsta != null && PlayerControl.playerControlInsta.isPlaying)
        {
            controlPanel.gameObject.SetActive(true);
        }
    }


    //当红点不足想要兑换燃料的时候进入
    public void IngotToOil(enBeforeOilLessPanel beforeOilLessPanel)
    {
        // With no ingots, no request is sent. The oil panel closes and an ingot panel opens,
        // chosen by the panel that made the call.
        if (GameData.GetIngot() < 1)
        {
            //乐油不足面板消失
            PlayerControl.playerControlInsta.oilLessPanel.gameObject.SetActive(false);
            switch (beforeOilLessPanel)
            {
                case enBeforeOilLessPanel.OilLessPanel:
                    //弹出红点不足窗体（1）
                    PlayerControl.playerControlInsta.ingotLessPanel.ShowPanel(enBeforeIngotLessPanel.StartIngotToOil);
                    break;
                case enBeforeOilLessPanel.OilPromptPanel:
                    //弹出红点不足窗体（2）
                    PlayerControl.playerControlInsta.ingotLessPanel.ShowPanel(enBeforeIngotLessPanel.OilPromptIngotToOil);
                    break;
            }
        }
        else
        {
            //记录上一个面板
            PlayerControl.playerControlInsta.oilLessPanel.beforeOilLessPanel = beforeOilLessPanel;

            // Sent without parameters. DoIngotChangeOilSuccess hides the loading panel shown on
            // the next line when the reply arrives.
            SendData(C2SOperationCode.IngotChangeOil, null);
            connectNetwork.gameObject.SetActive(true);
        }
    }

    //隐藏游戏运行前，运行中，运行后的界面
    public void HideCenterPanels()
    {
        // Does nothing until PlayerControl exists.
        if (PlayerControl.playerControlInsta != null)
        {
            PlayerControl.playerControlInsta.gameStartPanel.gameObject.SetActive(false);
            PlayerControl.playerControlInsta.gameEndPanel.gameObject.SetActive(false);
            PlayerControl.playerControlInsta.reviviePanel.gameObject.SetActive(false);
        }
    }

    //新手引导完成
    public void SendGuidDone(enGuid guid)
    {
        Dictionary<byte, object> sendData = new Dictionary<byte, object>();
        // The guide value is sent as a single byte, just as DoLogonSuccess reads CurrentGuid as a
        // byte.
        sendData.Add((byte)GuidDoneParameterCode.GuidType, (byte)guid);
        SendData(C2SOperationCode.GuidDone,sendData);
    }
    #endregion




    #region 数据发送
    //发送器网络底层数据
    public void OnEvent(EventData eventData)
    {
    }

	/// <summary>
	/// 调试返回
	/// </summary>
	/// <param name="level">Level.</param>
	/// <param name="message">Message.</param>
    public void DebugReturn(DebugLevel level, string message)
    {
    }
    #endregion

    /// <summary>
    /// Every request goes out reliably on channel 0 and is encrypted unless encrypt is false.
    /// </summary>
    public void SendData(CommonDll.C2SOperationCode operationCode, Dictionary<byte, object> data = null, bool encrypt = true)
    {

        // Before login only the version check and the login itself pass; every other operation is
        // dropped without any error.
        if (GameData.isLogonSuccess == false && operationCode != C2SOperationCode.VersionCurrent&&operationCode!=C2SOperationCode.Logon)
        {
            return;
        }
        //发包
        photonPeer.OpCustom((byte)operationCode, data, true, 0, encrypt);
    }

	public void DoJMessage(string s){
		// Each message is added on a new line after the text collected so far.
		debugText += "\n"+s;
	}

}
