/*
 * Drives a car where only the WheelCollider wheelBack gets motor and brake torque, while wheelL
 * and wheelR steer. Update reads W/A/S/D unless phone control is on, derives carCurrentSpeed from
 * wheelBack rpm and spins the wheel meshes. FixedUpdate maps that speed to engine pitch and camera
 * pull-back. Run, Back and InitMotorTorque each reset torque first and then add GetCarDrag, which
 * carries the sign of the speed.
 */
using UnityEngine;

/// <summary>
/// 车轮控制类
/// </summary>
public class CarControl : MonoBehaviour 
{
	public Rigidbody carRigidbody;	//刚体组件

	public WheelCollider wheelBack;	//后车轮(底下轮子)
	public WheelCollider wheelL;	//左前轮
	public WheelCollider wheelR;	//右前轮

	public Transform wheelBackLTransform;	//后轮左图片位置
	public Transform wheelBackRTransform;	//后轮右图片位置
	public Transform wheelLTransform;		//左轮图片位置
	public Transform wheelRTransform;		//右轮图片位置
	public float carCurrentSpeed;			//当前速度
	private float carBackTorque = 80f;
	private float carRotateSpeed = 30f;
	private float carSpeedConstant;		//根据当前底行车轮大小，得出速度到车轮转速的关系常数
	private float wheelRotate = 20f;	//轮子最大转角

	public bool isBreak;		//是否刹车
	public bool isRun;			//是否点击车头加速
	private float reduceSpeed = 4f;			//减速力=当前马力/reduceSpeed
	private clCarData carData = new clCarData(80.2f, 0.8f, 0.7f, 240f, 4.83f);		//调试参数

	void Awake()
	{
	}

	// Use this for initialization
	void Start ()
	{
		Transform container = transform.GetChild(0);
		carRigidbody.centerOfMass = new Vector3(0f, wheelBack.transform.localPosition.y - wheelBack.radius + container.localPosition.y, 0f);
		// Converts rpm to km/h as rpm × 60 × circumference / 1000; with radius 0.5 the constant is
		// about 0.188, so 500 rpm reads as about 94.
		carSpeedConstant = 60 * wheelBack.radius * 2 * Mathf.PI / 1000;
	}
	
	// Update is called once per frame
	void Update ()
	{
		if (!GameData.isPhoneControl) PCControl();
		carCurrentSpeed = wheelBack.rpm * carSpeedConstant;

		// Gives the degrees turned this frame: 120 rpm is 720 degrees per second, or about 12
		// degrees at 60 frames per second.
		float wheelAngle = wheelBack.rpm * 360 * Time.deltaTime / 60;
		if (wheelBackLTransform != null)
		{
			wheelBackLTransform.Rotate(new Vector3(wheelAngle, 0, 0));
		}
		if (wheelBackRTransform != null)
		{
			wheelBackRTransform.Rotate(new Vector3(wheelAngle, 0, 0));
		}
		wheelLTransform.Rotate(new Vector3(wheelAngle, 0, 0));
		wheelRTransform.Rotate(new Vector3(wheelAngle, 0, 0));
	}

	void FixedUpdate()
	{
		float absSpeed = Mathf.Abs(carCurrentSpeed);
		// At speed 100 both terms are 0.5, giving pitch 2. Below speed 1 the log is negative, and
		// at 0 it is negative infinity, hence the clamp.
		float pitch = Mathf.Log(absSpeed, 100) / 2 + absSpeed / 200f; 
		if(pitch < 0)
		{
			pitch = 0;
		}
		PlayerControl.playerControlInsta.runAudioSource.pitch = 1f + pitch;
		PlayerControl.playerControlInsta.gameCamera.transform.localPosition = new Vector3(PlayerControl.playerControlInsta.gameCamera.transform.localPosition.x, PlayerControl.playerControlInsta.gameCamera.transform.localPosition.y, -absSpeed / 100f);

		if(!GameData.isAlone)
		{
			// Recomputed from oldTorque each step rather than accumulated, so torque grows by one
			// unit per 5 of gameTime.
			carData.carMotorTorque = carData.oldTorque + GameData.gameTime / 5;
		}
	}

	//PC平台控制
	private void PCControl()
	{
		if(!PlayerControl.playerControlInsta.isPlaying)
		{
			return;
		}
		// Cleared every frame so that CarTurn, which runs after the movement keys, sees only the
		// flags set by this frame's Run or Back.
		isBreak = isRun = false;

		if(Input.GetKey(KeyCode.W) || Input.GetKey(KeyCode.S))	//前进后退控制
		{
			//走
			if(Input.GetKey(KeyCode.W))
			{
				//车的控制
				if(!PlayerControl.playerControlInsta.isBomb1)
				{
					Run();
				}
				else
				{
					PlayerControl.playerControlInsta.runEffect.SetActive(false);
				}
				PlayerControl.playerControlInsta.stopEffect.SetActive(false);
			}
			//倒车
			else
			{
				Back();
				PlayerControl.playerControlInsta.runEffect.SetActive(false);
			}
		}
		else	//不动
		{
			//无转矩
			PlayerControl.playerControlInsta.runEffect.SetActive(false);
			PlayerControl.playerControlInsta.stopEffect.SetActive(false);
			InitMotorTorque();
			
			PlayerControl.playerControlInsta.stopAudioSource.Stop();
		}

		if(Input.GetKey(KeyCode.A) || Input.GetKey(KeyCode.D))	//左右转向控制
		{
			//左转
			if(Input.GetKey(KeyCode.A))
			{
				CarTurn(-1);
			}
			//右转
			else
			{
				CarTurn(1);
			}
		}
		else
		{
			TurnInit();
		}
	}

