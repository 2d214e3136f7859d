/*
 * Draws level-stage markers from the current LevelID. The fifth point is the end marker: a diamond
 * sprite when FirID is even and a pixel sprite when it is odd. The first four points show as
 * passed or not passed from SecID. Points must hold at least five images.
 */
using UnityEngine;
using GameLogic;
using UnityEngine.UI;

public class GameUI_ProgressObj : MonoBehaviour
{
    public Image[] Points;
    public Sprite PassedPoint;
    public Sprite NotPassedPoint;

    public Sprite PixelPoint;
    public Sprite DiamondPoint;

    public void Init()
    {
        RefreshProgress();
    }

    public void RefreshProgress()
    {
        LevelID lv = LevelManager.Instance.CurLevel;

        if ((lv.FirID % 2) == 0)
        {
            Points[4].sprite = DiamondPoint;
        }
        else
        {
            Points[4].sprite = PixelPoint;
        }
        Points[4].SetNativeSize();

        // A point counts as passed when its index is below SecID - 1. For example, SecID 3 marks
        // points 0 and 1 as passed and points 2 and 3 as not passed. SecID 1 or lower marks none.
        for (int i = 0; i < 4; i++)
        {
            if (i < lv.SecID - 1)
            {
                Points[i].sprite = PassedPoint;
            }
            else
            {
                Points[i].sprite = NotPassedPoint;
            }
        }
    }
}
