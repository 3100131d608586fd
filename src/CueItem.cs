/*
 * Drives one cue's card in the shop. The card shows localized labels, the cue's name, its bonus,
 * its force/aim/time bars, its recharge state and a buy/use button, all read from the shared
 * per-cue arrays in GameProperties at cueIndex. SetCueItem rebuilds the whole card and ends by
 * calling SetUpButton. ButtonClick either switches to an owned cue or buys an unowned one, then
 * refreshes the sibling cards and this one. RechargeButtonClick charges the recharge price and
 * refills the cue's energy to its maximum.
 */
using UnityEngine.UI;
using TMPro;
using UnityEngine;

public class CueItem : MonoBehaviour
{

    /// <summary>
    /// Index into every per-cue GameProperties array used here. For cueProperties, column 0 is
    /// force, 1 is aim, 2 is time and 3 is the bonus fraction.
    /// </summary>
    public int cueIndex;
    public TextManager textManager;

    [Space(10)]
    public TextMeshProUGUI cueNameText;
    public TextMeshProUGUI rechargePriceText;
    public TextMeshProUGUI bonusText;
    public TextMeshProUGUI cuePriceText;

    public TextMeshProUGUI buttonText;

    [Space(10)]
    public GameObject buttonTextGO;
    public GameObject cuePriceTextGO;
    
    [Space(10)]
    public Image forceFillImg;
    public Image aimFillImg;
    public Image timeFillImg;

    [Space(10)]
    public GameObject rechargeTextAndCoinHolder;

    [Space(10)]
    public Button rechargeButton;
    public TextMeshProUGUI rechargeButtonText;

    [Space(10)]
    public GameObject bateryImgGo;
    public TextMeshProUGUI bateryImgText;


    [Space(10)]
    public Button button;
    /// <summary>
    /// Sibling cards that are re-labelled after a selection or purchase, so that only the in-use
    /// cue reads "using".
    /// </summary>
    public CueItem[] otherButtons;

    [Space(10)]
    public CueBallController cueBallController;

    [Space(10)]
    public Image infinityImg;

    public UIController uiController;
    public GameController gameController;
    public TextMeshProUGUI cuePropForceText;
    public TextMeshProUGUI cuePropAimText;
    public TextMeshProUGUI cuePropTimeText;
    public TextMeshProUGUI cuePropBonusText;


    /// <summary>
    /// Refreshes on every activation so the card matches the current GameProperties values. Because
    /// Awake also calls it, the first activation builds the card twice.
    /// </summary>
    private void OnEnable()
    {
        SetCueItem();
    }

    private void Awake()
    {
        SetCueItem();
    }