	//走
	public void Run()
	{
		//先将转矩设置为0
		InitMotorTorque();

		if(wheelBack.rpm < 0)
		{
			wheelBack.brakeTorque = GameData.carBreakTorque;
		}

		wheelBack.motorTorque = carData.carMotorTorque - GetCarDrag();
		isRun = true;
		PlayerControl.playerControlInsta.runEffect.SetActive(true);
	}

	//倒车
	public void Back()
	{
		//先将转矩设置为0
		InitMotorTorque();
		// While moving forward, S brakes, and the brake sound plays only from speed 1 up because
		// of the int cast. Otherwise the car reverses with 80 torque, lessened by the negative
		// drag.
		if(carCurrentSpeed > 0)
		{
			wheelBack.brakeTorque = GameData.carBreakTorque;
			if((int)carCurrentSpeed > 0)
			{
				GameData.PlayGameSound(enSound.BreakSound);
			}
		}
		else
		{
			PlayerControl.playerControlInsta.stopAudioSource.Stop();
			wheelBack.motorTorque = -carBackTorque - GetCarDrag();
		}
		PlayerControl.playerControlInsta.stopEffect.SetActive(true);
		isBreak = true;
	}

	//转矩初始化
	public void InitMotorTorque()
	{
		wheelBack.motorTorque = 0;
		wheelBack.brakeTorque = 0;

		// Below minSpeed the wheel is braked by the drag's size. Above it, a quarter of the drag
		// (reduceSpeed 4) opposes the motion, so the car coasts down.
		if(carCurrentSpeed < GameData.minSpeed)
		{
			wheelBack.brakeTorque = Mathf.Abs(GetCarDrag());
		}
		else
		{
			wheelBack.motorTorque = -GetCarDrag() / reduceSpeed;
		}
	}

	//方向盘控制左右方向
	//1代表右边，-1代表左边
	public void CarTurn(int directionFlg)
	{
		WheelHit hit;
		wheelBack.GetGroundHit(out hit);
		// With the back wheel off the ground, the body itself yaws at 30 degrees per second.
		if(hit.collider == null)
		{
			transform.Rotate(0, directionFlg * carRotateSpeed * Time.deltaTime, 0);
			return;
		}

		if(directionFlg * wheelL.steerAngle < 0)
		{
			TurnInit();
		}

		float targetTurnAngle = directionFlg * GetCarRotate();
		Vector3 turnEuler = Vector3.zero;
		// At 60 frames per second, t is about 0.83 when braking, 0.33 when accelerating and 0.17
		// when coasting.
		if(isBreak)
		{
			turnEuler = Vector3.Slerp(new Vector3(0, wheelL.steerAngle, 0), new Vector3(0, targetTurnAngle, 0), Time.deltaTime * 50f);
		}
		else if(isRun)
		{
			turnEuler = Vector3.Slerp(new Vector3(0, wheelL.steerAngle, 0), new Vector3(0, targetTurnAngle, 0), Time.deltaTime * 20f);
		}
		else
		{
			turnEuler = Vector3.Slerp(new Vector3(0, wheelL.steerAngle, 0), new Vector3(0, targetTurnAngle, 0), Time.deltaTime * 10f);
		}

		wheelL.steerAngle = turnEuler.y;
		wheelR.steerAngle = turnEuler.y;
		wheelLTransform.parent.localRotation = Quaternion.Euler(turnEuler);
		wheelRTransform.parent.localRotation = Quaternion.Euler(turnEuler);
	}

	//获得转动角度
	private float GetCarRotate()
	{
		float ret = wheelRotate;
		if(wheelBack.rpm != 0)
		{
			float rotateRateTemp = 1f;
			if(isBreak)
			{
				rotateRateTemp = GameData.breakRotateRate;
			}
			else if(!isRun)
			{
				rotateRateTemp = GameData.noRunRotateRate;
			}
			Debug.Log("rotateRate=" + rotateRateTemp);
			// Speed is raised to rotatePower times the state rate, then to power2. From minfactor
			// upward the 20-degree maximum shrinks in proportion, so a value twice minfactor gives
			// 10 degrees.
			float rotatePowerTemp = Mathf.Pow(Mathf.Abs(carCurrentSpeed), carData.rotatePower * rotateRateTemp);
			rotatePowerTemp = Mathf.Pow(rotatePowerTemp, GameData.power2);
			if(rotatePowerTemp >= carData.minfactor)
			{
				ret = wheelRotate * carData.minfactor / rotatePowerTemp;
			}
		}
		return ret;
	}

	//获得减速力
	private float GetCarDrag()
	{
		float absSpeed = Mathf.Abs(carCurrentSpeed);
		if(absSpeed >= GameData.minSpeed)
		{
			// Dividing by absSpeed restores the sign. Below minSpeed, minSpeed is used as the base
			// so drag does not fade near standstill, and an exact 0 returns 0.
			return Mathf.Pow(absSpeed, carData.dragPower) * carCurrentSpeed / absSpeed;
		}
		else if(absSpeed > 0)
		{
			return Mathf.Pow(GameData.minSpeed, carData.dragPower) * carCurrentSpeed / absSpeed;
		}
		return 0f;
	}

	//转弯恢复
	public void TurnInit()
	{
		wheelL.steerAngle = 0f;
		wheelR.steerAngle = 0f;
		wheelLTransform.parent.localRotation = Quaternion.Euler(new Vector3(0, 0, 0));
		wheelRTransform.parent.localRotation = Quaternion.Euler(new Vector3(0, 0, 0));
	}
}
