// Stand-in for the Android / Google Play plug-in (not the real library): the Google Play sign-in
// connection and Google+ sign-out. Connecting succeeds unless a test asks the next sign-in to be cancelled.
using System;
using UnityEngine;

public enum GPConnectionState
{
    STATE_DISCONNECTED,
    STATE_CONNECTING,
    STATE_CONNECTED
}

public enum GP_ConnectionResultCode
{
    SUCCESS,
    CANCELED
}

public class GooglePlayConnectionResult
{
    public bool IsSuccess { get; private set; }
    public GP_ConnectionResultCode code { get; private set; }

    public GooglePlayConnectionResult(bool isSuccess, GP_ConnectionResultCode code)
    {
        IsSuccess = isSuccess;
        this.code = code;
    }
}

public class GooglePlayConnection : SA_Singleton<GooglePlayConnection>
{
    public static event Action<GooglePlayConnectionResult> ActionConnectionResultReceived;
    public static event Action<GPConnectionState> ActionConnectionStateChanged;

    // Kept on the instance, so a recreated connection starts signed out.
    private GPConnectionState state = GPConnectionState.STATE_DISCONNECTED;
    private bool cancelNextSignIn;

    public static GPConnectionState State
    {
        get { return HasInstance ? Instance.state : GPConnectionState.STATE_DISCONNECTED; }
    }

    public static bool CheckState()
    {
        return State == GPConnectionState.STATE_CONNECTED;
    }

    // Only tests call this: the user dismisses the next sign-in dialog.
    public static void UserCancelsNextSignInForTest()
    {
        Instance.cancelNextSignIn = true;
    }

    public void Connect()
    {
        if (state == GPConnectionState.STATE_CONNECTED)
        {
            return;
        }
        if (cancelNextSignIn)
        {
            cancelNextSignIn = false;
            Debug.Log("[GooglePlay] sign-in cancelled by the user");
            RaiseResult(new GooglePlayConnectionResult(false, GP_ConnectionResultCode.CANCELED));
            return;
        }
        SetState(GPConnectionState.STATE_CONNECTING);
        SetState(GPConnectionState.STATE_CONNECTED);
        Debug.Log("[GooglePlay] signed in");
        RaiseResult(new GooglePlayConnectionResult(true, GP_ConnectionResultCode.SUCCESS));
    }

    public void Disconnect()
    {
        if (state == GPConnectionState.STATE_DISCONNECTED)
        {
            return;
        }
        Debug.Log("[GooglePlay] signed out");
        SetState(GPConnectionState.STATE_DISCONNECTED);
    }

    private void SetState(GPConnectionState newState)
    {
        state = newState;
        if (ActionConnectionStateChanged != null)
        {
            ActionConnectionStateChanged(newState);
        }
    }

    private static void RaiseResult(GooglePlayConnectionResult result)
    {
        if (ActionConnectionResultReceived != null)
        {
            ActionConnectionResultReceived(result);
        }
    }
}

public class GooglePlusAPI : SA_Singleton<GooglePlusAPI>
{
    // Forgets the signed-in account: a sign-out.
    public void ClearDefaultAccount()
    {
        SA_Singleton<GooglePlayConnection>.Instance.Disconnect();
    }
}
