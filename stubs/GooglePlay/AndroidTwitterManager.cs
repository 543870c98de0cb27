// Stand-in for the Android / Google Play plug-in (not the real library): its Twitter service.
// Signing in always succeeds; posts are printed and the last one kept.
using System;
using UnityEngine;

/// <summary>
/// Init, sign-in and posting raise their events at once, each with a succeeded TWResult; posting
/// signs in first if needed and stores LastPost.
/// </summary>
public class TWResult
{
    public bool IsSucceeded { get; private set; }

    public TWResult(bool isSucceeded)
    {
        IsSucceeded = isSucceeded;
    }
}

public class AndroidTwitterManager : SA_Singleton<AndroidTwitterManager>
{
    public event Action<TWResult> OnTwitterInitedAction;
    public event Action<TWResult> OnAuthCompleteAction;
    public event Action<TWResult> OnPostingCompleteAction;

    public bool IsAuthed { get; private set; }

    public string LastPost { get; private set; }

    public void Init()
    {
        Debug.Log("[Twitter] ready");
        if (OnTwitterInitedAction != null)
        {
            OnTwitterInitedAction(new TWResult(true));
        }
    }

    public void AuthenticateUser()
    {
        IsAuthed = true;
        Debug.Log("[Twitter] user signed in");
        if (OnAuthCompleteAction != null)
        {
            OnAuthCompleteAction(new TWResult(true));
        }
    }

    public void PostWithAuthCheck(string message)
    {
        if (!IsAuthed)
        {
            AuthenticateUser();
        }
        LastPost = message;
        Debug.Log("[Twitter] posted: " + message);
        if (OnPostingCompleteAction != null)
        {
            OnPostingCompleteAction(new TWResult(true));
        }
    }
}
