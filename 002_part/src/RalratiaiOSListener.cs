using UnityEngine;

/// <summary>
/// Public methods here are entry points for native iOS messages, each taking one string argument;
/// keep their names and signatures so the native side can still reach them.
/// </summary>
public class RalratiaiOSListener : MonoBehaviour {
	public ServerSelectScript		sv_slt;
	// Use this for initialization
	void Start () {
		//옵저버 상태 유지하기(없어질 수 있으므로)
		DontDestroyOnLoad(gameObject);
	}
	
	// Update is called once per frame
	void Update () {
	}

	// iOS 인앱 프로덕트 성공시 들어오는 콜백 함수
	public void OnPurchasesComplete(string strItemID) {
		Debug.Log("[Unity3D] Dev - Call OnPurchasesComplete() strItemID=" + strItemID);
	}

	// iOS 인앱 프로덕트 실패시 들어오는 콜백 함수
	public void OnPurchasesError(string strError) {
		// int.Parse throws on a non-numeric or null error string, so only numeric codes reach the
		// cancel check.
		if( int.Parse(strError) == 2 ) {	// 2 -> 사용자가 캔슬 한 경우
		}
	}
	
	// 대학생인증외출 배너 클릭시 콜백 함수
	public void GoExitRalratia(string strError) {
		Application.Quit();
	}
	
	void OnApplicationQuit(){
		Debug.Log("[Unity] OnApplicationQuit");
	}
	
	// 전면 광고뷰 종료 후 들어오는 콜백 함수
	public void FullBanner1_Close(string CloseID) {
		Debug.Log("RalratiaIOSListener:FullBanner1_Close");
		// Throws if sv_slt is not assigned.
		sv_slt.CheckFullBannerClose(CloseID);
	}
}
