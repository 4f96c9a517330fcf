/*
 * Holds one car's driving parameters. A copy of the starting torque is kept in oldTorque next to
 * carMotorTorque, and a turning floor is derived from rotatePower.
 */
using UnityEngine;

/// <summary>
/// 汽车行动数据类
/// </summary>
public class clCarData
{
    //引擎力矩
    public float carMotorTorque = 0;
    //原始力矩
    public float oldTorque = 0;
    //阻力
    public float dragPower = 0;
    //转弯系数
    public float rotatePower = 0;
    //转弯最小值
    public float minfactor = 0;
    //汽车最大速度
    public float carMaxSpeed = 0;
    // 汽车最大速度加成
    public float carMaxSpeedAdd = 0;
    public clCarData(float carMotorTorque, float dragPower, float rotatePower, float carMaxSpeed, float carMaxSpeedAdd)
    {
        oldTorque = this.carMotorTorque = carMotorTorque;
        this.dragPower = dragPower;
        this.rotatePower = rotatePower;
        this.carMaxSpeed = carMaxSpeed;
        this.carMaxSpeedAdd = carMaxSpeedAdd;
        // minfactor is (10^rotatePower)^power2. For example, rotatePower 1 with power2 1.001 gives
        // about 10.02.
        minfactor = Mathf.Pow(Mathf.Pow(10f, rotatePower), GameData.power2);
    }
}
