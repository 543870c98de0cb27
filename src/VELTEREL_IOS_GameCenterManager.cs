/*
 * Registers with the splash screen as an initializer and releases it straight away, then runs the
 * callback.
 */
using UnityEngine;

#region IOSServices
#endregion

public class VELTEREL_IOS_GameCenterManager : Singleton<VELTEREL_IOS_GameCenterManager>, IInitCallBack {

    #region InitCallBackImplementation
    public void Init(System.Action callBack)
    {
        InitComplete();
        callBack();
    }

    void InitComplete()
    {
        SplashScreen.UnRegisterSingleton(gameObject);
    }
    #endregion

}
