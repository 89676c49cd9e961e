/*
 * Drives the player in a Unity runner-shooter scene. It loads the terrain, starts the level, moves
 * the character forward and sideways each frame, reads touch, joystick, tilt or mouse input, aims,
 * and fires the weapon held. Start waits one frame and runs Init, which may show a level's opening
 * dialogue before StartGame fills the weapons; isCanShoot only turns on half a second after that.
 * personType indexes the person array and is assigned in this class only by CheckPersonType and
 * SetPersonState. Bullets, score and enemies live in the GameManager singleton, and EventMgr
 * events registered in OnEnable drive reloads, weapon changes, hits and death.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Collections.Generic;
using System.Linq;
using DG.Tweening;
using Logger;

/// <summary>
/// Awake stores the component in the static Instance, so the last one to wake is the one other
/// scripts reach.
/// </summary>
public class PlayerControl : MonoBehaviour {
    /// <summary>
    /// 陷阱 X轴补偿
    /// </summary>
    float x_1 = -9.55f;

    /// <summary>
    /// 角色本身 X轴补偿
    /// </summary>
    float x_2 = -9.65f;
    float x_s = 1920;
  
    /// <summary>
    /// Overwritten by each Awake; it is not cleared when the object goes away.
    /// </summary>
    public static PlayerControl Instance;//静态接口
    public bool isClearAllData;//清除本地数据
    public bool isTestMove;//测试移动
    public bool isTestInputGun;//测试枪的输入
    public bool isTestKillEnemy;//测试杀死敌人
    public PersonType personType;
    /// <summary>
    /// Each read looks the weapon info up again from the dataType of person[personType], so the
    /// result follows whatever personType holds at that moment.
    /// </summary>
    private WeapInfo curWeap { get { return CSVDataInfo.GetWeapInfo((int)person[(int)personType].dataType); } }
    /// <summary>
    /// Supplies the fire interval, range, cone angle, damage and reload time that the aiming,
    /// shooting and reload code read, all taken from the level of the weapon held now.
    /// </summary>
    private WeapLevel curWeapLvl { get { return SingletonClass<GameManager>.Instance.GetCurWeapLvl((int)person[(int)personType].dataType); } }
    /// <summary>
    /// CheckPersonType writes this when the machine gun is available, and OnFireTimeEnd reads it to
    /// return to that weapon once machine-gun time ends.
    /// </summary>
    private PersonType lastUserPersonBeforeMach = PersonType.None;
    /// <summary>
    /// Indexed by the integer value of PersonType, and SetPersonState casts the index back to
    /// PersonType, so the order of this array must match that enum.
    /// </summary>
    public Person[] person;
    public Transform modelTran;
    public bool isProduceEnemy;//是否自动生成敌人
    /// <summary>
    /// 玩家操控方式
    /// </summary>
    public PlayerOperateType operateType;

    public Transform handTran;//手枪枪口位置
    /// <summary>
    /// Last animation that OnAnimationStart reported for each weapon. IsReloading and
    /// PlayAnimationModel read it to tell reload clips apart from other clips.
    /// </summary>
    Dictionary<PersonType,PlayerAnimationType> showPersonDic = new Dictionary<PersonType,PlayerAnimationType>();


    /// <summary>
    /// Static and written only while still zero, so the width and height from the first Start are
    /// kept when the scene loads again. The touch zones use only the width.
    /// </summary>
    static float screen_w;
    static float screen_h;
    /// <summary>
    /// 人物自身位移，标记增加
    /// </summary>
    Vector3 deltaPos;
    /// <summary>
    /// 上一次的位置
    /// </summary>
    Vector3 lastPos;
    /// <summary>
    /// Per-frame input handler. Start assigns OnPhoneUpdate before its first yield, which is before
    /// the first Update calls it.
    /// </summary>
    System.Action mUpdate;
    /// <summary>
    /// Share of the screen width used as a move zone at each edge in Touch mode. On a 1920-wide
    /// screen x ≤ 384 moves left, x ≥ 1536 moves right, and only taps between those two can shoot.
    /// </summary>
    float moveArea_P = 0.2f;
    /// <summary>
    /// Seconds since the last enemy wave. Moving resets it to zero when it reaches
    /// produceTimeOfInteral.
    /// </summary>
    float enemyTimeNow;
    /// <summary>
    /// 移动标记
    /// </summary>
    MovingType mMT;

    bool isMovingLeft;
    bool isMovingRight;
    /// <summary>
    /// Set and cleared by the occlusion events. While either is set, Moving stops forward travel
    /// and slides the player to that side regardless of input.
    /// </summary>
    bool isMovingLeft_occ;
    bool isMovingRight_occ;
    /// <summary>
    /// Set by ByHit and cleared when RecoveryMovingEnergy ends. While input movement is blocked,
    /// Moving pushes the player to this side at 0.6 of side speed.
    /// </summary>
    bool isMovingLeft_byHit;
    bool isMovingRight_byHit;

    /// <summary>
    /// 碰到障碍物，移动判断
    /// </summary>
    bool isHitingObj;

    /// <summary>
    /// Touches by fingerId kept from the previous frame. CheckPhoneInput shoots with these first
    /// and only then refreshes them from Input, so a new finger fires one frame after it lands.
    /// </summary>
    Dictionary<int, Touch> allTouch = new Dictionary<int, Touch>();
    /// <summary>
    /// Fingers that were still held while the machine gun was available. Such fingers do not fire
    /// with any other weapon until they are lifted.
    /// </summary>
    Dictionary<int, Touch> fireMachDicTouch = new Dictionary<int, Touch>();

    /// <summary>
    /// Timers for the three random sound loops in Moving: ambience every 15 s, PlayZ every 2 s and
    /// breathing every 5 s.
    /// </summary>
    float soundPlayTime;
    float soundPlayZTime;
    float soundPlayBreathTime;

    public Transform followObj;
    public Animator camAR;
    public GameObject shootPoint;
    public Transform checkPointDefault;
    public Transform skyBG;
    public Transform interphone;
    public Animator interphoneAR;
    public ColorObjInfo colorObj;
    public float testSpeedP = 1f;

    /// <summary>
    /// 是否生成宝箱
    /// </summary>
    public bool isProduceBox;
    /// <summary>
    /// 测试宝箱子弹类型
    /// </summary>
    public DataType testBox_DataType;
    /// <summary>
    /// Distance to travel past box_offset_Z before the next weapon box is dropped. InitBox sets
    /// both values.
    /// </summary>
    float box_now_dis;
    float box_offset_Z;
    /// <summary>
    /// Counts InitBox calls. While it is still zero, the first distance is drawn from 80 to 99.
    /// </summary>
    int boxTimes;
    /// <summary>
    /// Same pair as above for the machine-gun box. InitBoxJiatelin sets both.
    /// </summary>
    float box_jiatelin_now_dis;
    float box_jiatelin_offset_Z;
    /// <summary>
    /// Counts machine-gun boxes dropped. InitBoxJiatelin treats zero as the first run.
    /// </summary>
    int jiaTeLinTimes;
    /// <summary>
    /// True from the InitBoxJiatelin call that uses the first-time distance until the next
    /// InitBoxJiatelin call.
    /// </summary>
    bool isJiaTeLinFirst;
    //-------------export
    public EasyJoystick easyJoy;
    /// <summary>
    /// 是否清除输入
    /// </summary>
    bool isClearTouchs;
    void Awake()
    {
        Instance = this;
    }
    /// <summary>
    /// Does the set-up that needs no waiting, yields one frame, then hands over to Init.
    /// </summary>
    IEnumerator Start() {
        testSpeedP = 1;
        // Moving, MovingLeft and MovingRight move the player through this CharacterController, so
        // it must be on the same object.
        cc = GetComponent<CharacterController>();

        mUpdate = OnPhoneUpdate;
        // The test flags are reset here on every Start, so values set on them in the scene do not
        // carry into play.
        isTestMove = false;
        isTestInputGun = false;
        isClearAllData = false;
        testBox_DataType = DataType.None;
        if (isClearAllData)
        {
            PlayerPrefs.DeleteAll();
        }

        // A zero width means no earlier Start has stored the screen size yet.
        if (screen_w == 0)
        {
            screen_w = Screen.width;
            screen_h = Screen.height;
        }
        float curSp = SingletonClass<GameManager>.Instance.CurScreenScale();

        // Slides the hand from x_1 toward x_2 as the scale drops. The offset is −9.65 − (−9.55) =
        // −0.1, so a scale of 1 gives X −9.55 and a scale of 0.5 gives −9.55 + 0.5 × −0.1 = −9.60.
        float x_off = x_2 - x_1;
        float x_p = (1 - curSp) * x_off;
        handTran.localPosition = new Vector3(x_1 + x_p, handTran.localPosition.y, handTran.localPosition.z);

        // The joystick stays off until StartGame turns it back on, so it cannot steer during
        // loading or dialogue.
        SingletonClass<GameManager>.Instance.SetEasyJoyState(false);
        SingletonClass<GameManager>.Instance.easyJoy = easyJoy;
        yield return null;
        StartCoroutine(Init());
    }
    IEnumerator Init()
    {
        // Set here, before any aim or shot ray is cast; those rays only hit colliders on the
        // "Enemy" layer.
        defaultlayerMask = 1 << LayerMask.NameToLayer("Enemy");
        SingletonClass<GameManager>.Instance.playerTran = modelTran;

        // Static levels load one prefab map. Other modes build the streamed terrain, which also
        // enables random enemies and boxes in Moving.
        if (SingletonClass<GameManager>.Instance.IsStaticLvl == true)
        {
            InitTerrainMap();
        }
        else
        {
            InitTerrain();
        }
        yield return null;
        Umeng.Analytics.Event("StartTimes");
        yield return null;

        if (SingletonClass<GameManager>.Instance.gameModel == GameModel.Lvl)
        {
            if (SingletonClass<GameManager>.Instance.gameEnvironment == GameEnvironment.St)
            {
                // The reported level number is curLvlId + 1, so level id 0 is sent as 1.
                Umeng.Analytics.Event("St_Enters_" + (SingletonClass<GameManager>.Instance.curLvlId + 1));
            }
            else
            {
                Umeng.Analytics.Event("Nm_Enters_" + (SingletonClass<GameManager>.Instance.curLvlId + 1));
            }

            // A dialogueStart of 0 means the level has no opening dialogue.
            if (SingletonClass<GameManager>.Instance.cur_Lvl.dialogueStart != 0)
            {
                // The dialogue only plays while the chapter level is still locked, which happens
                // on a first entry.
                if (!SingletonClass<PlayerData>.Instance.IsUnlockChapterLVL(SingletonClass<GameManager>.Instance.curLvlId)){
                    //首次进入关卡可以获得对话功能, 取消Loading界面
                    Loading.Instance.HideLoading();
                    // OnStart_InterPhone in this class hides the weapon and shows the interphone.
                    // The 0.8 s wait lets its clip play before the dialogue opens.
                    SingletonClass<EventMgr>.Instance.SendEvent(new GameEvent() { eventName = "Start_InterPhone" });
                    yield return new WaitForSeconds(0.8f);
                    //开启对话
                    Singleton<UIManager>.Instance.OpenUI("Dialogue_UI", "Prefabs/UI/", new object[] { CSVDataInfo.GetC_Dialogue(SingletonClass<GameManager>.Instance.cur_Lvl.dialogueStart), SingletonClass<GameManager>.Instance.cur_Lvl.dialogueStart }, () => {
                        // On this path only this action leads on to DelayStartGame and then
                        // StartGame. Without it, the game would not start after the dialogue.
                        StartCoroutine(DelayStartGame());
                    });
                }
                else
                {
                    StartCoroutine(StartGame());
                }
            }
            else
            {
                StartCoroutine(StartGame());
            } 
        }
        else
        {
            StartCoroutine(StartGame());
        }
    }
    /// <summary>
    /// 初始化地形
    /// </summary>
    void InitTerrainMap()
    {
        // Marks the level as static, so Moving does not spawn random enemies or boxes.
        IsStaticLVL = true;
        int lvlId = SingletonClass<GameManager>.Instance.curLvlId + 1;
        // The prefab name comes from the level number, so curLvlId 2 loads "Ground_Map_1_3".
        string mapName = string.Format("Ground_Map_1_{0}", lvlId);
        var terrObj = SingletonClass<GameManager>.Instance.LoadObj("Prefabs/Terrain/", mapName, new Vector3(-13, 0, -11));
        var terrBase = terrObj.GetComponent<MapTerrainBase>();
        if (terrBase != null)
        {
            terrBase.Init(modelTran);
        }
    }
    /// <summary>
    /// 初始化地形
    /// </summary>
    void InitTerrain()
    {
        // Marks the level as streamed, which turns on timed enemy waves and distance-based boxes
        // in Moving.
        IsStaticLVL = false;
        GameObject terrObj = SingletonClass<GameManager>.Instance.LoadObj("Prefabs/Terrain/", ObjName.Ground_1.ToString(), new Vector3(-35.25f, -0.3f, 31.1f));
        TerrainBase terrBase = terrObj.GetComponent<TerrainBase>();
        // Infinite mode reads the tables at index 0 directly. Level mode first takes the level's
        // first map group and reads the map and enemy indices from it.
        if (SingletonClass<GameManager>.Instance.gameModel == GameModel.Infinite)
        {
            terrBase.mMap = CSVDataInfo.GetCurMap(0);
            terrBase.mMapEnemy = CSVDataInfo.GetCurMapEnemy(0);
            terrBase.mMapGroup = CSVDataInfo.GetGroupMapIndex(0);
        }
        else
        {
            terrBase.c_mMapGroup = SingletonClass<GameManager>.Instance.GetCur_C_MapGroup(0);
            terrBase.mMap = CSVDataInfo.GetCurMap(terrBase.c_mMapGroup.GetGroupMapIndex());
            terrBase.mMapEnemy = CSVDataInfo.GetCurMapEnemy(terrBase.c_mMapGroup.GetEnemyMapIndex());
        }
        // Init runs with the map data already assigned. The target is set after it, and the
        // terrain is then added and entered in that order.
        terrBase.Init(0);
        terrBase.target = modelTran;

        SingletonClass<GameManager>.Instance.AddTerrian(terrBase);

        SingletonClass<GameManager>.Instance.EnterTerrian(terrBase);
    }
    /// <summary>
    /// 延迟开始游戏
    /// </summary>
    IEnumerator DelayStartGame()
    {
        // Plays the interphone's closing clip, waits 0.8 s for it, then hides the interphone and
        // re-enables camAR before starting the game.
        SingletonClass<EventMgr>.Instance.SendEvent(new GameEvent() { eventName = "End_InterPhone" });
        yield return new WaitForSeconds(0.8f);
        SingletonClass<EventMgr>.Instance.SendEvent(new GameEvent() { eventName = "Close_InterPhone" });
        yield return null;
        StartCoroutine(StartGame());
    }
    IEnumerator StartGame() {
        //初始背景颜色
        if (SingletonClass<GameManager>.Instance.gameModel == GameModel.Lvl)
        {
            // The St environment uses the level's colorData and any other environment uses
            // colorNightData. A null result leaves the scene colours unchanged.
            SkyColorData sd = SingletonClass<GameManager>.Instance.GetSCData(SingletonClass<GameManager>.Instance.gameEnvironment == GameEnvironment.St ? SingletonClass<GameManager>.Instance.cur_Lvl.colorData : SingletonClass<GameManager>.Instance.cur_Lvl.colorNightData);
            if (sd != null)
            {
                colorObj.cam.backgroundColor = sd.camColor;
                colorObj.light.gameObject.SetActive(sd.isOpenLight);
                // The light colour is only applied when the light is switched on.
                if (sd.isOpenLight)
                {
                    colorObj.light.color = sd.lightColor;
                }
                colorObj.cameraOverlay.SetActive(sd.isOpenCameraOverlay);
                colorObj.skyBG.localPosition = new Vector3(colorObj.skyBG.localPosition.x, colorObj.skyBG.localPosition.y, sd.skyBGDis);

                RenderSettings.fogStartDistance = sd.startFog;
                RenderSettings.fogEndDistance = sd.endFog;
                RenderSettings.fogColor = sd.fogColor;
                colorObj.Night_Mode_Light.SetActive(sd.isOpenNight_Mode_Light);
                colorObj.cameraOverlay.GetComponent<Renderer>().material.SetFloat("_AlphaPower", sd.a_CameraOverlay);
            }
        }

        // Clears the old counts and weapons before InitWeap, so no rounds carry over from a
        // previous run.
        SingletonClass<GameManager>.Instance.ClearWeapNum();
        SingletonClass<GameManager>.Instance.ClearWeap();
        SingletonClass<GameManager>.Instance.InitWeap();
        List<int> weapIds = SingletonClass<GameManager>.Instance.GetStartWeap();
        DataType dt = DataType.None;
        // Adds the startBullet rounds for each start weapon. The first weapon is the one taken in
        // hand: with start ids [3, 1], dt is the DataType of the level info for id 3.
        for (int i = 0; i < weapIds.Count; i++)
        {
            WeapLevel wl = SingletonClass<GameManager>.Instance.GetCurWeapLvl(weapIds[i]);
            SingletonClass<GameManager>.Instance.ChangeWeapNum((DataType)wl.id, wl.startBullet);
            if (i == 0)
            {
                dt = (DataType)wl.id;
            }

            Umeng.Analytics.Event("Choose_Weapon", wl.id.ToString());
        }

        // Loads the wallet from the weapon counts just set, so the first weapon can fire at once.
        SingletonClass<GameManager>.Instance.ToEquWeapWalletBullet();
        // Moves the one-time start buff into isOnBuffing and clears it, so it applies to this run
        // only.
        SingletonClass<GameManager>.Instance.isOnBuffing = SingletonClass<GameManager>.Instance.isHasBuffOnStart;
        SingletonClass<GameManager>.Instance.isHasBuffOnStart = false;
        SingletonClass<GameManager>.Instance.curPersonDataType = dt;
        // Selects the first start weapon and plays its start clip. The 0.1 s wait gives this
        // coroutine time before the boxes are set up.
        StartCoroutine(CheckPersonType(dt));
        yield return new WaitForSeconds(0.1f);
        // Box distances are measured from the player's z at this moment.
        InitBoxJiatelin();
        InitBox();
        yield return null;
        SingletonClass<GameManager>.Instance.isShowPowerIcon = true;
        SingletonClass<GameManager>.Instance.StartGame();
        Singleton<UIManager>.Instance.OpenUI("Panel_StartMenu_2", "Prefabs/UI/", new object[] { 1 });
        SingletonClass<GameManager>.Instance.SetEasyJoyState(true);
        Loading.Instance.HideLoading();
        // isFirstEnter is static, so the FPS counter is created once per app run and not on every
        // level.
        if (!isFirstEnter)
        {
            FPS.CreateFPS().StartFPS();
            isFirstEnter = true;
        }

        yield return new WaitForSeconds(0.5f);
        // Enabled last and 0.5 s after the menu opens; OnTapToShoot rejects every tap before this.
        isCanShoot = true;

    }
    /// <summary>
    /// 是否可以开火
    /// </summary>
    bool isCanShoot;
   /// <summary>
   /// Static, so it stays true across scene reloads.
   /// </summary>
   static  bool isFirstEnter;
    /// <summary>
    /// Moving runs first (movement, spawning, aim), then the input handler, then the win check. The
    /// C, V and R keys drop a weapon box, drop a machine-gun box and reload.
    /// </summary>
    void Update() {
        Moving();
        mUpdate();
        if (Input.GetKeyDown(KeyCode.C)){
            ProduceBox();
        }
        if (Input.GetKeyDown(KeyCode.V))
        {
            ProduceBoxJiatelin();
        }
        if (Input.GetKeyDown(KeyCode.R))
        {
            OnRelodWeap(null);
        }
        CheckLVLComplete();
    }
    /// <summary>
    /// Works only in level mode while the game is running. The score is the player's z, which
    /// Moving writes each frame.
    /// </summary>
    private void CheckLVLComplete()
    {
        if (SingletonClass<GameManager>.Instance.gameModel == GameModel.Lvl)
        {
            if (SingletonClass<GameManager>.Instance.gameState == GameState.Start)
            {
                // Reaching houseDis ends the run and switches the state to WinLVL. The state is
                // then no longer Start, so this block does not repeat.
                if (SingletonClass<GameManager>.Instance.Score >= SingletonClass<GameManager>.Instance.cur_Lvl.houseDis)
                {
                    //开启房子
                    SingletonClass<GameManager>.Instance.EndGame();
                    SingletonClass<GameManager>.Instance.gameState = GameState.WinLVL;
                    SingletonClass<EventMgr>.Instance.SendEvent(new GameEvent() { eventName = "LVL_Complete" });
                }

                if (!isProduceHouse)
                {
                    // The house is placed once, 35 units ahead of modelTran, when under 30 units
                    // remain. With houseDis 500 it appears when the score passes 470.
                    if (SingletonClass<GameManager>.Instance.cur_Lvl.houseDis - SingletonClass<GameManager>.Instance.Score < 30f)
                    {
                        isProduceHouse = true;
                        GameObject houseObj = SingletonClass<GameManager>.Instance.LoadObj("Prefabs/Mode/", ObjName.House.ToString());
                        houseObj.transform.position = modelTran.position + Vector3.forward *35;
                    }
                }


            }
        }

    }
    /// <summary>
    /// 是否生成房子
    /// </summary>
    bool isProduceHouse = false;
    /// <summary>
    /// 是否是静态关卡
    /// </summary>
    bool IsStaticLVL = false;
    /// <summary>
    /// Time.time of the last shot that went through; OnTapToShoot compares it with fireOfInteral.
    /// </summary>
    float lastTime;
    /// <summary>
    /// True only while the game is running and a weapon is held. Both input handlers use it as
    /// their gate for firing.
    /// </summary>
    bool IsCheckInput() {
        if (SingletonClass<GameManager>.Instance.gameState == GameState.Start) {
            if (personType != PersonType.None)
            {
                return true;
            }
        }
        return false;
    }
    /// <summary>
    /// Fires with held touches and keeps the touch tables up to date. When input is not being read,
    /// the tables are emptied once.
    /// </summary>
    void CheckPhoneInput() {
        if (IsCheckInput())
        {
            // Re-arms the one-time clear, so the next time input stops being read the tables are
            // emptied again.
            isClearTouchs = false;
            // Works on a copy of the keys because entries are removed inside the loop.
            List<int> keyL = allTouch.Keys.ToList<int>();
            int num = keyL.Count;


            for (int i = 0; i < num; i++)
            {
                // A finger fires on every frame it is held, which gives hold-to-fire. Fingers in
                // fireMachDicTouch fire only while the machine gun is in hand.
                if (!fireMachDicTouch.ContainsKey(keyL[i]) || personType == PersonType.MachineGun)
                {
                    if (OnTapToShoot(new Vector3(allTouch[keyL[i]].position.x, allTouch[keyL[i]].position.y, 100)))
                    {
                    }
                }

                // A touch that ended was still used to fire above before it is removed here, so a
                // release frame can shoot.
                if (allTouch[keyL[i]].phase == TouchPhase.Ended || allTouch[keyL[i]].phase == TouchPhase.Canceled)
                {
                    allTouch.Remove(keyL[i]);
                    if (fireMachDicTouch.ContainsKey(keyL[i]))
                    {
                        fireMachDicTouch.Remove(keyL[i]);
                    }
                }
                else
                {//若符合机枪原理
                    // While the machine gun is available, each live finger is recorded or
                    // refreshed in fireMachDicTouch.
                    if (IsmachTime())
                    {
                        if (!fireMachDicTouch.ContainsKey(keyL[i]))
                        {
                            fireMachDicTouch.Add(keyL[i], allTouch[keyL[i]]);
                        }
                        else
                        {
                            fireMachDicTouch[keyL[i]] = allTouch[keyL[i]];
                        }
                    }
                }
            }


            // Stores this frame's touches for the next frame's pass; both branches write the same
            // entry.
            for (int i = 0; i < Input.touchCount; i++)
            {
                Touch t = Input.GetTouch(i);
                if (!allTouch.ContainsKey(t.fingerId))
                {
                    allTouch[t.fingerId] = t;
                }
                else
                {
                    allTouch[t.fingerId] = t;
                }
            }
        }
        else
        {//清除数据
            // isClearTouchs makes the clear happen once per stretch of time without input, not on
            // every frame.
            if (isClearTouchs == false)
            {
                fireMachDicTouch.Clear();
                allTouch.Clear();
                isClearTouchs = true;
            }
        }
    }

    /// <summary>
    /// Phone input. Shooting goes through CheckPhoneInput, and movement depends on operateType:
    /// EasyTouch is steered by the joystick events, Touch by the screen edges, and Acc by the
    /// device tilt.
    /// </summary>
    void OnPhoneUpdate() {
        CheckPhoneInput();
        if (operateType == PlayerOperateType.EasyTouch)
        {
            // The joystick events steer while the stick is moving. After it is released, this
            // keeps the player centred on every frame.
            if (isMovingEndEasyTouch)
            {
                MovingSide(MovingType.Ilde);
            }
        }
        else if (operateType == PlayerOperateType.Touch)
        {
            if (Input.touchCount > 0)
            {
                // Only the first touch decides movement, so a second finger can shoot from the
                // middle band without affecting steering.
                Touch t = Input.GetTouch(0);
                Vector3 pos = t.position;
                if (pos.x <= screen_w * moveArea_P)
                {
                    MovingSide(MovingType.Left);
                }
                else if (pos.x >= screen_w * (1 - moveArea_P))
                {
                    MovingSide(MovingType.Right);
                }
                else
                {
                    MovingSide(MovingType.Ilde);
                }
            }
            else
            {
                MovingSide(MovingType.Ilde);
            }
        }
        else if (operateType == PlayerOperateType.Acc)
        {
            vec3_acc = Input.acceleration;
            // Tilt beyond ±0.08 on x steers; anything inside that dead zone centres the player.
            if (vec3_acc.x <= -0.08f)
            {
                MovingSide(MovingType.Left);
            }
            else if (vec3_acc.x >= 0.08f)
            {
                MovingSide(MovingType.Right);
            }
            else
            {
                MovingSide(MovingType.Ilde); 
            }
        }
    }

    /// <summary>
    /// Mouse and keyboard version of OnPhoneUpdate. Holding the left button fires on every frame,
    /// limited by fire interval; A and D steer when isTestMove is on; T removes all enemies when
    /// isTestKillEnemy is on.
    /// </summary>
    void OnWindowUpdate()
    {
        if (isTestKillEnemy)
        {
            if (Input.GetKeyDown(KeyCode.T))
            {
                SingletonClass<GameManager>.Instance.DeleteAllEnemy();
            }
        }

        if (IsCheckInput())
        {
            if (Input.GetMouseButtonDown(0))
            {
                OnTapToShoot(Input.mousePosition);
            }
            else if (Input.GetMouseButton(0))
            {
                OnTapToShoot(Input.mousePosition);
            }
        }


        if (isTestMove && SingletonClass<GameManager>.Instance.gameState == GameState.Start)
        {
            if (Input.GetKey(KeyCode.A))
            {

                MovingSide(MovingType.Left);

            }
            else if (Input.GetKey(KeyCode.D))
            {

                MovingSide(MovingType.Right);

            }
            else
            {

                MovingSide(MovingType.Ilde);

            }
        }
        else
        {
            if (operateType == PlayerOperateType.EasyTouch)
            {
                if (isMovingEndEasyTouch)
                {
                    MovingSide(MovingType.Ilde);
                }
            }
            else if (operateType == PlayerOperateType.Touch)
            {
                // In Touch mode the mouse acts like the first touch, using the same edge zones.
                if (Input.GetMouseButton(0))
                {
                    Vector3 pos = Input.mousePosition;
                    if (pos.x <= screen_w * moveArea_P)
                    {
                        MovingSide(MovingType.Left);
                    }
                    else if (pos.x >= screen_w * (1 - moveArea_P))
                    {
                        MovingSide(MovingType.Right);
                    }
                    else
                    {
                        MovingSide(MovingType.Ilde);
                    }
                }
                else
                {
                    MovingSide(MovingType.Ilde);
                }
            }
        }

    }
    /// <summary>
    /// 是否使用新模型
    /// </summary>
    bool IsNewWeapModel(PersonType pt) {
        // Chooses which animation scheme PlayAnimationModel applies to this weapon.
        return SingletonClass<GameManager>.Instance.IsNewWeapModel(person[(int)pt].dataType);
    }

    /// <summary>
    /// 执行换子弹动作
    /// </summary>
    private bool IsReloading()
    {
        // True while the current weapon's last reported clip is one of the five reload clips. The
        // shotgun never counts as reloading here, so its aim and shots are not blocked.
        return personType != PersonType.None && personType != PersonType.Shotgun && showPersonDic.ContainsKey(personType) &&
         (showPersonDic[personType] == PlayerAnimationType.Change001 || showPersonDic[personType] == PlayerAnimationType.Change002 || showPersonDic[personType] == PlayerAnimationType.Change003
          || showPersonDic[personType] == PlayerAnimationType.Change01_001 || showPersonDic[personType] == PlayerAnimationType.Change01_002);
    }

    /// <summary>
    /// Turns a generic clip name into the clip to play. Newer models have "start", "end" and "fire"
    /// mapped to their own clips; older models play the given name as it is.
    /// </summary>
    void PlayAnimationModel(PersonType pt, string animName)
    {
        if (pt == PersonType.None)
        {
            return;
        }
        string an = animName;
        if (IsNewWeapModel(pt))
        {//新动作
            // A "start" with a previous clip on record resumes a reload in progress, turns End
            // into Change001, or picks Change001 for an empty wallet and Start01 otherwise. It
            // then calls itself once with that name.
            if (animName == FireAnimationType.start.ToString())
            {//开始动作  
                if (showPersonDic.ContainsKey(pt))
                {
                    if (showPersonDic[pt] == PlayerAnimationType.Change001 || showPersonDic[pt] == PlayerAnimationType.Change002 || showPersonDic[pt] == PlayerAnimationType.Change003
                        || showPersonDic[pt] == PlayerAnimationType.Change01_001 || showPersonDic[pt] == PlayerAnimationType.Change01_002)
                    {
                        an = showPersonDic[pt].ToString();
                    }
                    else if (showPersonDic[pt] == PlayerAnimationType.End)
                    {
                        an = PlayerAnimationType.Change001.ToString();
                    }
                    else
                    {
                        int bulletNum = SingletonClass<GameManager>.Instance.GetWeapWalletBulletNum(person[(int)pt].dataType);
                        if (bulletNum == 0)
                        {
                            an = PlayerAnimationType.Change001.ToString();
                        }
                        else
                        {
                            an = PlayerAnimationType.Start01.ToString();
                        }
                    }
                    PlayAnimationModel(pt, an);
                    return;
                }
                else
                {
                    // With no clip on record for this weapon yet, the plain Start clip plays.
                    an = PlayerAnimationType.Start.ToString();
                }
            }
            else if (animName == FireAnimationType.end.ToString())
            {//结束动作
                an = PlayerAnimationType.End.ToString();
            }
            else if (animName == FireAnimationType.fire.ToString())
            {//射击
                an = PlayerAnimationType.Fire.ToString();
            }
            else if (animName == PlayerAnimationType.Change001.ToString() || animName == PlayerAnimationType.Change01_001.ToString())
            {
                //特殊处理换子弹
                if (personType == PersonType.Shotgun)
                {
                    // For the shotgun, the number of shells that can be added is passed to ar as
                    // EquNum before the reload clip plays.
                    person[(int)pt].ar.SetInteger("EquNum", SingletonClass<GameManager>.Instance.GetCanAddBulletNum(person[(int)pt].dataType));
                }

            }else if (animName == PlayerAnimationType.Jump.ToString())
            {
                // Jumping with an empty wallet during a reload clip finishes the reload at once
                // through EquWName with Change003.
                if (SingletonClass<GameManager>.Instance.GetWeapWalletBulletNum(person[(int)pt].dataType) == 0)
                {
                    if (IsPlayChangeWeapAnimation(showPersonDic[pt].ToString()))
                    {
                        EquWName(PlayerAnimationType.Change003.ToString());
                    }
                }
            }
        }
        else
        {//老动作
            if (animName == FireAnimationType.start.ToString())
            {//若没有弹夹了
                // Older models have no reload clip here, so an empty wallet is refilled at once
                // when the weapon is brought up.
                int bulletNum = SingletonClass<GameManager>.Instance.GetWeapWalletBulletNum(person[(int)pt].dataType);
                if (bulletNum == 0)
                {
                    SingletonClass<GameManager>.Instance.ToEquWeapWalletBullet(person[(int)pt].dataType);
                }
            }
        }
        // An empty name plays nothing.
        if (!string.IsNullOrEmpty(an))
        {
            person[(int)pt].ar.Play(an);
        }

    }

    /// <summary>
    /// Same five reload clips as IsReloading, matched by name.
    /// </summary>
    bool IsPlayChangeWeapAnimation(string an)
    {
        return an == PlayerAnimationType.Change001.ToString() || an == PlayerAnimationType.Change002.ToString() 
            || an == PlayerAnimationType.Change003.ToString()
            || an == PlayerAnimationType.Change01_001.ToString() || an == PlayerAnimationType.Change01_002.ToString()
;
    }
    /// <summary>
    /// 是否符合机枪武器的条件
    /// </summary>
    /// <returns></returns>
    bool IsmachTime()
    {
        // True while GameManager holds enough machine-gun ammo; this decides whether the machine
        // gun takes over.
        return SingletonClass<GameManager>.Instance.IsEnoughWeap(DataType.MachineGun);
    }
    /// <summary>
    /// 查询当前要使用的枪械类型 带人物自身动画
    /// </summary>
    IEnumerator CheckPersonType(DataType dt = DataType.None)
    {
        // Test mode shows the personType set in the scene and hides the rest.
        if (isTestInputGun)
        {
            int index = (int)personType;
            for (int i = 0; i < person.Length; i++)
            {
                if (index != i)
                {
                    person[i].obj.SetActive(false);
                }
                else
                {
                    person[i].obj.SetActive(true);

                }
            }
        }
        else
        {
            bool isMach = SingletonClass<GameManager>.Instance.IsEnoughWeap(DataType.MachineGun);
            // Already holding the machine gun while it is still available means nothing changes,
            // and no OnChangePerson event is sent.
            if (personType == PersonType.MachineGun && isMach)
            {//已经再用机枪了
                yield break;
            }

            //首次拥有嘉特林
            if (isJiaTeLinFirst && !SingletonClass<PlayerData>.Instance.HasKey(DataType.FirstGetJiaTeLin.ToString()))
            {
                SingletonClass<PlayerData>.Instance.SetData(DataType.FirstGetJiaTeLin, 1);
            }

            if (personType != PersonType.None)
            {
                // When the held weapon has run out and no weapon is left, its end clip plays and
                // the switch waits weapMissTime before hiding it.
                if (!SingletonClass<GameManager>.Instance.IsEnoughWeap(person[(int)personType].dataType))//显示时间到了，
                {
                    //隐藏开火
                    if (!SingletonClass<GameManager>.Instance.HasWeap())
                    {//已经没有枪械了
                        PlayAnimationModel(personType, FireAnimationType.end.ToString());
                        yield return new WaitForSeconds(person[(int)personType].weapMissTime);
                    }
                }
            }

            // Remembers the weapon in hand before the machine gun takes over, so OnFireTimeEnd can
            // return to it.
            if (isMach)
            {
                lastUserPersonBeforeMach = personType;
            }
            // Cleared before the loop. SetPersonState sets it again, so if nothing matches,
            // personType stays None.
            personType = PersonType.None;
            bool isSele = false;
            // With dt None and no machine gun, the lowest index with enough ammo wins: if persons
            // 2 and 4 both qualify, person 2 is shown and 4 is hidden.
            for (int i = 0; i < person.Length; i++)
            {
                if (dt == DataType.None)
                {
                    if (!isSele)
                    {
                        if (SingletonClass<GameManager>.Instance.IsEnoughWeap(person[i].dataType))
                        {
                            if (isMach)
                            {//有机枪，只能使用机枪
                                if (person[i].dataType == DataType.MachineGun)
                                {
                                    isSele = true;
                                    SetPersonState(i, true);
                                }
                                else
                                {
                                    SetPersonState(i, false);
                                }
                            }
                            else
                            {//没有机枪
                                isSele = true;
                                SetPersonState(i, true);
                            }
                        }
                        else
                        {
                            SetPersonState(i, false);
                        }
                    }
                    else
                    {
                        SetPersonState(i, false);
                    }
                }
                else
                {
                    if (dt == person[i].dataType)
                    {
                        SetPersonState(i, true);
                    }
                    else
                    {
                        SetPersonState(i, false);
                    }
                }

            }
        }

        // Sent after both the test branch and the normal branch, so listeners update even when no
        // weapon is left.
        SingletonClass<EventMgr>.Instance.SendEvent(new GameEvent() { eventName = "OnChangePerson" });
        if (personType == PersonType.None)
        {
            SingletonClass<GameManager>.Instance.curPersonDataType = DataType.None;
        }
        yield return null;
    }


    /// <summary>
    /// Shows or hides one person. Showing makes it the held weapon, updates curPersonDataType and
    /// plays its start clip. The aim marks are cleared on every call, so a weapon change leaves no
    /// stale marks.
    /// </summary>
    void SetPersonState(int i, bool state)
    {
        ClearAllAimIcon();
        if (state)
        {
            person[i].obj.SetActive(true);
            if (person[i].fireEffect != null)
                person[i].fireEffect.gameObject.SetActive(false);
            personType = (PersonType)i;

            PlayAnimationModel(personType, FireAnimationType.start.ToString());
            if (personType == PersonType.MachineGun)
            {
                // The machine gun gets its own "showtime" one-shot whenever it is brought up.
                Singleton<SoundManager>.Instance.PlayOneShoot("showtime");
            }
            SingletonClass<GameManager>.Instance.curPersonDataType = person[i].dataType;
        }
        else
        {
            person[i].obj.SetActive(false);
            if (person[i].fireEffect != null)
                person[i].fireEffect.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Records the move direction for Moving and tilts followObj around z toward ±offsetRotate,
    /// with left being positive. This method only rotates; the sideways travel happens in Moving.
    /// </summary>
    void MovingSide(MovingType mt)
    {
        mMT = mt;
        float z = followObj.eulerAngles.z;
        float angle = 0;
        switch (mt)
        {
            case MovingType.Ilde:
                break;
            case MovingType.Left:
               
                angle = CSVDataInfo.GetGloData().offsetRotate;
                break;
            case MovingType.Right:
                angle = -CSVDataInfo.GetGloData().offsetRotate;
                break;
            default:
                break;
        }

        // While a hit blocks input, the tilt eases back to 0 whatever the direction.
        if (IsCanInputMove() == false)
        {
            angle = 0f;
        }

        if (z != angle)
        {
            // Each call covers smoothDeltaTime × rotateSpeed of the remaining angle. With
            // rotateSpeed 5 at 0.02 s per frame, the tilt closes 10% of the gap per frame.
            float newAngle = Mathf.LerpAngle(z, angle, Time.smoothDeltaTime * CSVDataInfo.GetGloData().rotateSpeed);
            followObj.eulerAngles = new Vector3(0, 0, newAngle);
        }
    }


    CharacterController cc;
    /// <summary>
    /// Runs each frame while the game is running: forward travel, sideways travel, timed spawning,
    /// ambient sounds, score, and then aiming. When the game is not running, it stops the step
    /// sound and returns.
    /// </summary>
    void Moving()
    {
        if (SingletonClass<GameManager>.Instance.gameState != GameState.Start)
        {
            Singleton<SoundManager>.Instance.StopStep();
            return;
        }

        // Forward travel pauses while an occlusion flag is set, so the player only slides sideways
        // inside an occlusion area.
        if (!isMovingLeft_occ && !isMovingRight_occ)
        {
            //前进
            cc.Move(Vector3.forward * Time.smoothDeltaTime * SingletonClass<GameManager>.Instance.curMap.move_forwardSpeed *testSpeedP);
        }

        // When not grounded and above groundH, the player sinks at 1 unit per second.
        if (cc.isGrounded == false)
        {
            if (transform.position.y > groundH)
            {
                cc.Move(Vector3.down * Time.smoothDeltaTime * 1f);
            }
        }

        //当前的转向的
        if (isMovingLeft_occ)
        {
            MovingLeft();
        }
        else if (isMovingRight_occ)
        {
            MovingRight();
        }
        else
        {
            if (IsCanInputMove())
            {
                if (mMT == MovingType.Left)
                {
                    MovingLeft();
                }
                if (mMT == MovingType.Right)
                {
                    MovingRight();
                }
            }
            else
            {
                if (isMovingLeft_byHit)
                {
                    MovingLeft(0.6f);
                }else if (isMovingRight_byHit)
                {
                    MovingRight(0.6f);
                }
            }
        }
        // Random enemies and boxes only appear on streamed terrain.
        if (IsStaticLVL == false)
        {
            
            //生成敌人
            if (isProduceEnemy)
            {
                enemyTimeNow += Time.deltaTime;
                // The interval is read from nextMapEnemy each frame, so a new map section changes
                // the pace of waves.
                if (enemyTimeNow >= SingletonClass<GameManager>.Instance.nextMapEnemy.produceTimeOfInteral)
                {
                    enemyTimeNow = 0;
                    StartCoroutine(ProduceEnemy());

                }
            }
            if (isProduceBox)
            {
                // A box drops once the player has gone box_now_dis past the last mark. InitBox
                // runs first and sets a new mark and distance.
                if (transform.position.z - box_offset_Z >= box_now_dis)
                {
                    InitBox();
                    ProduceBox();
                }
                // Here the box drops before InitBoxJiatelin, so jiaTeLinTimes has already been
                // counted when the next distance is chosen.
                if (transform.position.z - box_jiatelin_offset_Z >= box_jiatelin_now_dis)
                {
                    ProduceBoxJiatelin();
                    InitBoxJiatelin();
                }
            }
        }
        soundPlayTime += Time.deltaTime;
        if (soundPlayTime > 15)
        {
            soundPlayTime = 0;
            // Random.Range(0, 2) returns 0 or 1, so each timed sound plays half the time.
            if (UnityEngine.Random.Range(0, 2) == 0)
            {
                Singleton<SoundManager>.Instance.PlayOneShoot("L_huanjing");

            }
        }

        soundPlayZTime += Time.deltaTime;
        if (soundPlayZTime > 2)
        {
            soundPlayZTime = 0;
            if (UnityEngine.Random.Range(0, 2) == 0)
            {
                Singleton<SoundManager>.Instance.PlayZ();
            }
        }
        soundPlayBreathTime += Time.deltaTime;
        if (soundPlayBreathTime > 5)
        {
           
            soundPlayBreathTime = 0;
            // The breathing sound is told whether a weapon is in hand.
            Singleton<SoundManager>.Instance.PlayBreath(personType == PersonType.None ? false : true);
        }

        // The score is the distance travelled along z, which CheckLVLComplete compares with
        // houseDis.
        SingletonClass<GameManager>.Instance.Score = transform.position.z;
        SingletonClass<GameManager>.Instance.playerPos = modelTran.position;
        Singleton<SoundManager>.Instance.PlayStep();


        ToCheckAim();

    }


    /// <summary>
    /// p scales the side speed; ByHit pushes use 0.6.
    /// </summary>
    void MovingLeft(float p = 1)
    {
        cc.Move(Vector3.left * Time.smoothDeltaTime * SingletonClass<GameManager>.Instance.curMap.move_sideSpeed * p);
    }
    void MovingRight(float p = 1)
    {
        cc.Move(Vector3.right * Time.smoothDeltaTime * SingletonClass<GameManager>.Instance.curMap.move_sideSpeed * p);
    }

    /// <summary>
    /// 初始化当前宝箱随机距离
    /// </summary>
    void InitBox()
    {
        // Chooses the next box distance. If min ≥ max, the max is used every time; on the first
        // call the distance is 80 to 99; otherwise it is drawn between the global min and max.
        if (CSVDataInfo.GetGloData().box_min_dis >= CSVDataInfo.GetGloData().box_max_dis)
        {
            box_now_dis = CSVDataInfo.GetGloData().box_max_dis;
        }else if (boxTimes == 0)
        {
            box_now_dis = UnityEngine.Random.Range(80, 100);
 
        }else
        {
            box_now_dis = UnityEngine.Random.Range(CSVDataInfo.GetGloData().box_min_dis, CSVDataInfo.GetGloData().box_max_dis);
        }

        box_offset_Z = transform.position.z;
        boxTimes++;
    }
    /// <summary>
    /// 初始化当前嘉特林随机距离
    /// </summary>
    void InitBoxJiatelin()
    {
        // The first call, with FirstGetJiaTeLin not yet stored, uses jiaTeLinFirstDis. The next
        // call makes the two gaps add up to twice the max: with a max of 400 the gaps are 300 then
        // 500. After that, each gap is the max.
        if (jiaTeLinTimes == 0 && SingletonClass<PlayerData>.Instance.HasKey(DataType.FirstGetJiaTeLin.ToString()) == false)
        {
            box_jiatelin_now_dis = jiaTeLinFirstDis;
            isJiaTeLinFirst = true;
        }
        else if (isJiaTeLinFirst)
        {
            box_jiatelin_now_dis = CSVDataInfo.GetGloData().box_jiatelin_max_dis * 2 - jiaTeLinFirstDis;
            isJiaTeLinFirst = false;
        }
        else
        {
            box_jiatelin_now_dis =  CSVDataInfo.GetGloData().box_jiatelin_max_dis;
        }
        box_jiatelin_offset_Z = transform.position.z;
    }

    /// <summary>
    /// 起始差距
    /// </summary>
    float jiaTeLinFirstDis = 300;


    void SetPlayerPos(Vector3 pos) {
        transform.position = pos;
    }


    /// <summary>
    /// Height above which Moving lowers the player while not grounded.
    /// </summary>
    float groundH;
    LayerMask defaultlayerMask;
    /// <summary>
    /// 点击屏幕射击
    /// </summary>
    /// <returns>是否可以射击</returns>
    bool OnTapToShoot(Vector3 pos) {
        if (isCanShoot == false)
        {
            return false;
        }
        if (Time.time - lastTime < curWeapLvl.fireOfInteral)
        {
            return false;
        }
        if (!isTestInputGun && !SingletonClass<GameManager>.Instance.IsEnoughBulletInWallet(person[(int)personType].dataType))
        {
            return false;
        }
        if (IsReloading())
        {
            return false;
        }
        if (IsOnUI(pos))
        {
            return false;
        }
        bool result = IsInShootRange(pos);
        if (result == false)
        {
            return false;
        }

        if (result)
        {
            // The time is recorded before ToShoot, so the interval counts from this shot.
            lastTime = Time.time;
            ToShoot();
        }
        return result;
    }

    bool IsOnUI(Vector3 pos) {
        if (SingletonClass<GameManager>.Instance.IsPointerOverGameObject(pos))
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// 是否射击屏幕
    /// </summary>
    bool IsInShootRange(Vector3 pos)
    {
        if (operateType == PlayerOperateType.Touch)
        {
            if (pos.x > screen_w * moveArea_P && pos.x < screen_w * (1 - moveArea_P))
            {
                return true;
            }
        }
        else if (operateType == PlayerOperateType.Acc)
        {
            return true;
        }
        else if (operateType == PlayerOperateType.EasyTouch)
        {
            if (pos.x > screen_w * 0.5f)
            {
                return true;
            }
        }
       
        return false;
    }
    /// <summary>
    /// 检查瞄准
    /// </summary>
    void ToCheckAim() {
        if (IsReloading())
            return;

        if (personType == PersonType.None)
        {
            return;
        }
        List<EnemyBase> enL = new List<EnemyBase>();

        if (personType == PersonType.Shotgun)
        {
            List<EnemyBase> enTemL = SingletonClass<GameManager>.Instance.GetAllLiveEnemy();

            int enN = enTemL.Count;
            // The y values are dropped, so height does not affect range. An enemy 3 to the right
            // and 4 ahead is 5 away at about 36.9° from forward and is marked when shootDis ≥ 5
            // and shootAngle > 36.9.
            Vector3 sPos = new Vector3(person[(int)personType].shootPoint.position.x, 0, person[(int)personType].shootPoint.position.z);
            for (int i = 0; i < enN; i++)
            {
                Vector3 ePos = new Vector3(enTemL[i].hurtPoint.position.x, 0, enTemL[i].hurtPoint.position.z);
                Vector3 dir = Vector3.Normalize(ePos - sPos);
                float dis = Vector3.Distance(ePos, sPos);
                if (dis > curWeapLvl.shootDis)
                {//超出距离要求
                    continue;
                }
                float angle = Vector3.Angle(dir, Vector3.forward);

                if (angle < curWeapLvl.shootAngle)
                {
                    enL.Add(enTemL[i]);
                }
            }
        }
        else
        {
            Person per = person[(int)personType];
            // Other weapons cast straight along world forward from 1 unit above each shoot point,
            // stopping at shootDis and hitting only the enemy layer.
            Ray ray = new Ray(per.shootPoint.position + Vector3.up, Vector3.forward);
            RaycastHit hitInfo;
            if (Physics.Raycast(ray, out hitInfo, curWeapLvl.shootDis, defaultlayerMask))
            {
                if (hitInfo.transform.gameObject.name.Contains(ObjName.Enemy.ToString()))
                {
                    enL.Add(hitInfo.transform.GetComponent<EnemyBase>());
                }
            }

            for (int i = 0; i < per.shootPointsOther.Count; i++)
            {
                ray = new Ray(per.shootPointsOther[i].position + Vector3.up, Vector3.forward);
                if (Physics.Raycast(ray, out hitInfo, curWeapLvl.shootDis, defaultlayerMask))
                {
                    if (hitInfo.transform.gameObject.name.Contains(ObjName.Enemy.ToString()))
                    {
                        enL.Add(hitInfo.transform.GetComponent<EnemyBase>());
                    }
                }
            }

        }

        

        int enLN= enL.Count;

        // Drops entries for destroyed enemies, and hides and drops those no longer targeted. The
        // index steps back after each removal so no entry is skipped.
        for (int i = 0; i < enListAimed.Count; i++)
        {
            if (enListAimed[i] == null)
            {
                enListAimed.RemoveAt(i);
                i--;
            }
            else
            {
                if (!enL.Contains(enListAimed[i]))
                {
                    enListAimed[i].HideAimIcon();
                    enListAimed.RemoveAt(i);
                    i--;
                }
            }
        }
        // New targets are added once, and ShowAimIcon is called on every target each frame.
        for (int i = 0; i < enLN; i++)
        {
            if (!enListAimed.Contains(enL[i]))
            {
                enListAimed.Add(enL[i]);
            }
            enL[i].ShowAimIcon();
        }

        

    }
    /// <summary>
    /// 查询是否能够伤害到敌人
    /// </summary>
    /// <returns></returns>
    public bool IsCanHurtEnemy()
    {
        if (personType == PersonType.None)
        {
            return false;
        }
        if (personType == PersonType.Shotgun)
        {
            List<EnemyBase> enTemL = SingletonClass<GameManager>.Instance.GetAllLiveEnemy();

            int enN = enTemL.Count;
            Vector3 sPos = new Vector3(person[(int)personType].shootPoint.position.x, 0, person[(int)personType].shootPoint.position.z);
            for (int i = 0; i < enN; i++)
            {
                Vector3 ePos = new Vector3(enTemL[i].hurtPoint.position.x, 0, enTemL[i].hurtPoint.position.z);
                Vector3 dir = Vector3.Normalize(ePos - sPos);
                float dis = Vector3.Distance(ePos, sPos);
                if (dis > curWeapLvl.shootDis)
                {//超出距离要求
                    continue;
                }
                float angle = Vector3.Angle(dir, Vector3.forward);

                if (angle < curWeapLvl.shootAngle)
                {
                    return true;
                }
            }
        }
        else
        {
            Person per = person[(int)personType];
            Ray ray = new Ray(per.shootPoint.position + Vector3.up, Vector3.forward);
            RaycastHit hitInfo;
            if (Physics.Raycast(ray, out hitInfo, curWeapLvl.shootDis, defaultlayerMask))
            {
                if (hitInfo.transform.gameObject.name.Contains(ObjName.Enemy.ToString()))
                {
                    return true;
                }
            }
            for (int i = 0; i < per.shootPointsOther.Count; i++)
            {
                ray = new Ray(per.shootPointsOther[i].position + Vector3.up, Vector3.forward);
                if (Physics.Raycast(ray, out hitInfo, curWeapLvl.shootDis, defaultlayerMask))
                {
                    if (hitInfo.transform.gameObject.name.Contains(ObjName.Enemy.ToString()))
                    {
                        return true;
                    }
                }
            }

        }
        return false;
    }
    /// <summary>
    /// 隐藏以前的瞄准图标
    /// </summary>
    void ClearAllAimIcon() {
        for (int i = 0; i < enListAimed.Count; i++)
        {
            if (enListAimed[i] == null)
            { continue; }
            enListAimed[i].HideAimIcon();
        }
        enListAimed.Clear();
    }

    /// <summary>
    /// 列表 正在针对的敌人
    /// </summary>
    List<EnemyBase> enListAimed = new List<EnemyBase>();

    /// <summary>
    /// Fires once: deals damage, plays the camera and weapon clips, shows the muzzle and shell
    /// effects, and takes one round from the wallet. If the weapon is no longer usable, a new one
    /// is chosen.
    /// </summary>
    void ToShoot() {
        if (personType == PersonType.None)
        {
            return;
        }
        if (personType == PersonType.Shotgun)
        {
            ShotgunShoot();
        }
        else
        {
            RayShoot();
        }

        camAR.Play(CamAnim.Fire.ToString());


        PlayAnimationModel(personType, FireAnimationType.fire.ToString());
        // The automatic weapons reuse their fireEffect object. The others spawn a copy placed with
        // the same parent and local transform, destroyed after 0.7 s.
        if (personType == PersonType.MachineGun || personType == PersonType.M16 || personType == PersonType.AK47)
        {
            person[(int)personType].fireEffect.gameObject.SetActive(true);
            // Started and stopped by name, because StopCoroutine with a string only stops
            // coroutines started with that string. Restarting it keeps the muzzle lit for 0.3 s
            // after the last shot.
            StopCoroutine("SetFireEffectState");
            StartCoroutine("SetFireEffectState");
            SingletonClass<GameManager>.Instance.LoadObj("Prefabs/Effect/", ObjName.ZiDan_Effect.ToString(), person[(int)personType].bulletPoint.position);
            Singleton<SoundManager>.Instance.PlayLoopWeap(curWeap.sound);
        }
        else
        {
            StopCoroutine("SetFireEffectState");
            StartCoroutine("SetFireEffectState");
            GameObject obj = SingletonClass<GameManager>.Instance.LoadObj("Prefabs/Effect/", person[(int)personType].fireEffectObjName.ToString());
            obj.transform.SetParent(person[(int)personType].fireEffect.parent);
            obj.transform.localPosition = person[(int)personType].fireEffect.localPosition;
            obj.transform.localEulerAngles = person[(int)personType].fireEffect.localEulerAngles;
            obj.transform.localScale = person[(int)personType].fireEffect.localScale;
            Destroy(obj, 0.7f);
            SingletonClass<GameManager>.Instance.LoadObj("Prefabs/Effect/", ObjName.ZiDan_Effect_shouqiang.ToString(), person[(int)personType].bulletPoint.position);
            Singleton<SoundManager>.Instance.PlayLoopWeap(curWeap.sound);
        }
        SingletonClass<GameManager>.Instance.ChangeWeapWalletBulletNum(person[(int)personType].dataType, -1);
        // Once the held weapon runs out, CheckPersonType picks the next weapon or None.
        if (!SingletonClass<GameManager>.Instance.IsEnoughWeap(person[(int)personType].dataType))
        {
            StartCoroutine(CheckPersonType());
        }
    }

    /// <summary>
    /// 射线射击
    /// </summary>
    void RayShoot() {
        ShootInfo info = RayFormObj(person[(int)personType].shootPoint);
        int otherNum = person[(int)personType].shootPointsOther.Count;
        for (int i = 0; i < otherNum; i++)
        {
            ShootInfo otherInfo = RayFormObj(person[(int)personType].shootPointsOther[i]);
            if (!info.isRay)
            {
                info.isRay = otherInfo.isRay;
            }
            info.num += otherInfo.num;
        }
        // A machine-gun miss spawns a miss effect at a random x within ±shoot_null_dis_x around
        // the player, removed after 5 s.
        if (info.isRay == false && personType == PersonType.MachineGun)
        {
            float fh = CSVDataInfo.GetGloData().shoot_null_dis_x;
            GameObject nObj = SingletonClass<GameManager>.Instance.LoadObj("Prefabs/Effect/", ObjName.Eff_shoot_null.ToString(), modelTran.position + new Vector3(UnityEngine.Random.Range(-fh, fh), CSVDataInfo.GetGloData().shoot_null_dis_y, CSVDataInfo.GetGloData().shoot_null_dis_z));
            if (nObj != null)
            {
                Destroy(nObj, 5);
            }
        }
        if (info.num != 0)
        {
            SingletonClass<GameManager>.Instance.ChangeTaskState(RequrementType.req_3, info.num, false);
            SingletonClass<GameManager>.Instance.KillEnemyForWeap(curWeap, info.num);
        }

        //被射击到障碍物上的提示
        if (info.isRay == false)
        {
            ShowEmptyShootEffect();
        }

    }

    /// <summary>
    /// 显示空弹效果提示
    /// </summary>
    private void ShowEmptyShootEffect()
    {
    }

    /// <summary>
    /// Casts one ray and damages the enemy it hits. isRay turns true on any enemy hit, and num
    /// counts one when ByShooted returns true. A null shoot point returns no hit.
    /// </summary>
    ShootInfo RayFormObj(Transform shootPoint) {
        ShootInfo info = new ShootInfo();
        if (shootPoint == null)
        {
            info.isRay = false;
            return info;
        }
        Ray ray = new Ray(shootPoint.position + Vector3.up, Vector3.forward);
        RaycastHit hitInfo;
        if (Physics.Raycast(ray, out hitInfo, curWeapLvl.shootDis, defaultlayerMask))
        {
            // The hit object's name must contain the Enemy name and it must carry EnemyBase;
            // otherwise the ray counts as a miss.
            if (hitInfo.transform.gameObject.name.Contains(ObjName.Enemy.ToString()))
            {
                hitInfo.transform.gameObject.GetComponent<EnemyBase>();
                EnemyBase en = hitInfo.transform.gameObject.GetComponent<EnemyBase>();
                if (en != null)
                {
                    if (en.ByShooted(GetBoolObj(), curWeapLvl.atk))
                    {
                        info.num++;
                    }
                    info.isRay = true;
                }
            }
        }
        return info;
    }
    /// <summary>
    /// Result of one or more rays: isRay is whether any enemy was hit and num counts ByShooted
    /// returning true. A new one starts at false and 0.
    /// </summary>
    public class ShootInfo {
        public bool isRay;
        public int num;
    }
    /// <summary>
    /// 获得随机血爆炸
    /// </summary>
    ObjName GetBoolObj() {
        ObjName obj = ObjName.Blood_Myst_Cone;
        int num = person[(int)personType].effects_FireBoold.Count;
        if (num != 0)
        {
            int i = UnityEngine.Random.Range(0, num);
            obj = person[(int)personType].effects_FireBoold[i];
        }
        return obj;
    }
    /// <summary>
    /// Hides the muzzle effect 0.3 s after a shot. If the weapon changed meanwhile, it hides the
    /// effect of the weapon held at that time.
    /// </summary>
    IEnumerator SetFireEffectState() {
        yield return new WaitForSeconds(0.3f);
        if (personType == PersonType.None)
        {
            yield break;
        }
        person[(int)personType].fireEffect.gameObject.SetActive(false);
    }
    /// <summary>
    /// 射击
    /// </summary>
    void ShotgunShoot() {
        // Hits every living enemy inside the range and cone. num counts kills and hitN counts all
        // hits.
        int num = 0;
        List<EnemyBase> enTemL = SingletonClass<GameManager>.Instance.GetAllLiveEnemy();

        int enN = enTemL.Count;
        int hitN = 0;
        // Only x and z are used, so an enemy's height does not affect range or angle.
        Vector3 sPos = new Vector3(person[(int)personType].shootPoint.position.x, 0, person[(int)personType].shootPoint.position.z);
        for (int i = 0; i < enN; i++)
        {
            Vector3 ePos = new Vector3(enTemL[i].hurtPoint.position.x, 0, enTemL[i].hurtPoint.position.z);
            Vector3 dir = Vector3.Normalize(ePos - sPos);
            float dis = Vector3.Distance(ePos, sPos);
            if (dis > curWeapLvl.shootDis)
            {//超出距离要求
                continue;
            }
            float angle = Vector3.Angle(dir, Vector3.forward);

            if (angle < curWeapLvl.shootAngle)
            {
                if (enTemL[i].ByShooted(GetBoolObj(), curWeapLvl.atk))
                {
                    num++;
                }
                hitN++;
            }
        }
        if (num != 0)
        {
            SingletonClass<GameManager>.Instance.ChangeTaskState(RequrementType.req_3, num, false);
            SingletonClass<GameManager>.Instance.KillEnemyForWeap(curWeap, num);
        }

        if (hitN == 0)
        {
            ShowEmptyShootEffect();
        }
    }
    /// <summary>
    /// Spawns one wave from the map enemy data captured at the start, one enemy every 0.1 s. The
    /// count runs from min to max inclusive because the int Random.Range excludes its upper bound.
    /// </summary>
    IEnumerator ProduceEnemy() {
        MapEnemy map = SingletonClass<GameManager>.Instance.nextMapEnemy;
        int num = UnityEngine.Random.Range(map.minEnemyNum, map.maxEnemyNum + 1);
        bool isDog = false;
        for (int i = 0; i < num; i++)
        {
            //生成敌人
            Vector3 dir = RotateRound(modelTran.forward, modelTran.up, UnityEngine.Random.Range(-map.produceEnemyAngle, map.produceEnemyAngle));
            string ID = map.GetEnemyName();
            // Any enemy with ID "5" in the wave makes the "Dog" one-shot play once after the wave
            // ends.
            if (!isDog && ID == "5")
            {
                isDog = true;
            }
            EnemyInfo ei = CSVDataInfo.GetEnemyInfo(ID);
            GameObject obj = SingletonClass<GameManager>.Instance.LoadObj("Prefabs/Enemy/", ei.name);
            Vector3 pos = modelTran.position + dir * UnityEngine.Random.Range(map.minEnemyDis, map.maxEnemyDis);
            pos.y = 0;
            obj.transform.position = pos;

            EnemyBase en = obj.GetComponent<EnemyBase>();
            if (SingletonClass<GameManager>.Instance.gameModel == GameModel.Infinite)
            {
                // Enemies head for the held weapon's checkPoint, or checkPointDefault when none is
                // held.
                en.InitSelf(SingletonClass<GameManager>.Instance.nextMapGroup.hpTimes, ei, map.moveSpeed, personType == PersonType.None ? checkPointDefault : person[(int)personType].checkPoint);
            }else
            {
                en.InitSelf_LVL(SingletonClass<GameManager>.Instance.c_nextMapGroup.hpTimes, ei, map.moveSpeed, personType == PersonType.None ? checkPointDefault : person[(int)personType].checkPoint);

            }
            SingletonClass<GameManager>.Instance.AddEnemy(en);
            yield return new WaitForSeconds(0.1f);
        }
        if (isDog)
        {
            Singleton<SoundManager>.Instance.PlayOneShoot("Dog");
        }
    }

    /// <summary>
    /// Spawns one enemy placed by a static map. Speed comes from the level's speedEm1 to speedEm5
    /// by enemy id, or stays 1 for other ids. isStatic and isRun_H are set before InitSelf_LVL, and
    /// the path is set after it.
    /// </summary>
    public void ProduceEnemyMap(EnemyInfo ei, Vector3 pos, MapObject mo)
    {
        GameObject obj = SingletonClass<GameManager>.Instance.LoadObj("Prefabs/Enemy/", ei.name);
        obj.transform.position = pos;
       
        EnemyBase en = obj.GetComponent<EnemyBase>();
        float eSpeed = 1;
        switch (ei.id)
        {
            case 1:
                eSpeed = SingletonClass<GameManager>.Instance.cur_Lvl.speedEm1;
                break;
            case 2:
                eSpeed = SingletonClass<GameManager>.Instance.cur_Lvl.speedEm2;
                break;
            case 3:
                eSpeed = SingletonClass<GameManager>.Instance.cur_Lvl.speedEm3;
                break;
            case 4:
                eSpeed = SingletonClass<GameManager>.Instance.cur_Lvl.speedEm4;
                break;
            case 5:
                eSpeed = SingletonClass<GameManager>.Instance.cur_Lvl.speedEm5;
                break;
            default:
                break;
        }

        en.isStatic = mo.isStatic;
        en.isRun_H = mo.isRun_H;
        en.InitSelf_LVL(SingletonClass<GameManager>.Instance.cur_Lvl.hpTimes, ei, eSpeed, personType == PersonType.None ? checkPointDefault : person[(int)personType].checkPoint);
        en.SetPath(mo.GetPath());

        SingletonClass<GameManager>.Instance.AddEnemy(en);

    }
    int TopBox_V()
    {
        return 0;
    }
    /// <summary>
    /// 补给 嘉特林 
    /// </summary>
    /// <param name="pos"></param>
    public void Supply_BoxJiatelin(Vector3 pos)
    {
        ShowBox(DataType.MachineGun, CSVDataInfo.GetWeapInfo((int)DataType.MachineGun).box_low_num, ObjName.Box1, pos);
    }

    /// <summary>
    /// Drops a box with a weighted random low-tier weapon at the given position. If no weapon is
    /// returned, no box appears.
    /// </summary>
    public void Supply_Box(Vector3 pos) {
        //低级
        WeapInfo wi = GetLowWeapInfo();
        if (wi != null)
        {
            ShowBox((DataType)wi.id, wi.box_low_num, ObjName.Box, pos);
        }
    }

    /// <summary>
    /// Drops a machine-gun box at a random spot ahead and counts it for InitBoxJiatelin.
    /// </summary>
    void ProduceBoxJiatelin()
    {
        //特殊 嘉特林
        ShowBox(DataType.MachineGun, CSVDataInfo.GetWeapInfo((int)DataType.MachineGun).box_low_num, ObjName.Box1);
        jiaTeLinTimes++;
    }
    void ProduceBox() {
        ProduceLowBox();
    }




    /// <summary>
    /// 获得随机低级武器描述
    /// </summary>
    void GetRandLowBox()
    {
        WeapInfo wi = GetLowWeapInfo();
        if (wi != null)
        {
            SingletonClass<GameManager>.Instance.ChangeWeapNum((DataType)wi.id, wi.box_low_num);
        }
    }
    /// <summary>
    /// 随机低级武器宝箱概率
    /// </summary>
    /// <returns></returns>
    WeapInfo GetLowWeapInfo()
    {
        List<WeapInfo> l_wep = SingletonClass<GameManager>.Instance.GetLowBoxWeap();
        int wepN = l_wep.Count;
        int totalP = 0;
        for (int i = 0; i < wepN; i++)
        {
            totalP += l_wep[i].box_low_p;
        }

        int randP = UnityEngine.Random.Range(0, totalP);
        int sumP = 0;
        int selIndex = 0;
        for (int i = 0; i < wepN; i++)
        {
            sumP += l_wep[i].box_low_p;
            if (randP < sumP)
            {
                selIndex = i;
                break;
            }
        }
        if (selIndex < wepN)
        {
            return l_wep[selIndex];
        }
        return null;

    }
    void ProduceLowBox() {
        //低级
        WeapInfo wi = GetLowWeapInfo();
        if (wi != null)
        {
            ShowBox((DataType)wi.id, wi.box_low_num, ObjName.Box);
        }
    }
    /// <summary>
    /// Places the box near checkPointDefault: x within ±8, y at 1, and z pushed ahead by a random
    /// box_show distance.
    /// </summary>
    void ShowBox(DataType dt, int num, ObjName objN)
    {
        Vector3 pos = new Vector3(checkPointDefault.position.x, 1f, checkPointDefault.position.z) + new Vector3(UnityEngine.Random.Range(-8f, 8f), 0, UnityEngine.Random.Range(CSVDataInfo.GetGloData().box_show_minDis, CSVDataInfo.GetGloData().box_show_maxDis));
        ShowBox(dt, num, objN, pos);
    }
    /// <summary>
    /// 显示宝箱
    /// </summary>
    void ShowBox(DataType dt, int num, ObjName objN, Vector3 pos)
    {
        //测试子弹类型
        if (testBox_DataType != DataType.None)
        {
            dt = testBox_DataType;
            if (dt == DataType.MachineGun)
            {
                objN = ObjName.Box1;
            }
            num = 10;
        }


        GameObject obj = SingletonClass<GameManager>.Instance.LoadObj("Prefabs/Box/", objN.ToString(), pos);

        BoxBase boxBase = obj.GetComponent<BoxBase>();

        boxBase.InitData(dt, num, this.modelTran, skyBG);
    }

    /// <summary>
    /// 旋转弧度
    /// </summary>
    public static Vector3 RotateRound(Vector3 dir, Vector3 axis, float angle) {
        return Quaternion.AngleAxis(angle, axis) * dir;
    }


    /// <summary>
    /// False while the joystick is moving. While true, the input handlers keep centring the player
    /// on every frame.
    /// </summary>
    bool isMovingEndEasyTouch;

    /// <summary>
    /// Joystick steering. The normalized x must pass ±0.1, so a stick at (0.05, 0.9) normalizes to
    /// x ≈ 0.055 and stays centred. Outside a running game it only marks the stick as released.
    /// </summary>
    private void On_JoystickMove(MovingJoystick move)
    {
        if(SingletonClass<GameManager>.Instance.gameState != GameState.Start)
        {
            isMovingEndEasyTouch = true;
            return;
        }
        if (operateType == PlayerOperateType.EasyTouch)
        {
            isMovingEndEasyTouch = false;
            Vector3 joyValue = move.joystickValue.normalized;
            if (joyValue.x < -0.1f)
            {
                MovingSide(MovingType.Left);
            }
            else if (joyValue.x > 0.1f)
            {
                MovingSide(MovingType.Right);

            }
            else
            {
                MovingSide(MovingType.Ilde);
            }
        }
    }
    /// <summary>
    /// Centres the player when the stick is let go and marks it released for the per-frame
    /// handlers.
    /// </summary>
    private void On_JoystickMoveEnd(MovingJoystick move)
    {
        if (operateType == PlayerOperateType.EasyTouch)
        {
            MovingSide(MovingType.Ilde);
        }
        isMovingEndEasyTouch = true;
    }

    /// <summary>
    ///能否输入移动  
    /// </summary>
    /// <returns></returns>
    bool IsCanInputMove()
    {
        return isHitingObj == false;
    }

    /// <summary>
    /// Every handler registered here is unregistered in OnDisable, so a new event must be added to
    /// both lists.
    /// </summary>
    void OnEnable()
    {
        SingletonClass<EventMgr>.Instance.OnRegister("Start_InterPhone", OnStart_InterPhone);
        SingletonClass<EventMgr>.Instance.OnRegister("End_InterPhone", OnEnd_InterPhone);
        SingletonClass<EventMgr>.Instance.OnRegister("Close_InterPhone", OnClose_InterPhone);
        SingletonClass<EventMgr>.Instance.OnRegister("OnClickSelectWeapBtn", OnClickSelectWeapBtn);
        SingletonClass<EventMgr>.Instance.OnRegister("RelodWeap", OnRelodWeap);
        SingletonClass<EventMgr>.Instance.OnRegister("EquSanDan", OnEquSanDan);
        SingletonClass<EventMgr>.Instance.OnRegister("OnAnimationStart", OnAnimationStart);
        SingletonClass<EventMgr>.Instance.OnRegister("OnAnimationEnd", OnAnimationEnd);
        SingletonClass<EventMgr>.Instance.OnRegister("OnClickSwitchWeap", OnClickSwitchWeap);
        SingletonClass<EventMgr>.Instance.OnRegister("ChangeWeap", OnChangeWeap);
        SingletonClass<EventMgr>.Instance.OnRegister("ChangeWeapBulletNum", OnChangeWeapBulletNum);
        SingletonClass<EventMgr>.Instance.OnRegister("ToEquWeapWalletBullet", ToEquWeapWalletBullet);
        SingletonClass<EventMgr>.Instance.OnRegister("OnFireTimeEnd", OnFireTimeEnd);
        SingletonClass<EventMgr>.Instance.OnRegister("OnJumpObs", OnJumpObs);
        SingletonClass<EventMgr>.Instance.OnRegister("OnExitOcclusionAction", OnExitOcclusionAction);
        SingletonClass<EventMgr>.Instance.OnRegister("OnEnterOcclusionAction", OnEnterOcclusionAction);
        SingletonClass<EventMgr>.Instance.OnRegister("PlayerByAttack", OnPlayerByAttack);
        SingletonClass<EventMgr>.Instance.OnRegister("HitObs", OnHitObs);
        SingletonClass<EventMgr>.Instance.OnRegister("GetBox", OnGetBox);
        SingletonClass<EventMgr>.Instance.OnRegister("PlayerDied", OnDied);
        

        // The joystick events are static, so the handlers are removed in OnDisable to keep them
        // from running on a disabled player.
        EasyJoystick.On_JoystickMove += On_JoystickMove; ;
        EasyJoystick.On_JoystickMoveEnd += On_JoystickMoveEnd; ;

    }
    void OnDisable()
    {
        SingletonClass<EventMgr>.Instance.OnUnRegister("Start_InterPhone", OnStart_InterPhone);
        SingletonClass<EventMgr>.Instance.OnUnRegister("End_InterPhone", OnEnd_InterPhone);
        SingletonClass<EventMgr>.Instance.OnUnRegister("Close_InterPhone", OnClose_InterPhone);
        SingletonClass<EventMgr>.Instance.OnUnRegister("OnClickSelectWeapBtn", OnClickSelectWeapBtn);
        SingletonClass<EventMgr>.Instance.OnUnRegister("RelodWeap", OnRelodWeap);
        SingletonClass<EventMgr>.Instance.OnUnRegister("EquSanDan", OnEquSanDan);
        SingletonClass<EventMgr>.Instance.OnUnRegister("OnAnimationStart", OnAnimationStart);
        SingletonClass<EventMgr>.Instance.OnUnRegister("OnAnimationEnd", OnAnimationEnd);
        SingletonClass<EventMgr>.Instance.OnUnRegister("OnClickSwitchWeap", OnClickSwitchWeap);
        SingletonClass<EventMgr>.Instance.OnUnRegister("ChangeWeap", OnChangeWeap);
        SingletonClass<EventMgr>.Instance.OnUnRegister("ChangeWeapBulletNum", OnChangeWeapBulletNum);
        SingletonClass<EventMgr>.Instance.OnUnRegister("ToEquWeapWalletBullet", ToEquWeapWalletBullet);
        SingletonClass<EventMgr>.Instance.OnUnRegister("OnFireTimeEnd", OnFireTimeEnd);
        SingletonClass<EventMgr>.Instance.OnUnRegister("OnJumpObs", OnJumpObs);
        SingletonClass<EventMgr>.Instance.OnUnRegister("OnExitOcclusionAction", OnExitOcclusionAction);
        SingletonClass<EventMgr>.Instance.OnUnRegister("OnEnterOcclusionAction", OnEnterOcclusionAction);
        SingletonClass<EventMgr>.Instance.OnUnRegister("PlayerByAttack", OnPlayerByAttack);
        SingletonClass<EventMgr>.Instance.OnUnRegister("HitObs", OnHitObs);
        SingletonClass<EventMgr>.Instance.OnUnRegister("GetBox", OnGetBox);
        SingletonClass<EventMgr>.Instance.OnUnRegister("PlayerDied", OnDied);




        EasyJoystick.On_JoystickMove -= On_JoystickMove; ;
        EasyJoystick.On_JoystickMoveEnd -= On_JoystickMoveEnd; ;
    }

    /// <summary>
    /// Hides the held weapon, shows the interphone and plays its clip "1". camAR stays disabled
    /// until Close_InterPhone re-enables it.
    /// </summary>
    void OnStart_InterPhone(GameEvent e)
    {
        if(personType != PersonType.None)
             SetPersonState((int)personType, false);
        interphone.gameObject.SetActive(true);

        interphoneAR.Play("1");
        camAR.enabled = false;
    }
    void OnEnd_InterPhone(GameEvent e)
    {
        interphoneAR.Play("3");
    }
    void OnClose_InterPhone(GameEvent e)
    {
        interphone.gameObject.SetActive(false);
        camAR.enabled = true;
    }
    void OnClickSwitchWeap(GameEvent e)
    {
        // Switches to the first start weapon that is not the current one; with a single start
        // weapon, or none held, nothing happens.
        if (personType == PersonType.None)
        {
            return;
        }
        int sid = -1;
        List<int> ids = SingletonClass<GameManager>.Instance.GetStartWeap();
        for (int i = 0; i < ids.Count; i++)
        {
            // Weapons are compared by the integer value of their dataType against the start ids.
            if ((int)person[(int)personType].dataType != ids[i])
            {
                sid = ids[i];
                break;
            }
        }
        if (sid != -1)
        {
            StartCoroutine(CheckPersonType((DataType)sid));
        }
    }
    /// <summary>
    /// Picking up rounds with no weapon in hand lets CheckPersonType re-arm the player.
    /// </summary>
    void OnChangeWeapBulletNum(GameEvent e)
    {
        if (personType == PersonType.None) {
            StartCoroutine(CheckPersonType());
        }
    }
    void ToEquWeapWalletBullet(GameEvent e) {
        StartCoroutine(ToPlayEquWeap());
    }

    /// <summary>
    /// Reload sequence. New models play a reload clip, and the wallet is filled later in EquWName
    /// when the clip ends. Older models time their own clips and fill the wallet at the end.
    /// </summary>
    IEnumerator ToPlayEquWeap() {
        Singleton<SoundManager>.Instance.PlayOneShoot("Reload");

        if (IsNewWeapModel(personType))
        {
            // An empty wallet plays the full reload clip Change001; a partly used one plays
            // Change01_001.
            int bulletNum = SingletonClass<GameManager>.Instance.GetWeapWalletBulletNum(person[(int)personType].dataType);
            if (bulletNum == 0)
            {
                PlayAnimationModel(personType, PlayerAnimationType.Change001.ToString());
            }
            else
            {
                PlayAnimationModel(personType, PlayerAnimationType.Change01_001.ToString());
            }
        }
        else
        {
            float changeTime = curWeapLvl.changeBulletTime;
            float total = curWeap.animStart + curWeap.animEnd;

            // Speeds up the animator to fit the reload time, and the clip waits with it. With
            // animStart + animEnd = 1 and changeTime 0.5, speed is 2 and each clip takes half its
            // time. With changeTime 1.5, speed stays 1 and another 0.5 s is waited. Speed is back
            // to 1 once the rounds are in.
            if (changeTime < total)
            {
                person[(int)personType].ar.speed = total / changeTime;
            }
            else
            {
                person[(int)personType].ar.speed = 1;
            }
            PlayAnimationModel(personType, FireAnimationType.end.ToString());
            yield return new WaitForSeconds(curWeap.animEnd / person[(int)personType].ar.speed);

            if (changeTime > total)
            {//行为时间太长，补足时间
                yield return new WaitForSeconds(changeTime - total);
            }

            PlayAnimationModel(personType, FireAnimationType.start.ToString());
            yield return new WaitForSeconds(curWeap.animStart / person[(int)personType].ar.speed);
            person[(int)personType].ar.speed = 1;
            SingletonClass<GameManager>.Instance.ToEquWeapWalletBullet(person[(int)personType].dataType);
            SingletonClass<EventMgr>.Instance.SendEvent(new GameEvent() { eventName = "ToEquWeapWalletBulletCompleted" });
        }
    }

    /// <summary>
    /// e.data is an index into the person array; the chosen person is shown whether or not its
    /// weapon has ammo.
    /// </summary>
    void OnClickSelectWeapBtn(GameEvent e)
    {
        int i = (int)e.data;
        if (personType != PersonType.None)
        {
            SetPersonState((int)personType, false);
        }
        SetPersonState(i, true);
        SingletonClass<EventMgr>.Instance.SendEvent(new GameEvent() { eventName = "OnChangePerson" });
    }

    /// <summary>
    /// Manual reload, ignored with no weapon in hand or while a reload is already playing. The
    /// marks are cleared, since ToCheckAim skips them during a reload.
    /// </summary>
    void OnRelodWeap(GameEvent e) {
        if (personType == PersonType.None)
        {
            return;
        }

        if (IsReloading())
        {//已经换子弹了
            return;
        }
        ClearAllAimIcon();
        PlayAnimationModel(personType, PlayerAnimationType.Change01_001.ToString());
    }

    /// <summary>
    /// Loads one round into the held weapon's wallet and reports the load as done.
    /// </summary>
    void OnEquSanDan(GameEvent e) {
        SingletonClass<GameManager>.Instance.ToEquWeapWalletBulletNum(person[(int)personType].dataType, 1);
        SingletonClass<EventMgr>.Instance.SendEvent(new GameEvent() { eventName = "ToEquWeapWalletBulletCompleted" });
    }

    /// <summary>
    /// e.data holds the integer value of the clip that began; it is stored for the weapon held now.
    /// </summary>
    void OnAnimationStart(GameEvent e)
    {
        showPersonDic[personType] = (PlayerAnimationType)((int)e.data);
    }
    void OnAnimationEnd(GameEvent e)
    {
        EquWName(e.data.ToString());
    }

    /// <summary>
    /// Decides at the end of a clip whether to fill the wallet. This happens for Change002 with
    /// rounds left (not the shotgun), for Change003 or Change01_002, and for G_zuolun also after
    /// Change001 or Change01_001. A rifle ending Change002 with 3 rounds left is filled; with 0 it
    /// is not.
    /// </summary>
    void EquWName(string eName)
    {
        bool isEquSanDan = false;
        if (eName == PlayerAnimationType.Start.ToString())
        {
        }
        else if (eName == PlayerAnimationType.Change002.ToString() && SingletonClass<GameManager>.Instance.GetWeapWalletBulletNum(person[(int)personType].dataType) != 0)
        {
            if (personType != PersonType.Shotgun)
            {
                isEquSanDan = true;
            }
        }
        else if (eName == PlayerAnimationType.Change003.ToString() || eName == PlayerAnimationType.Change01_002.ToString())
        {
            isEquSanDan = true;
        }else if (personType == PersonType.G_zuolun)
        {
            if (eName == PlayerAnimationType.Change001.ToString() || eName == PlayerAnimationType.Change01_001.ToString())
            {
                isEquSanDan = true;
            }
        }

      

        if (isEquSanDan)
        {
            SingletonClass<GameManager>.Instance.ToEquWeapWalletBullet(person[(int)personType].dataType);
            SingletonClass<EventMgr>.Instance.SendEvent(new GameEvent() { eventName = "ToEquWeapWalletBulletCompleted" });
        }
    }

    /// <summary>
    /// Sent when weapon ownership changes; the first available weapon is picked again.
    /// </summary>
    void OnChangeWeap(GameEvent e) {
        StartCoroutine(CheckPersonType());
    }



    /// <summary>
    /// 机枪开火时间到
    /// </summary>
    /// <param name="e"></param>
    void OnFireTimeEnd(GameEvent e)
    {
        if (lastUserPersonBeforeMach != PersonType.None)
        {
            StartCoroutine(CheckPersonType(person[(int)lastUserPersonBeforeMach].dataType));
        }
        else
        {
            StartCoroutine(CheckPersonType());
        }
    }

    /// <summary>
    /// 跳跃障碍物
    /// </summary>
    /// <param name="e"></param>
    void OnJumpObs(GameEvent e)
    {
        camAR.Play(CamAnim.Jump.ToString());
        PlayAnimationModel(personType, PlayerAnimationType.Jump.ToString());
    }
    /// <summary>
    /// 进入闭塞区域
    /// </summary>
    void OnEnterOcclusionAction(GameEvent e)
    {
        object[] d = e.data as object[];
        GameObject obj = (GameObject)d[0];
        OnOcclusionActionType ot = (OnOcclusionActionType)((int)d[1]);
        if (ot == OnOcclusionActionType.Left)
        {
            isMovingLeft_occ = true;
        }else if (ot == OnOcclusionActionType.Right)
        {
            isMovingRight_occ = true;
        }
    }

    /// <summary>
    /// 离开闭塞区域
    /// </summary>
    void OnExitOcclusionAction(GameEvent e)
    {
        object[] d = e.data as object[];
        OnOcclusionActionType ot = (OnOcclusionActionType)((int)d[1]);
        if (ot == OnOcclusionActionType.Left)
        {
            isMovingLeft_occ = false;
        }
        else if (ot == OnOcclusionActionType.Right)
        {
            isMovingRight_occ = false;
        }
    }

    /// <summary>
    /// 被攻击
    /// </summary>
    /// <param name="e"></param>
   void  OnPlayerByAttack(GameEvent e)
    {
        ByHit(e.data);
        SingletonClass<GameManager>.Instance.ChangeTaskState(RequrementType.req_11, 1, true);
    }

    void OnHitObs(GameEvent e)
    {
        ByHit(e.data);
    }

    /// <summary>
    /// Pushes the player away from what hit them and blocks input movement. An object left of the
    /// player pushes right: one at x 2 with the player at x 3 plays the cam Right clip. No object
    /// pushes right with the cam Left clip.
    /// </summary>
    void ByHit(object data)
    {
        isMovingLeft_byHit = false;
        isMovingRight_byHit = false;
        if (data == null)
        {
            camAR.Play(CamAnim.Left.ToString());
            isMovingRight_byHit = true;
        }
        else
        {
            GameObject obj = (GameObject)data;
            if (obj.transform.position.x < modelTran.position.x)
            {
                camAR.Play(CamAnim.Right.ToString());
                isMovingRight_byHit = true;
            }
            else
            {
                camAR.Play(CamAnim.Left.ToString());
                isMovingLeft_byHit = true;
            }
        }
        Singleton<SoundManager>.Instance.PlayOneShoot("byHit");
        isHitingObj = true;
        // Restarting the recovery by name means each new hit gives a full RecoveryMovingOnHit wait
        // from that hit.
        StopCoroutine("RecoveryMovingEnergy");
        StartCoroutine("RecoveryMovingEnergy");

        
    }

    /// <summary>
    /// After RecoveryMovingOnHit seconds, input movement is unblocked and the push stops.
    /// </summary>
    IEnumerator RecoveryMovingEnergy()
    {
        yield return new WaitForSeconds(CSVDataInfo.GetGloData().RecoveryMovingOnHit);
        isHitingObj = false;
        isMovingLeft_byHit = false;
        isMovingRight_byHit = false;
    }

    void OnGetBox(GameEvent e)
    {
    }
    /// <summary>
    /// Logs the death, clears the aim marks, plays the death sound, ends the game through
    /// GameManager and plays the camera death clip.
    /// </summary>
    void OnDied(GameEvent e)
    {
        LogManager.Log("OnDied player ： " + e.data);
        
        ClearAllAimIcon();
         Singleton<SoundManager>.Instance.PlayOneShoot("died");
        SingletonClass<GameManager>.Instance.EndGame();
        camAR.Play(CamAnim.Die.ToString());
    }

    //------------------功能图
    Vector3 vec3_acc;
    void AccUpdate() {
       
    }
}
