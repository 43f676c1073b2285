using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// One card of the level strip: the level's screenshot, a lock while it is not reachable, the
/// stars earned and the best score, and a frame while it is the chosen card.
/// </summary>
public class LevelButton : MonoBehaviour
{
    public Image screenshot;
    public Button button;
    public GameObject lockImage;
    public List<GameObject> stars;
    public Text bestScoreText;
    public GameObject selectedFrame;

    public int LevelIndex { get; set; }

    public void SetLocked(bool locked)
    {
        lockImage.SetActive(locked);
    }

    public void UpdateData(bool played, int starCount, int bestScore)
    {
        for (int i = 0; i < stars.Count; i++)
        {
            stars[i].SetActive(i < starCount);
        }
        bestScoreText.text = played ? string.Empty + bestScore : string.Empty;
    }

    public void SetSelected(bool selected)
    {
        selectedFrame.SetActive(selected);
    }
}
