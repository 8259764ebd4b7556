/*
 * Analytics bootstrap that survives scene loads. Start initializes the SDK, signs in a profile and
 * starts a level, and the object reports app pause, resume, quit and the Escape-key exit to the
 * SDK.
 */
using UnityEngine;
using Umeng;

public class UmengManager : MonoBehaviour {
	//Android和IOS的AppKey
	static string appkey;

	void Awake()
	{
		DontDestroyOnLoad(transform.gameObject);
	}

	// Use this for initialization
	void Start () 
	{
		appkey = "YOUR_UMENG_APPKEY";

		//初始化友盟统计的统计模块
		Analytics.UMGameAgentInit();

		//初始化友盟游戏统计账户系统打点
		GA.ProfileSignIn(appkey, "Android");

		//设置日志可见
		Analytics.SetLogEnabled(false);

		//关卡统计
		GA.StartLevel("your level ID");
	}
	
	// Update is called once per frame
	void Update () 
	{
		if (Input.GetKeyDown(KeyCode.Escape))
		{
			GA.FinishLevel("your level ID");
			Application.Quit();
		}
	}

	void OnApplicationPause(bool isPause)
	{
		if (isPause)
		{
			Analytics.onPause();
		}
		else
		{
			Analytics.onResume();
		}
	}

	void OnApplicationQuit()
	{
		Analytics.onKillProcess();
	}
}
