/*
 * Builds the loader scene, the game scene and the race scene entirely in code, creating each named
 * object, attaching components and assigning the references the scripts read. StartLoader
 * registers BuildGameScene as the game scene's factory and activates the loader. BuildGameScene
 * wires MotoClientPeer to its panels and registers BuildMotor as the Motor prefab's builder.
 * BuildMotor reads MotoClientPeer.clientInsta and that peer's controlPanel and promptPanel, so it
 * depends on a game scene already built. Every object comes from Child, whose active flag decides
 * which panels start hidden.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The engine's part of the game's two scenes, built in code: only the objects and references that the scripts use,
/// no art. Labels that the scripts fill from a template get the plainest template ("&", "&1").
/// </summary>
public static class SceneBuilder
{
    /// <summary>
    /// Key given to Engine.RegisterScene; a request for the game scene has to use this exact string
    /// to reach BuildGameScene.
    /// </summary>
    public const string GameSceneName = "GameScene";

    /// <summary>
    /// Registers GameScene and activates the loader scene, whose GameLoader loads it.
    /// </summary>
    public static GameLoader StartLoader()
    {
        // A factory is registered rather than a built scene, so the game scene's objects are made
        // only when the lambda is called, and each call makes a fresh set.
        Engine.RegisterScene(GameSceneName, () => BuildGameScene());
        GameObject root = new GameObject("Loader");
        GameLoader loader = root.AddComponent<GameLoader>();
        loader.loadProgress = Label(root, "LoadProgress", string.Empty);
        // The field is assigned before activation, so the loader already holds its label whatever
        // Activate runs.
        Engine.Activate(root);
        return loader;
    }

    /// <summary>
    /// GameScene: MotoClientPeer with every panel it names, the UI camera, UmengManager, DisplayFps and Resize.
    /// </summary>
    public static MotoClientPeer BuildGameScene()
    {
        GameObject root = new GameObject("GameScene");
        // The orthographic camera goes to ControlPanel and, through it, to the race scene's
        // UIViewport; the 60-degree camera is handed to Resize.
        Camera uiCamera = Add<Camera>(root, "UICamera");
        uiCamera.isOrthoGraphic = true;
        Camera mainCamera = Add<Camera>(root, "MainCamera");
        mainCamera.fieldOfView = 60;

        // Resize is told the current field of view is 60, the value just set on mainCamera; keep
        // the two equal when changing either.
        Resize resize = Add<Resize>(root, "Resize");
        resize.uiRoot = Add<UIRoot>(root, "UIRoot");
        resize.setCamera = mainCamera;
        resize.currentFOV = 60;
        Add<UmengManager>(root, "UmengManager");
        Add<DisplayFps>(root, "DisplayFps");

        // Of the panels handed to the peer below, only ChatPanel starts active; the others are
        // created inactive.
        MotoClientPeer peer = Add<MotoClientPeer>(root, "MotoClientPeer");
        peer.loadProgress = Add<LoadProgress>(root, "LoadProgress");

        // Its SM child is also created inactive, so activating the panel still leaves SM hidden.
        ConnectNetwork connect = Add<ConnectNetwork>(root, "ConnectNetwork", false);
        connect.rotateTrans = Child(connect.gameObject, "Rotate").transform;
        connect.promptText = Label(connect.gameObject, "PromptText", string.Empty);
        connect.sm = Child(connect.gameObject, "SM", false);
        peer.connectNetwork = connect;

        SelectPanel select = Add<SelectPanel>(root, "SelectPanel", false);
        select.leftButton = Button(select.gameObject, "LeftButton");
        select.rightButton = Button(select.gameObject, "RightButton");
        select.selectText = Label(select.gameObject, "SelectText", string.Empty);
        // The button captions are children of the button objects, so they share the buttons'
        // active state.
        select.leftButtonText = Label(select.leftButton.gameObject, "Text", string.Empty);
        select.rightButtonText = Label(select.rightButton.gameObject, "Text", string.Empty);
        peer.selectPanel = select;

        ChatPanel chat = Add<ChatPanel>(root, "ChatPanel");
        chat.hideChatButton = Button(chat.gameObject, "HideChatButton");
        chat.HideChatTitle = Button(chat.gameObject, "HideChatTitle");
        // TextList, InputText and SendButton hang under BackGround, so deactivating BackGround
        // hides all three together while the two hide buttons stay.
        chat.backGround = Child(chat.gameObject, "BackGround").transform;
        chat.textList = Add<UITextList>(chat.backGround.gameObject, "TextList");
        chat.inputText = Label(chat.backGround.gameObject, "InputText", string.Empty);
        chat.sendButton = Button(chat.backGround.gameObject, "SendButton");
        peer.chatPanel = chat;

        // TongGaoRoot is an active container holding the inactive TongGao panel and the ForGuid
        // object. The panel's tonggaoRoot field points back at this container, not at itself.
        GameObject tonggaoRoot = Child(root, "TongGaoRoot");
        TongGaoControl tonggao = Add<TongGaoControl>(tonggaoRoot, "TongGao", false);
        tonggao.tonggaoRoot = tonggaoRoot;
        tonggao.tonggaoText = Label(tonggao.gameObject, "Text", string.Empty);
        tonggao.forGuid = Child(tonggaoRoot, "ForGuid");
        tonggao.tonggaoListener = Button(tonggao.gameObject, "Listener");
        peer.tongGaoControl = tonggao;

        PromptPanel prompt = Add<PromptPanel>(root, "PromptPanel", false);
        prompt.proptText = Label(prompt.gameObject, "Text", string.Empty);
        prompt.commitButton = Button(prompt.gameObject, "CommitButton");
        prompt.hideTitle = Button(prompt.gameObject, "HideTitle");
        peer.promptPanel = prompt;

        ControlPanel control = Add<ControlPanel>(root, "ControlPanel", false);
        control.uiCamera = uiCamera;
        // Each button gets a 100-wide box. Left spans 50 to 150, Right 190 to 290, Back 670 to 770
        // and Run 810 to 910, so no two boxes overlap.
        control.runUIButton = UIButtonAt(control.gameObject, "Run", 860, 100);
        control.backUIButton = UIButtonAt(control.gameObject, "Back", 720, 100);
        control.leftUIButton = UIButtonAt(control.gameObject, "Left", 100, 100);
        control.rightUIButton = UIButtonAt(control.gameObject, "Right", 240, 100);
        // The two bomb labels start hidden even after the panel is shown.
        control.runBomb1Label = Label(control.gameObject, "RunBomb1", string.Empty, false);
        control.bomb2Label = Label(control.gameObject, "Bomb2", string.Empty, false);
        control.currentRecord = Label(control.gameObject, "CurrentRecord", string.Empty);
        control.currentSpeed = Label(control.gameObject, "CurrentSpeed", string.Empty);
        control.timeDown = Label(control.gameObject, "TimeDown", string.Empty);
        control.speedListener = Button(control.gameObject, "SpeedListener");
        control.timeDownListener = Button(control.gameObject, "TimeDownListener");
        peer.controlPanel = control;

        GuidPanel guid = Add<GuidPanel>(root, "GuidPanel", false);
        // There are eighteen items, one per enGuidIndex member. Item i gets enGuid value i + 1 and
        // sits at list index i, so guidList[(int)enGuidIndex.Oil2] is the item named Guid16 with
        // enGuid 16.
        for (int i = 0; i < 18; i++)
        {
            GuidItem item = Add<GuidItem>(guid.gameObject, "Guid" + (i + 1), false);
            item.guid = (enGuid)(i + 1);
            // Each item keeps the panel's GameObject, not the GuidPanel component.
            item.guidPanel = guid.gameObject;
            item.spritTransform = Child(item.gameObject, "Sprit").transform;
            item.guidButtonListener = Button(item.gameObject, "OK");
            guid.guidList.Add(item);
        }
        peer.guidPanel = guid;

        // BuildMotor itself is passed, not its result, so the race scene is built later. By then
        // the peer fields set above, including controlPanel and promptPanel, are in place for it
        // to read.
        peer.motorPrefab = GameObject.Prefab("Motor", BuildMotor);
        // Activation comes last, after every reference is assigned.
        Engine.Activate(root);
        return peer;
    }

    /// <summary>
    /// The race scene that MotoClientPeer instantiates: PlayerControl, its panels, the car, bombs and markers.
    /// </summary>
    public static GameObject BuildMotor()
    {
        GameObject root = new GameObject("Motor");
        PlayerControl player = root.AddComponent<PlayerControl>();
        // The peer is read from the static instance, not passed in; if clientInsta is null, the
        // controlPanel and promptPanel lookups below throw.
        MotoClientPeer peer = MotoClientPeer.clientInsta;

        CarControl car = Add<CarControl>(root, "Car");
        // The car object gets a Rigidbody and a BoxCollider. The three WheelColliders and the four
        // wheel transforms are separate objects.
        car.carRigidbody = car.gameObject.AddComponent<Rigidbody>();
        car.gameObject.AddComponent<BoxCollider>();
        Child(car.gameObject, "Container");
        car.wheelBack = Add<WheelCollider>(car.gameObject, "WheelBack");
        car.wheelL = Add<WheelCollider>(car.gameObject, "WheelL");
        car.wheelR = Add<WheelCollider>(car.gameObject, "WheelR");
        car.wheelBackLTransform = Child(car.gameObject, "WheelBackL").transform;
        car.wheelBackRTransform = Child(car.gameObject, "WheelBackR").transform;
        // Front wheel views sit two levels down, under WheelLPivot and WheelRPivot, while the back
        // wheel views are direct children of the car.
        car.wheelLTransform = Child(Child(car.gameObject, "WheelLPivot"), "WheelLView").transform;
        car.wheelRTransform = Child(Child(car.gameObject, "WheelRPivot"), "WheelRView").transform;
        player.carControl = car;

        player.gameCamera = Add<Camera>(root, "GameCamera");
        RearLookAt rear = Add<RearLookAt>(root, "RearCamera");
        // The rear camera targets the car and is placed 2 units up and 5 units back from the Motor
        // root, in the root's local space.
        rear.target = car.transform;
        rear.transform.localPosition = new Vector3(0, 2, -5);
        UIViewport viewport = rear.gameObject.AddComponent<UIViewport>();
        // The viewport's source is the game scene's UI camera, reached through the peer's
        // ControlPanel. Its corners at (-100, 100) and (100, -100) mark a 200 by 200 square
        // centred on the Motor root.
        viewport.sourceCamera = peer.controlPanel.uiCamera;
        viewport.topLeft = Child(root, "ViewTopLeft").transform;
        viewport.topLeft.localPosition = new Vector3(-100, 100, 0);
        viewport.bottomRight = Child(root, "ViewBottomRight").transform;
        viewport.bottomRight.localPosition = new Vector3(100, -100, 0);

        GameObject sounds = Child(root, "Sounds");
        player.soundsGameObject = sounds;
        player.runAudioSource = Add<AudioSource>(sounds, "Run");
        player.stopAudioSource = Add<AudioSource>(sounds, "Stop");
        player.shotAudioSource = Add<AudioSource>(sounds, "Shot");
        player.backgroundAudioSource = Add<AudioSource>(sounds, "Background");
        player.audioListener = sounds.AddComponent<AudioListener>();
        player.bombSound = new AudioClip();
        // Both effects start hidden.
        player.runEffect = Child(root, "RunEffect", false);
        player.stopEffect = Child(root, "StopEffect", false);

        // 地图上的标记和炸弹；标记到时间才由 ControlPanel 显示
        int[] showTimes = { 50, 30, 10 };
        // The list keeps array order, so bombNoControlList[0] has showTime 50 and the last marker
        // has 10; each marker starts inactive.
        foreach (int showTime in showTimes)
        {
            BombNoControl marker = Add<BombNoControl>(root, "BombNo" + showTime, false);
            marker.showTime = showTime;
            player.bombNoControlList.Add(marker);
        }
        // Two bombs are placed at z = 60 and z = 210 (60 + 150 × 1). Each has a trigger collider,
        // its own AudioSource and a Name child.
        for (int i = 0; i < 2; i++)
        {
            Bomb bomb = Add<Bomb>(root, "Bomb" + i);
            bomb.transform.localPosition = new Vector3(0, 0, 60 + 150 * i);
            bomb.gameObject.AddComponent<BoxCollider>().isTrigger = true;
            bomb.audioSource = bomb.gameObject.AddComponent<AudioSource>();
            bomb.nameTransform = Child(bomb.gameObject, "Name").transform;
        }
        // The BombName builder calls Label with a null parent, so each label it builds is a
        // top-level object with fixed text.
        player.preBombName = GameObject.Prefab("BombName", () => Label(null, "BombName", "炸弹").gameObject);

        // AllPanels holds MultPanels, SinglePanels, BombNamePanel and every panel below. The show
        // buttons for chat, ranking and reward all live under MultPanels, so hiding MultPanels
        // hides those buttons together.
        GameObject allPanels = Child(root, "AllPanels");
        player.allPanels = allPanels;
        GameObject multPanels = Child(allPanels, "MultPanels");
        player.multPanels = multPanels;
        player.singlePanels = Child(allPanels, "SinglePanels");
        player.bombNamePanel = Child(allPanels, "BombNamePanel");
        player.showChatButton = Button(multPanels, "ShowChatButton");
        // The chat button's own GameObject doubles as chatMoveObject, so both fields refer to the
        // same object.
        player.chatMoveObject = player.showChatButton.gameObject;
        // PlayerControl shares the game scene's PromptPanel instance instead of getting its own.
        player.promptPanel = peer.promptPanel;

        PlayerPanel playerPanel = Add<PlayerPanel>(allPanels, "PlayerPanel");
        playerPanel.nickName = Label(playerPanel.gameObject, "NickName", string.Empty);
        playerPanel.bestRecord = Label(playerPanel.gameObject, "BestRecord", string.Empty);
        // Clicks on the best record, nick name, oil and ingot labels are caught by a
        // UIEventListener on each label's own object, so tapping the text acts as the button.
        // changeNickButton is the listener on the nick name label.
        playerPanel.bestRecordListener = playerPanel.bestRecord.gameObject.AddComponent<UIEventListener>();
        playerPanel.changeNickButton = playerPanel.nickName.gameObject.AddComponent<UIEventListener>();
        playerPanel.oilAndIngot = Child(playerPanel.gameObject, "OilAndIngot");
        // Oil sits under OilAndIngot, so hiding OilAndIngot hides both the oil and the ingot
        // readouts; the two change labels start hidden.
        playerPanel.oilGameObject = Child(playerPanel.oilAndIngot, "Oil");
        playerPanel.oilLabel = Label(playerPanel.oilGameObject, "OilLabel", string.Empty);
        playerPanel.oilListener = playerPanel.oilLabel.gameObject.AddComponent<UIEventListener>();
        playerPanel.oilChangeLabel = Label(playerPanel.oilGameObject, "OilChange", string.Empty, false);
        playerPanel.ingotLabel = Label(playerPanel.oilAndIngot, "IngotLabel", string.Empty);
        playerPanel.ingotListener = playerPanel.ingotLabel.gameObject.AddComponent<UIEventListener>();
        playerPanel.ingotChangeLabel = Label(playerPanel.oilAndIngot, "IngotChange", string.Empty, false);
        // The nick-name change panel and the reward ingot root start hidden, and their input label
        // and buttons are hidden with them.
        playerPanel.changeNickNamePanel = Child(playerPanel.gameObject, "ChangeNickNamePanel", false);
        playerPanel.newNickName = Label(playerPanel.changeNickNamePanel, "NewNickName", string.Empty);
        playerPanel.commoitButton = Button(playerPanel.changeNickNamePanel, "CommoitButton");
        playerPanel.hideChangePanel = Button(playerPanel.changeNickNamePanel, "HideButton");
        playerPanel.rewardIngotRoot = Child(playerPanel.gameObject, "RewardIngotRoot", false);
        playerPanel.rewardIngotListener = Button(playerPanel.rewardIngotRoot, "RewardIngotButton");
        player.playerPanel = playerPanel;

        GameStartPanel startPanel = Add<GameStartPanel>(allPanels, "GameStartPanel", false);
        startPanel.startButton = Button(startPanel.gameObject, "StartButton");
        startPanel.bestRecord = Label(startPanel.gameObject, "BestRecord", string.Empty);
        startPanel.positionInPosition = Child(startPanel.gameObject, "PositionIn");
        startPanel.positionNotInPosition = Child(startPanel.gameObject, "PositionNotIn");
        startPanel.position = Label(startPanel.positionInPosition, "Position", string.Empty);
        // GameStartPanel.Start fills the &1 template with GameData.gameOilCount, so a count of 5
        // shows as 5; when oil is disabled, it hides the label instead.
        startPanel.oilLabel = Label(startPanel.gameObject, "OilLabel", "&1");
        startPanel.settingPanel = Add<SettingPanel>(startPanel.gameObject, "SettingPanel");
        startPanel.settingPanel.soundOpen = Button(startPanel.settingPanel.gameObject, "SoundOpen");
        startPanel.settingPanel.soundClose = Button(startPanel.settingPanel.gameObject, "SoundClose");
        player.gameStartPanel = startPanel;

        GameEndPanel endPanel = Add<GameEndPanel>(allPanels, "GameEndPanel", false);
        endPanel.startButton = Button(endPanel.gameObject, "StartButton");
        endPanel.record = Label(endPanel.gameObject, "Record", string.Empty);
        endPanel.positionInPosition = Child(endPanel.gameObject, "PositionIn");
        endPanel.positionNotInPosition = Child(endPanel.gameObject, "PositionNotIn");
        // These are two pairs of In and NotIn objects, with the rank labels placed inside the In
        // objects.
        endPanel.cpositionInPosition = Child(endPanel.gameObject, "CPositionIn");
        endPanel.cpositionNotInPosition = Child(endPanel.gameObject, "CPositionNotIn");
        endPanel.position = Label(endPanel.positionInPosition, "Position", string.Empty);
        endPanel.currentPosition = Label(endPanel.cpositionInPosition, "CurrentPosition", string.Empty);
        endPanel.oilLabel = Label(endPanel.gameObject, "OilLabel", "&1 &2");
        player.gameEndPanel = endPanel;

        // 排名行在面板之前，行的 Start 清空之后面板的 Start 再填入
        Transform positionBackGround = Child(allPanels, "PositionBackGround").transform;
        // PositionBackGround is a sibling of the panel under AllPanels, not its child, so the
        // panel's own active state does not hide the rows. Its show button sits under MultPanels.
        GamePositionPanel positionPanel = Add<GamePositionPanel>(allPanels, "GamePositionPanel");
        positionPanel.showButton = Button(multPanels, "ShowPositionButton");
        positionPanel.backGround = positionBackGround;
        positionPanel.hideButton = Button(positionPanel.backGround.gameObject, "HideButton");
        positionPanel.backGroundButton = Button(positionPanel.backGround.gameObject, "BackGroundButton");
        // Ten rows are named Position1 to Position10, each stored at list index i, so
        // positionList[0] is Position1.
        for (int i = 0; i < 10; i++)
        {
            PrePosition row = Add<PrePosition>(positionPanel.backGround.gameObject, "Position" + (i + 1));
            row.nickName = Label(row.gameObject, "NickName", string.Empty);
            row.record = Label(row.gameObject, "Record", string.Empty);
            positionPanel.positionList.Add(row);
        }
        player.gamePositionPanel = positionPanel;

        ReviviePanel revivie = Add<ReviviePanel>(allPanels, "ReviviePanel", false);
        revivie.record = Label(revivie.gameObject, "Record", "&");
        // CurrentPosition lives inside InPosition, so hiding InPosition also hides the rank.
        revivie.inPosition = Child(revivie.gameObject, "InPosition");
        revivie.notInPosition = Child(revivie.gameObject, "NotInPosition");
        revivie.currentPosition = Label(revivie.inPosition, "CurrentPosition", "&");
        revivie.okButton = Button(revivie.gameObject, "OkButton");
        revivie.cancelButton = Button(revivie.gameObject, "CancelButton");
        revivie.revivieText = Label(revivie.gameObject, "RevivieText", "&1 &2");
        revivie.lastTimeLabel = Label(revivie.gameObject, "LastTime", "&");
        player.reviviePanel = revivie;

        // RewardPanel starts active, but its text and buttons sit under BackGround, and its show
        // button is under MultPanels.
        RewardPanel reward = Add<RewardPanel>(allPanels, "RewardPanel");
        reward.showButton = Button(multPanels, "ShowRewardButton");
        reward.backGround = Child(reward.gameObject, "BackGround").transform;
        reward.proptText = Label(reward.backGround.gameObject, "Text", "&1 &2 &3");
        reward.hideButton = Button(reward.backGround.gameObject, "HideButton");
        reward.hideTitle = Button(reward.backGround.gameObject, "HideTitle");
        player.rewardPanel = reward;

        // The remaining panels all start inactive and are reached through PlayerControl's fields.
        RewardIngotPanel rewardIngot = Add<RewardIngotPanel>(allPanels, "RewardIngotPanel", false);
        rewardIngot.hideTitleListener = Button(rewardIngot.gameObject, "HideTitle");
        rewardIngot.rewardListener = Button(rewardIngot.gameObject, "RewardButton");
        rewardIngot.ingotLabel = Label(rewardIngot.gameObject, "IngotLabel", string.Empty);
        rewardIngot.textList = Add<UITextList>(rewardIngot.gameObject, "TextList");
        player.rewardIngotPanel = rewardIngot;

        MovePromptPanel movePrompt = Add<MovePromptPanel>(allPanels, "MovePromptPanel", false);
        movePrompt.promptText = Label(movePrompt.gameObject, "Text", string.Empty);
        player.movePromptPanel = movePrompt;

        OilLessPanel oilLess = Add<OilLessPanel>(allPanels, "OilLessPanel", false);
        oilLess.getOilButton = Button(oilLess.gameObject, "GetOilButton");
        oilLess.closeButton = Button(oilLess.gameObject, "CloseButton");
        player.oilLessPanel = oilLess;

        IngotLessPanel ingotLess = Add<IngotLessPanel>(allPanels, "IngotLessPanel", false);
        ingotLess.closeButton = Button(ingotLess.gameObject, "CloseButton");
        player.ingotLessPanel = ingotLess;

        OilPromptPanel oilPrompt = Add<OilPromptPanel>(allPanels, "OilPromptPanel", false);
        oilPrompt.getOilButton = Button(oilPrompt.gameObject, "GetOilButton");
        oilPrompt.closeButton = Button(oilPrompt.gameObject, "CloseButton");
        player.oilPromptPanel = oilPrompt;

        IngotPromptPanel ingotPrompt = Add<IngotPromptPanel>(allPanels, "IngotPromptPanel", false);
        ingotPrompt.closeButton = Button(ingotPrompt.gameObject, "CloseButton");
        player.ingotPromptPanel = ingotPrompt;

        return root;
    }

    /// <summary>
    /// Creates a named object, parents it only when parent is non-null and sets its active flag; a
    /// null parent leaves it at the top level.
    /// </summary>
    static GameObject Child(GameObject parent, string name, bool active = true)
    {
        GameObject go = new GameObject(name);
        if (parent != null)
        {
            go.transform.parent = parent.transform;
        }
        go.SetActive(active);
        return go;
    }

    /// <summary>
    /// The component shares the active state of its new object, so a panel created inactive stays
    /// off until its object is activated.
    /// </summary>
    static T Add<T>(GameObject parent, string name, bool active = true) where T : Component
    {
        return Child(parent, name, active).AddComponent<T>();
    }

    static UILabel Label(GameObject parent, string name, string text, bool active = true)
    {
        UILabel label = Add<UILabel>(parent, name, active);
        label.text = text;
        return label;
    }

    /// <summary>
    /// A button is always created active; it is hidden only through its parent.
    /// </summary>
    static UIEventListener Button(GameObject parent, string name)
    {
        return Add<UIEventListener>(parent, name);
    }

    //手指按下的按钮，带碰撞框，位置是屏幕坐标
    static UIButton UIButtonAt(GameObject parent, string name, float x, float y)
    {
        UIButton button = Add<UIButton>(parent, name);
        button.transform.localPosition = new Vector3(x, y, 0);
        button.gameObject.AddComponent<BoxCollider>().size = new Vector3(100, 100, 1);
        return button;
    }
}
