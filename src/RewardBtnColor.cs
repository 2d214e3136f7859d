/*
 * Greys out the attached button image while the skip-type incentive ad is not ready and shows it
 * white when it is. It checks on enable and then about every half second while active. Awake
 * overwrites both public fields from the same GameObject.
 */
using UnityEngine;
using UnityEngine.UI;

public class RewardBtnColor : MonoBehaviour
{
    public Button Btn;
    public Image BtnImage;
    float factor;

    private void Awake()
    {
        Btn = GetComponent<Button>();
        BtnImage = GetComponent<Image>();
    }

    private void OnEnable()
    {
        SetColor();
    }

    private void OnDisable()
    {

    }

    private void Update()
    {
        // Frame times add up in factor, and the colour is refreshed once the total passes 0.5. The
        // factor then resets to 0, so any remainder is dropped.
        factor += Time.deltaTime;

        if (factor > 0.5f)
        {
            SetColor();
            factor = 0;
        }
    }

    private void SetColor()
    {
        BtnImage.color = AdController.Instance.IsIncentivizedAdReady(AwardAdType.skip) ? Color.white : Color.gray;
    }
}
