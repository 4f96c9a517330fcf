/*
 * Spawns an NGUI label for the bomb under the player's bomb name panel and pins it over
 * nameTransform on screen every frame. The label shows only while the bomb is rendered and the car
 * is within 100 units. Trigger contacts are ignored for the first second after Start. After that,
 * a contact calls PlayerControl.SetBomb and destroys both the label and the bomb.
 */
using UnityEngine;
using System.Collections;

public class Bomb : MonoBehaviour
{
	public Transform nameTransform;
	public AudioSource audioSource;

	private GameObject nameGameObject;
	private bool isRendering;		//当前可视状态
	private bool isTriggerEnable;

	// Use this for initialization
	void Start ()
	{
		nameGameObject = NGUITools.AddChild(PlayerControl.playerControlInsta.bombNamePanel, PlayerControl.playerControlInsta.preBombName as GameObject);
		SetNamePosition();

		StartCoroutine(DoEnableBombTrigger());
	}
	
	// Update is called once per frame
	void Update ()
	{
		SetNamePosition();
	}

	IEnumerator DoEnableBombTrigger()
	{
		yield return new WaitForSeconds(1f);
		isTriggerEnable = true;
	}

	//设置名字位置
	void SetNamePosition()
	{
		if(isRendering)
		{
			float dis = Vector3.Distance(PlayerControl.playerControlInsta.carControl.transform.position, transform.position);
			if(dis <= 100f)	//可见范围内
			{
				if(!nameGameObject.activeSelf)
				{
					nameGameObject.SetActive(true);
				}
			}
			else	//不可见范围内
			{
				if(nameGameObject.activeSelf)
				{
					nameGameObject.SetActive(false);
				}
				return;
			}
			Vector3 pos = PlayerControl.playerControlInsta.gameCamera.WorldToScreenPoint(nameTransform.position);
			// Shifts screen pixels so the screen centre becomes the origin, then scales them to UI
			// units; on a 720-pixel-high screen, pos.y 360 becomes 0.
			pos.y = (pos.y - Screen.height / 2) * GameData.screenHeightScale;
			pos.x = (pos.x - Screen.width / 2) * GameData.screenWidthScale;
			pos.z = 0;
			nameGameObject.transform.localPosition = pos;
		}
		else	//不可见状态
		{
			if(nameGameObject.activeSelf)
			{
				nameGameObject.SetActive(false);
			}
		}
	}

	//碰撞到time bomb
	void OnTriggerEnter(Collider c)
	{
		if(!isTriggerEnable)
		{
			return;
		}
		PlayerControl.playerControlInsta.SetBomb();
		Destroy(nameGameObject);
		Destroy(gameObject);
	}

	//可视
	void OnBecameVisible()
	{
		isRendering = true;
	}

	//不可视
	void OnBecameInvisible()
	{
		if(nameGameObject != null)
		{
			nameGameObject.SetActive(false);
		}
		isRendering = false;
	}
}
