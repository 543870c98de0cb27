/*
 * Connects to Google Play at startup and tells the player about connection changes with Android
 * toasts. Init subscribes to the connection events and starts a sign-in two seconds later, unless
 * the player has already cancelled the prompt twice. Each cancellation is counted in PlayerPrefs,
 * and the count goes back to zero when a connection succeeds. An optional internet check pairs a
 * request to google.com with a timeout coroutine, and the two share the internetChecker handle.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

#region GooglePlayServices
#endregion

public class VELTEREL_GPlayServicesManager : Singleton<VELTEREL_GPlayServicesManager> ,IInitCallBack {

    /// <summary>
    /// Must be set to the CheckForInternet coroutine by whoever starts it. Both that coroutine and
    /// InternetCheckerTimeout clear it, so whichever finishes first decides the outcome.
    /// </summary>
    Coroutine internetChecker;
    string internetUnreliable = "Check your internet, unable to sign into google play";
    string signedIn = "Signed in";
    string signedOut = "Signed out";
    /// <summary>
    /// Seconds InternetCheckerTimeout waits before stopping an unfinished check.
    /// </summary>
    int timeOut = 05;//additional timeout to inetChkr
    string connDenyCountPrefKey="ConnectionDenyCount";
    /// <summary>
    /// Starts true so the first successful connection shows the signed-in toast. Repeated connected
    /// states without a disconnect in between do not show it again.
    /// </summary>
    bool isDisconnected=true;

    #region InitCallBackImplementation
    public void Init(System.Action callBack)
    {
        GooglePlayConnection.ActionConnectionResultReceived += HandleActionConnectionResultReceived;
        GooglePlayConnection.ActionConnectionStateChanged += HandleActionConnectionStateChanged;
        int connDenyCount = PlayerPrefs.GetInt(connDenyCountPrefKey, 0);
        // With a stored count of 0 or 1 the automatic sign-in runs; from 2 onward it is skipped,
        // though SignInAttempt can still be called directly.
        if (connDenyCount < 2)
        {
            SignInAttempt();
        }
        InitComplete();
        callBack();
    }

    void HandleActionConnectionStateChanged(GPConnectionState state)
    {
        switch (state)
        {
            case GPConnectionState.STATE_DISCONNECTED:
                isDisconnected = true;
                SA_Singleton<AndroidNotificationManager>.Instance.ShowToastNotification(signedOut);
                break;
            case GPConnectionState.STATE_CONNECTED:
                if (isDisconnected)
                {
                    SA_Singleton<AndroidNotificationManager>.Instance.ShowToastNotification(signedIn);
                    PlayerPrefs.SetInt(connDenyCountPrefKey, 0);
                    isDisconnected = false;
                }
                break;
        }
    }

    void HandleActionPlayerDisconnected()
    {
        SA_Singleton<AndroidNotificationManager>.Instance.ShowToastNotification(signedOut);
    }

    void HandleActionPlayerConnected()
    {
        SA_Singleton<AndroidNotificationManager>.Instance.ShowToastNotification(signedIn);
    }

    void InitComplete()
    {
        SplashScreen.UnRegisterSingleton(gameObject);
    }

    void HandleActionConnectionResultReceived(GooglePlayConnectionResult result)
    {
        if (!result.IsSuccess)
        {
            Debug.Log("Connection Failed with Code: " + result.code.ToString());
            if (result.code == GP_ConnectionResultCode.CANCELED)
            {
                int connDenyCount = PlayerPrefs.GetInt(connDenyCountPrefKey, 0);
                ++connDenyCount;
                // Example: the first cancellation stores 1, and the second stores 2 and shows the
                // final toast. On the next launch Init skips the sign-in. Further cancellations
                // raise the count without another toast.
                if (connDenyCount == 2)
                {
                    AndroidToast.ShowToastNotification("You will not be prompted to connect anymore!", 1);
                }
                PlayerPrefs.SetInt(connDenyCountPrefKey, connDenyCount);
            }

        }
    }

    /// <summary>
    /// A non-null error from the request counts as no internet and shows a toast. Clearing the
    /// handle at the end tells the timeout coroutine the check already finished.
    /// </summary>
    IEnumerator CheckForInternet(System.Action <bool> isActiveCallback)
    {
        WWW www = new WWW("www.google.com");
        yield return www;
        if (www.error == null)
        {
            isActiveCallback(true);
        }
        else
        {
            isActiveCallback(false);
            SA_Singleton<AndroidNotificationManager>.Instance.ShowToastNotification(internetUnreliable, 1);
        }
        internetChecker = null;
    }

    /// <summary>
    /// If the check is still running after timeOut seconds, it is stopped and reported the same way
    /// as a failure, but isActiveCallback is not called.
    /// </summary>
    IEnumerator InternetCheckerTimeout()
    {
        yield return new WaitForSeconds(timeOut);
        if (internetChecker != null)
        {
            StopCoroutine(internetChecker);
            SA_Singleton<AndroidNotificationManager>.Instance.ShowToastNotification(internetUnreliable,1);
            internetChecker = null;
        }
    }

    IEnumerator SignInAfterFewSeconds()
    {
        yield return new WaitForSeconds(2);
        SA_Singleton<GooglePlayConnection>.Instance.Connect();
    }

    #endregion

    /// <summary>
    /// The two-second delay happens inside the coroutine, so this returns right away.
    /// </summary>
    public void SignInAttempt()
    {
        StartCoroutine(SignInAfterFewSeconds());
    }

    public void DisconnectWithDefaults()
    {
        SA_Singleton<GooglePlusAPI>.Instance.ClearDefaultAccount();
    }

    public void CheckConStatus()
    {
        Singleton<UISystem>.Instance.OpenPopUpInfo("Connection: " + GooglePlayConnection.CheckState());
    }
}
