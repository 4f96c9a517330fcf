/*
 * Loads GameScene asynchronously at start and shows its progress on a label each frame as a whole
 * percentage.
 */
using System.Collections;
using UnityEngine;

public class GameLoader : MonoBehaviour {

    public UILabel loadProgress;

    AsyncOperation aop;

	void Start () 
	{
        StartCoroutine(LoadGameScene());
    }
  
    void Update()
    {
        loadProgress.text = (int)(aop.progress * 100) + "%";
    }

    IEnumerator LoadGameScene()
    {
        yield return aop= Application.LoadLevelAsync("GameScene");
    }
}