    public void SetCueItem() {
        cuePropForceText.text = textManager.GetText(LString.FORCE);
        cuePropAimText.text = textManager.GetText(LString.AIM);
        cuePropTimeText.text = textManager.GetText(LString.TIME);
        cuePropBonusText.text = textManager.GetText(LString.BONUS);
        cueNameText.text = GameProperties.cueNames[cueIndex];
        int rechargeEnergy = GameProperties.actualRechargeEnergy[cueIndex];
        int maxRechargeEnergy = GameProperties.maxRechargeEnergy[cueIndex];
        // The bonus is stored as a fraction and shown as a percentage. For example, 0.25 becomes
        // 25 and is displayed as "+25%".
        float bonus = GameProperties.cueProperties[cueIndex][3]* 100f;
        bonusText.text = "+"+bonus+"%";
        // An energy of -1 marks a cue with unlimited charge: the infinity icon is shown and no
        // recharge controls appear.
        if (rechargeEnergy == -1)
        {
            infinityImg.gameObject.SetActive(true);
            bateryImgText.gameObject.SetActive(false);

            forceFillImg.fillAmount = GameProperties.cueProperties[cueIndex][0];
            aimFillImg.fillAmount = GameProperties.cueProperties[cueIndex][1];
            timeFillImg.fillAmount = GameProperties.cueProperties[cueIndex][2];
            rechargeButton.gameObject.SetActive(false);
            rechargeTextAndCoinHolder.SetActive(false);
        }
        else if (rechargeEnergy == 0)
        {
            // With zero energy the bars show cue 0's stats rather than this cue's, and the
            // recharge offer is shown.
            forceFillImg.fillAmount = GameProperties.cueProperties[0][0];
            aimFillImg.fillAmount = GameProperties.cueProperties[0][1];
            timeFillImg.fillAmount = GameProperties.cueProperties[0][2];
            rechargeButtonText.text = textManager.GetText(LString.RECHARGE);
            bateryImgGo.SetActive(false);
            rechargeButton.gameObject.SetActive(true);
            int rechargePrice = GameProperties.rechargePrice[cueIndex];
            // The recharge button is clickable only when the money covers this cue's recharge
            // price.
            if (!GameProperties.IsEnoughMoney(rechargePrice))
            {
                rechargeButton.interactable = false;
            }
            else {
                rechargeButton.interactable = true;
            }
            rechargePriceText.text = Utils.FormatNumber (rechargePrice);
            rechargeTextAndCoinHolder.SetActive(true);
        }
        else if (rechargeEnergy <= maxRechargeEnergy)
        {
            // Any energy from 1 up to the maximum shows the cue's own stats and a count, for
            // example 3 of 5 gives "3/5". A value above the maximum or below -1 matches no branch,
            // so those visuals are left as they were.
            forceFillImg.fillAmount = GameProperties.cueProperties[cueIndex][0];
            aimFillImg.fillAmount = GameProperties.cueProperties[cueIndex][1];
            timeFillImg.fillAmount = GameProperties.cueProperties[cueIndex][2];
            bateryImgText.text = rechargeEnergy + "/" + maxRechargeEnergy;
            rechargeButton.gameObject.SetActive(false);
            bateryImgGo.SetActive(true);
            rechargeTextAndCoinHolder.SetActive(false);
        }
        SetUpButton();

    }

    public void ButtonClick()
    {
        // Switches only to an owned cue that is not already in use; clicking the card of the
        // current cue does nothing.
        if (GameProperties.boughtCues[cueIndex] == 1 && cueIndex != GameProperties.cueInUseIdx)
        {
            GameProperties.SetCueIndex(cueIndex);
            // The shown winner prize is the casino's base prize times (1 + bonus), rounded. For
            // example, 1000 with a bonus of 0.25 gives 1250. The 1vs1 or tournament table is
            // chosen by the game mode.
            if (gameController.playing1vs1Game)
                uiController.inGameUI_winnerPrizeValueText.text = Mathf.RoundToInt(GameProperties.prize1vs1[gameController.casinoIdx] * (1f + GameProperties.cueProperties[cueIndex][3])).ToString();
            else
                uiController.inGameUI_winnerPrizeValueText.text = Mathf.RoundToInt(GameProperties.tournamentPrize[gameController.casinoIdx] * (1f + GameProperties.cueProperties[cueIndex][3])).ToString();
            // Siblings are refreshed first, then this card. When this cue is now in use,
            // SetUpButton also applies its properties and sprite.
            SetupOtherButtons();
            SetUpButton();
        }
        else if (GameProperties.boughtCues[cueIndex] == 0)
        {
            // The money bar is updated with the negative price before BuySomething is called.
            // Affordability is checked only through the button's interactable state.
            uiController.UpdateMoneyBarText(-GameProperties.cuePrices[cueIndex]);
            GameProperties.boughtCues[cueIndex] = 1;
            GameProperties.BuySomething(GameProperties.cuePrices[cueIndex]);

            SetupOtherButtons();
            SetUpButton();
        }
    }

