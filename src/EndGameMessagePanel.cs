using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The result panel of a run that earned stars: that many stars and a message, closed by its button.
/// </summary>
public class EndGameMessagePanel : MonoBehaviour
{
    public Button closeButton;
    public Text messageText;
    public List<GameObject> stars;

    public void SetStarAmount(int starCount)
    {
        for (int i = 0; i < stars.Count; i++)
        {
            stars[i].SetActive(i < starCount);
        }
    }

    public void SetMessage(string message)
    {
        messageText.text = message;
    }
}
