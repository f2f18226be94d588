using UnityEngine;

public class UmengManager : MonoBehaviour {
    void Awake() {
        DontDestroyOnLoad(transform.gameObject);
    }

    void OnApplicationPause(bool isPause) {
        if (isPause) {
            Umeng.Analytics.onPause();
        } else {
            Umeng.Analytics.onResume();
        }
    }

    void OnApplicationQuit() {
#if UNITY_ANDROID
        Umeng.Analytics.onKillProcess();
#endif
    }
}
