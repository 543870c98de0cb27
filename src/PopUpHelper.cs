using System;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// A pop-up with a message: Confirm and Cancel answer the callback, if any, and close it.
/// </summary>
public class PopUpHelper : MonoBehaviour, IReset
{
    public Text messageText;
    public Text titleText;
    public Image icon;

    private Action<bool> callback;

    public void Initialize(string message, Action<bool> answer)
    {
        messageText.text = message;
        callback = answer;
    }

    public void Confirm()
    {
        Close(true);
    }

    public void Cancel()
    {
        Close(false);
    }

    private void Close(bool isConfirm)
    {
        Action<bool> answer = callback;
        Singleton<GeneralPool>.Instance.returnItemToPool(gameObject);
        if (answer != null)
            answer(isConfirm);
    }

    public void ResetToDefaults()
    {
        callback = null;
        titleText.text = string.Empty;
        messageText.text = string.Empty;
    }
}
