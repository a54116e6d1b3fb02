using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Shows the error popup with a message: a failed connection or the server's error.
/// </summary>
public class ErrorHandler : MonoBehaviour
{
    public GameObject ErrorPopup;
    public Text ErrorText;

    public void ConnectionStatus()
    {
        ShowError("Connection failed. Please check your internet connection and try again.");
    }

    public void ShowError(string message)
    {
        ErrorText.text = message;
        ErrorPopup.SetActive(true);
    }
}
