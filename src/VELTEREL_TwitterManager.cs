/*
 * Wraps the Android Twitter plugin for sign-in and posting. Init registers for the plugin's init,
 * auth and posting results. A successful auth, or an existing session found when the plugin
 * finishes initializing, sets a static flag that Connect checks before asking the user to sign in.
 * PostTweet appends the store link to the message.
 */
using System;
using UnityEngine;

public class VELTEREL_TwitterManager : Singleton<VELTEREL_TwitterManager>, IInitCallBack {

    const string appLink = "http://play.google.com/store/apps/details?id=com.example.norlavia";
    /// <summary>
    /// Static, so it is shared across instances, and only ever set to true.
    /// </summary>
    static bool IsAuthenticated = false;

    public void Init(Action callBack) {   
        SA_Singleton<AndroidTwitterManager>.instance.OnTwitterInitedAction += OnTwitterInitedAction;
        SA_Singleton<AndroidTwitterManager>.instance.OnAuthCompleteAction += OnAuthCompleteAction;
        SA_Singleton<AndroidTwitterManager>.instance.OnPostingCompleteAction += OnPostingCompleteAction;
        InitComplete();
        callBack.Invoke();     
    }

    private void InitComplete() {        
        SplashScreen.UnRegisterSingleton(gameObject);
    }

    void OnPostingCompleteAction(TWResult result) 
    {

        //show result
        if(result.IsSucceeded) {
            Debug.Log("Congrats. You just posted something to Twitter!");
        } else {
            Debug.Log("Oops! Posting failed. Something went wrong.");
        }

    }

    void OnAuthCompleteAction(TWResult result) 
    {
        if(result.IsSucceeded) {
            OnAuth();
        }


    }


    void OnTwitterInitedAction(TWResult result) {
        Debug.Log("Twitter init done: " + result.IsSucceeded);   


        // An already authenticated session counts as signed in without a new auth request.
        if(SA_Singleton<AndroidTwitterManager>.instance.IsAuthed) {
            OnAuth();
        }
     

    }
    
    
    void OnAuth () {
        IsAuthenticated = true;
        Debug.Log ("User authenticated");
    }
    
    public void PostTweet (string message) 
    {
        // The message gets a newline and the store link appended. The outcome arrives in
        // OnPostingCompleteAction, which only logs it.
        SA_Singleton<AndroidTwitterManager>.Instance.PostWithAuthCheck(message+"\n"+appLink);
    }
    
    public void Connect()
    {
        // Skips sign-in when already authenticated. A failed auth leaves the flag false, so
        // calling Connect again retries.
        if(!IsAuthenticated)
        {
            SA_Singleton<AndroidTwitterManager>.instance.AuthenticateUser();
        }
    }


}