    /// <summary>
    /// Applies the same three states as SetUpButton to each sibling card.
    /// </summary>
    private void SetupOtherButtons() {
        for (int i = 0; i < otherButtons.Length; i++)
        {
            if (GameProperties.cueInUseIdx == otherButtons[i].cueIndex)
            {
                otherButtons[i].buttonText.text = textManager.GetText(LString.USING);
                otherButtons[i].button.interactable = false;
                // Whichever sibling holds the in-use index re-applies the cue properties and
                // sprite.
                cueBallController.SetCueProperties();
                uiController.SetCueSprite();
            }
            else if (GameProperties.boughtCues[otherButtons[i].cueIndex] == 1)
            {
                otherButtons[i].buttonText.text = textManager.GetText(LString.USE);
                otherButtons[i].button.interactable = true;
            }
            else if (GameProperties.boughtCues[otherButtons[i].cueIndex] == 0)
            {
                otherButtons[i].buttonTextGO.SetActive(false);
                otherButtons[i].cuePriceTextGO.SetActive(true);
                int cuePrice = GameProperties.cuePrices[otherButtons[i].cueIndex];
                otherButtons[i].cuePriceText.text = Utils.FormatNumber(cuePrice);
                if (GameProperties.IsEnoughMoney(cuePrice))
                {
                    otherButtons[i].button.interactable = true;
                }
                else
                {
                    otherButtons[i].button.interactable = false;
                }
            }
        }
    }
    /// <summary>
    /// Sets the button for this card. The states are checked in priority order: in use (disabled,
    /// "using"), owned (enabled, "use"), not owned (price shown, enabled only if affordable).
    /// </summary>
    private void SetUpButton()
    {
        if (cueIndex == GameProperties.cueInUseIdx)
        {
            cuePriceTextGO.SetActive(false);
            buttonTextGO.SetActive(true);
            buttonText.text = textManager.GetText(LString.USING);
            button.interactable = false;
            // Pushes the in-use cue's stats and sprite into the cue-ball controller and the UI.
            cueBallController.SetCueProperties();
            uiController.SetCueSprite();
        }
        else if (GameProperties.boughtCues[cueIndex] == 1)
        {
            cuePriceTextGO.SetActive(false);
            buttonTextGO.SetActive(true);
            buttonText.text = textManager.GetText(LString.USE);
            button.interactable = true;
        }
        else if (GameProperties.boughtCues[cueIndex] == 0)
        {
            buttonTextGO.SetActive(false);
            cuePriceTextGO.SetActive(true);
            int cuePrice = GameProperties.cuePrices[cueIndex];
            cuePriceText.text = Utils.FormatNumber(cuePrice);
            if (GameProperties.IsEnoughMoney(cuePrice))
            {
                button.interactable = true;
            }
            else {
                button.interactable = false;
            }
        }

    }

    /// <summary>
    /// Charges the recharge price with no check of its own; only the button's interactable state
    /// from SetCueItem limits it.
    /// </summary>
    public void RechargeButtonClick() {
        int price = GameProperties.rechargePrice[cueIndex];
        uiController.UpdateMoneyBarText(-price);
        GameProperties.BuySomething(price);
        rechargeButton.gameObject.SetActive(false);
        // Energy is set to the maximum, and the battery text then reads the stored value back.
        GameProperties.SetChargeEnergy(cueIndex,GameProperties.maxRechargeEnergy[cueIndex]);
        bateryImgText.text = GameProperties.actualRechargeEnergy[cueIndex] + "/" + GameProperties.maxRechargeEnergy[cueIndex];
        bateryImgGo.SetActive(true);
        // Restores the cue's own bars in place of cue 0's stats, which were shown while the energy
        // was empty.
        forceFillImg.fillAmount = GameProperties.cueProperties[cueIndex][0];
        aimFillImg.fillAmount = GameProperties.cueProperties[cueIndex][1];
        timeFillImg.fillAmount = GameProperties.cueProperties[cueIndex][2];
        rechargeTextAndCoinHolder.SetActive(false);
        // Re-applies the cue properties so a recharged in-use cue takes effect.
        cueBallController.SetCueProperties();
    }

}
